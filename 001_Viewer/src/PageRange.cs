/// <summary>
/// First (a) and last (b) page of a range, zero-based.
/// </summary>
internal struct PageRange
{
    internal int a;
    internal int b;
}
