using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ceTe.BelleTor.Viewer;

/// <summary>
/// Shows the pages stacked top to bottom, a point to a pixel, and scrolls through them. Pages in
/// view stay pinned in the cache; a page that leaves the view is unpinned.
/// </summary>
internal class ViewerControl : ScrollableControl
{
    internal const int PageGap = 10;

    PdfViewer _pdfViewer;
    Rectangle[] _pageBounds = new Rectangle[0];
    List<int> _pagesInView = new List<int>();
    List<Rectangle> _highlights = new List<Rectangle>();
    ProgressPanel _progress = new ProgressPanel();
    PointerTool _activeTool;
    Rectangle _selectionBand;

    internal ViewerControl(PdfViewer pdfViewer)
    {
        _pdfViewer = pdfViewer;
        AutoScroll = true;
        DoubleBuffered = true;
        BackColor = Color.Gray;
        // The progress panel lies over the page view in the PdfViewer, so it does not scroll.
        _progress.Visible = false;
        pdfViewer.Controls.Add(_progress);
    }

    /// <summary>
    /// The pointer tool that gets this control's mouse events.
    /// </summary>
    internal PointerTool ActiveTool
    {
        get { return _activeTool; }
        set { _activeTool = value; }
    }

    /// <summary>
    /// The rectangle a text selection drag marks, in client coordinates.
    /// </summary>
    internal Rectangle SelectionBand
    {
        get { return _selectionBand; }
        set { _selectionBand = value; }
    }

    internal PdfViewer PdfViewer
    {
        get { return _pdfViewer; }
    }

    /// <summary>
    /// Lays the pages of the viewer's new document out and scrolls to the top.
    /// </summary>
    internal void DocumentChanged()
    {
        PdfDocument document = _pdfViewer.Renderer.Document;
        _pagesInView.Clear();
        _highlights.Clear();
        _pageBounds = new Rectangle[document.PageCount];
        int top = PageGap, width = 0;
        for (int i = 0; i < _pageBounds.Length; i++)
        {
            UglyToad.PdfPig.Content.Page page = document.GetPage(i);
            _pageBounds[i] = new Rectangle(PageGap, top, (int)page.Width, (int)page.Height);
            top += _pageBounds[i].Height + PageGap;
            width = System.Math.Max(width, _pageBounds[i].Width);
        }
        AutoScrollMinSize = new Size(width + 2 * PageGap, top);
        AutoScrollPosition = Point.Empty;
        Invalidate();
    }

    /// <summary>
    /// The page's place in this control's client area.
    /// </summary>
    internal Rectangle PageRectangle(int page)
    {
        Rectangle bounds = _pageBounds[page];
        bounds.Offset(AutoScrollPosition);
        return bounds;
    }

    /// <summary>
    /// The page under a client location, or -1.
    /// </summary>
    internal int PageAt(Point location)
    {
        for (int i = 0; i < _pageBounds.Length; i++)
        {
            if (PageRectangle(i).Contains(location)) return i;
        }
        return -1;
    }

    /// <summary>
    /// A box in the pixels of a page's bitmap as client coordinates.
    /// </summary>
    internal RectangleF ToClient(int page, RectangleF box)
    {
        Rectangle bounds = PageRectangle(page);
        box.Offset(bounds.Location);
        return box;
    }

    /// <summary>
    /// A box in client coordinates as coordinates of the whole scrolled area.
    /// </summary>
    internal Rectangle ToDocument(RectangleF box)
    {
        box.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);
        return Rectangle.Round(box);
    }

    /// <summary>
    /// Highlights these boxes of the scrolled area instead of the ones before.
    /// </summary>
    internal void Highlight(List<Rectangle> boxes)
    {
        _highlights = boxes;
        Invalidate();
    }

    /// <summary>
    /// Searches the pages' words from the current page on, with the progress panel shown; the
    /// first page with a match comes into view with its matches highlighted.
    /// </summary>
    internal bool Find(string text, MatchOptions options)
    {
        PdfDocument document = _pdfViewer.Renderer.Document;
        int first = CurrentPage;
        StringComparison comparison = (options & MatchOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
        _progress.Bar.Maximum = document.PageCount - first;
        _progress.Location = new Point(Left + (Width - _progress.Width) / 2, Top + (Height - _progress.Height) / 2);
        _progress.Show();
        _progress.BringToFront();
        try
        {
            for (int index = first; index < document.PageCount; index++)
            {
                _progress.Bar.Value = index - first;
                _progress.TitleLabel.Text = "Searching page " + (index + 1) + " of " + document.PageCount;
                _progress.Update();
                UglyToad.PdfPig.Content.Page page = document.GetPage(index);
                List<RectangleF> matches = new List<RectangleF>();
                foreach (UglyToad.PdfPig.Content.Word word in page.GetWords())
                {
                    bool match = (options & MatchOptions.WholeWord) != 0
                        ? string.Equals(word.Text, text, comparison)
                        : word.Text.IndexOf(text, comparison) >= 0;
                    if (match) matches.Add(PageRenderer.ToPixels(word.BoundingBox, page.Height));
                }
                if (matches.Count == 0) continue;
                ShowPage(index);
                Highlight(matches.ConvertAll(box => ToDocument(ToClient(index, box))));
                return true;
            }
            return false;
        }
        finally
        {
            _progress.Hide();
        }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        _activeTool.MouseDown(e.Location, e.Button);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        _activeTool.MouseMove(e.Location, e.Button);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        _activeTool.MouseUp(e.Location, e.Button);
    }

    /// <summary>
    /// The first page in view, or 0 when none is.
    /// </summary>
    internal int CurrentPage
    {
        get
        {
            for (int i = 0; i < _pageBounds.Length; i++)
            {
                if (PageRectangle(i).Bottom > 0) return i;
            }
            return 0;
        }
    }

    /// <summary>
    /// Scrolls the page's top into view.
    /// </summary>
    internal void ShowPage(int page)
    {
        AutoScrollPosition = new Point(-AutoScrollPosition.X, _pageBounds[page].Top - PageGap);
        Invalidate();
    }

    protected override void OnScroll(ScrollEventArgs se)
    {
        base.OnScroll(se);
        Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        DocumentRenderer renderer = _pdfViewer.Renderer;
        if (renderer == null) return;
        List<int> inView = new List<int>();
        for (int i = 0; i < _pageBounds.Length; i++)
        {
            Rectangle bounds = PageRectangle(i);
            if (!bounds.IntersectsWith(ClientRectangle)) continue;
            inView.Add(i);
            e.Graphics.DrawImage(renderer.Cache.GetPage(i).Bitmap, bounds);
        }
        foreach (int page in _pagesInView)
        {
            if (!inView.Contains(page)) renderer.Cache.Unpin(page);
        }
        _pagesInView = inView;
        using (Brush brush = new SolidBrush(Color.FromArgb(80, Color.RoyalBlue)))
        {
            foreach (Rectangle box in _highlights)
            {
                Rectangle onScreen = box;
                onScreen.Offset(AutoScrollPosition);
                e.Graphics.FillRectangle(brush, onScreen);
            }
        }
        if (!_selectionBand.IsEmpty)
        {
            e.Graphics.DrawRectangle(Pens.RoyalBlue, _selectionBand);
        }
    }
}
