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

    /// <summary>
    /// A fixed width: Mono lays a ToolStripTextBox out with none.
    /// </summary>
    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
    {
        return new System.Drawing.Size(150, 22);
    }

    /// <summary>
    /// Enter asks the viewer to search the box's text.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.Enter)
        {
            e.Handled = true;
            viewer.PdfViewer.ShowSearchDialog(Text);
        }
    }
}
