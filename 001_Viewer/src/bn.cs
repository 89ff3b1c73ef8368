/// <summary>
/// A list node's owner; kept under its given name.
/// </summary>
internal class bn
{
}
