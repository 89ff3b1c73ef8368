/// <summary>
/// First and last page of a range, zero-based.
/// </summary>
internal struct PageRange
{
    internal int First;
    internal int Last;
}
