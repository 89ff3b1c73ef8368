/// <summary>
/// Holds a node's data, owner and marked flag, with a parent link that SetParent alone reassigns.
/// </summary>
class ListNode
{
    ce data;
    bn owner;
    bool marked;
    ListNode parent;
    internal ce Data { get => data; }
    internal bool Marked { get => marked; set { marked = value; } }
    internal bn Owner { get => owner; }
    internal ListNode Parent { get => parent; }
    /// <summary>
    /// Replaces the parent link outright; passing null leaves the node without a parent.
    /// </summary>
    internal void SetParent(ListNode node)
    {
        parent = node;
    }
}
