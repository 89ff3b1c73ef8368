/*
 * Abstract base for mouse tools on a viewer control. Subclasses handle the down, move and up
 * events with the location and buttons, and react to Deactivate. They reach the control through
 * Viewer.
 */
using System.Drawing;
using System.Windows.Forms;

internal abstract class PointerTool
{
    private ViewerControl _viewer;

    internal abstract void Deactivate();

    internal abstract void MouseDown(Point location, MouseButtons buttons);

    internal abstract void MouseUp(Point location, MouseButtons buttons);

    internal abstract void MouseMove(Point location, MouseButtons buttons);

    internal PointerTool(ViewerControl viewer)
    {
        _viewer = viewer;
    }

    protected ViewerControl Viewer
    {
        get { return _viewer; }
    }
}
