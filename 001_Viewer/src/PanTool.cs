using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ceTe.BelleTor.Viewer;
using LinkClickedEventArgs = ceTe.BelleTor.Viewer.LinkClickedEventArgs;
using UglyToad.PdfPig.Actions;
using UglyToad.PdfPig.Annotations;
using UglyToad.PdfPig.Content;

/// <summary>
/// Dragging scrolls the view; a click (press and release at one place) on a link raises
/// LinkClicked and then runs the link's Action unless a handler cancelled it.
/// </summary>
internal class PanTool : PointerTool
{
    bool _dragging;
    Point _down;
    Point _scrollAtDown;

    internal PanTool(ViewerControl viewer) : base(viewer)
    {
    }

    internal override void Deactivate()
    {
        _dragging = false;
    }

    internal override void MouseDown(Point location, MouseButtons buttons)
    {
        if (buttons != MouseButtons.Left) return;
        _dragging = true;
        _down = location;
        _scrollAtDown = new Point(-Viewer.AutoScrollPosition.X, -Viewer.AutoScrollPosition.Y);
    }

    internal override void MouseMove(Point location, MouseButtons buttons)
    {
        if (!_dragging) return;
        Viewer.AutoScrollPosition = new Point(_scrollAtDown.X - (location.X - _down.X), _scrollAtDown.Y - (location.Y - _down.Y));
        Viewer.Invalidate();
    }

    internal override void MouseUp(Point location, MouseButtons buttons)
    {
        if (!_dragging) return;
        _dragging = false;
        if (location != _down) return;
        LinkClickedEventArgs args = LinkAt(location);
        if (args == null) return;
        Viewer.PdfViewer.OnLinkClicked(args);
        if (!args.Cancel)
        {
            args.Action();
        }
    }

    /// <summary>
    /// The link under the location, with its default handling as the Action: show the target
    /// page for a link inside the document, open the address for a URI link.
    /// </summary>
    LinkClickedEventArgs LinkAt(Point location)
    {
        int index = Viewer.PageAt(location);
        if (index < 0) return null;
        Page page = Viewer.PdfViewer.Renderer.Document.GetPage(index);
        foreach (Annotation annotation in page.GetAnnotations())
        {
            if (!Viewer.ToClient(index, PageRenderer.ToPixels(annotation.Rectangle, page.Height)).Contains(location)) continue;
            LinkClickedEventArgs args = new LinkClickedEventArgs();
            GoToAction goTo = annotation.Action as GoToAction;
            UriAction uri = annotation.Action as UriAction;
            if (goTo != null && goTo.Destination.PageNumber > 0)
            {
                int target = goTo.Destination.PageNumber - 1;
                args.Action = () => Viewer.ShowPage(target);
            }
            else if (uri != null)
            {
                args.Action = () => Process.Start(uri.Uri);
            }
            else continue;
            return args;
        }
        return null;
    }
}
