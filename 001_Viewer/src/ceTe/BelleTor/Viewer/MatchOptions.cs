namespace ceTe.BelleTor.Viewer
{
    /// <summary>
    /// How the search matches the text.
    /// </summary>
    public enum MatchOptions
    {
        None = 0
    }
}
