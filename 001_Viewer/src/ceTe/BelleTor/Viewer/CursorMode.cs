namespace ceTe.BelleTor.Viewer
{
    /// <summary>
    /// What the mouse does over the pages: Pan drags the view and follows links, SelectText marks
    /// words.
    /// </summary>
    public enum CursorMode
    {
        Pan,
        SelectText
    }
}
