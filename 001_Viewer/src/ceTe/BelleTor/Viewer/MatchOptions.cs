using System;

namespace ceTe.BelleTor.Viewer
{
    /// <summary>
    /// How the search matches the text.
    /// </summary>
    [Flags]
    public enum MatchOptions
    {
        None = 0,
        MatchCase = 1,
        WholeWord = 2
    }
}
