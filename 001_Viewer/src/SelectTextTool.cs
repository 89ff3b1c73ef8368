/*
 * Keeps the drag's start point itself and shares the band with the viewer control, which draws it;
 * each move resizes the band and repaints, and the release turns the band into highlights and
 * clipboard text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ceTe.BelleTor.Viewer;
using UglyToad.PdfPig.Content;

/// <summary>
/// Mouse down raises TextSelecting; unless cancelled, the drag marks a rectangle and the release
/// selects the words inside it, highlights them and puts their text on the clipboard.
/// </summary>
internal class SelectTextTool : PointerTool
{
    bool _dragging;
    Point _start;

    internal SelectTextTool(ViewerControl viewer) : base(viewer)
    {
    }

    internal override void Deactivate()
    {
        _dragging = false;
        Viewer.SelectionBand = Rectangle.Empty;
        Viewer.Invalidate();
    }

    internal override void MouseDown(Point location, MouseButtons buttons)
    {
        // The release reads the renderer's document, so no drag starts without one.
        if (buttons != MouseButtons.Left || Viewer.PdfViewer.Renderer == null) return;
        TextSelectingEventArgs args = new TextSelectingEventArgs();
        Viewer.PdfViewer.OnTextSelecting(args);
        if (args.Cancel) return;
        _dragging = true;
        _start = location;
    }

    internal override void MouseMove(Point location, MouseButtons buttons)
    {
        if (!_dragging) return;
        Viewer.SelectionBand = Band(location);
        Viewer.Invalidate();
    }

    internal override void MouseUp(Point location, MouseButtons buttons)
    {
        if (!_dragging) return;
        Rectangle band = Band(location);
        // The band is copied first, since Deactivate empties the viewer's band and repaints
        // without it.
        Deactivate();
        List<Rectangle> boxes = new List<Rectangle>();
        StringBuilder text = new StringBuilder();
        RectangleF last = RectangleF.Empty;
        for (int index = 0; index < Viewer.PdfViewer.Renderer.Document.PageCount; index++)
        {
            if (!Viewer.PageRectangle(index).IntersectsWith(band)) continue;
            Page page = Viewer.PdfViewer.Renderer.Document.GetPage(index);
            foreach (Word word in page.GetWords())
            {
                RectangleF box = Viewer.ToClient(index, PageRenderer.ToPixels(word.BoundingBox, page.Height));
                // A word counts only if its rounded box lies wholly inside the band; a word the
                // band cuts through is left out.
                if (!band.Contains(Rectangle.Round(box))) continue;
                // Words come in the page's reading order; a word below the last one starts a line.
                if (text.Length > 0) text.Append(box.Top >= last.Bottom ? Environment.NewLine : " ");
                text.Append(word.Text);
                // Kept in scrolled-area coordinates, so the highlights stay on their words when
                // the view scrolls.
                boxes.Add(Viewer.ToDocument(box));
                last = box;
            }
        }
        // An empty list still replaces, and so clears, the highlights from before.
        Viewer.Highlight(boxes);
        if (text.Length > 0)
        {
            Clipboard.SetText(text.ToString());
        }
    }

    Rectangle Band(Point location)
    {
        // Orders the corners so a drag up or left works: start (50, 40) and location (10, 20) give
        // the band from (10, 20) to (50, 40).
        return Rectangle.FromLTRB(Math.Min(_start.X, location.X), Math.Min(_start.Y, location.Y), Math.Max(_start.X, location.X), Math.Max(_start.Y, location.Y));
    }
}
