namespace ceTe.BelleTor.Viewer
{
    /// <summary>
    /// What the mouse does over the pages.
    /// </summary>
    public enum CursorMode
    {
    }
}
