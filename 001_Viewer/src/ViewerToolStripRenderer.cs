/*
 * Professional tool strip renderer that skips the border of the one strip it was created for and
 * still draws borders for other strips.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class ViewerToolStripRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
{
    ToolStrip _toolStrip;

    internal ViewerToolStripRenderer(ToolStrip toolStrip)
    {
        _toolStrip = toolStrip;

        // Rounded edges stay on only when the strip has exactly five items at construction time.
        if (toolStrip.Items.Count != 5)
        {
            RoundedEdges = false;
        }
    }

    protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
    {
        // The strip is identified by comparing hash codes.
        if (e.ToolStrip.GetHashCode() != _toolStrip.GetHashCode())
        {
            base.OnRenderToolStripBorder(e);
        }
    }
}
