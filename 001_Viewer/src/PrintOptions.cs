/// <summary>
/// Who set the print job up: USER when the print dialog does.
/// </summary>
internal enum PrintOptions
{
    USER
}
