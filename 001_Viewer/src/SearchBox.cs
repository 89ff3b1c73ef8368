using System.Windows.Forms;

internal class SearchBox : System.Windows.Forms.ToolStripTextBox
{
    internal ViewerControl viewer;

    /// <summary>
    /// Disposes the text box if setup throws, then rethrows.
    /// </summary>
    internal SearchBox(ViewerControl viewerControl)
    {
        try
        {
            viewer = viewerControl;
            Name = "SearchTextBox";
        }
        catch
        {
            base.Dispose(true);
            throw;
        }
    }
}
