/// <summary>
/// A list node's data; kept under its given name.
/// </summary>
internal class ce
{
}
