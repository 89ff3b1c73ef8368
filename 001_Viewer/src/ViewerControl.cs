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

    internal ViewerControl(PdfViewer pdfViewer)
    {
        _pdfViewer = pdfViewer;
        AutoScroll = true;
        DoubleBuffered = true;
        BackColor = Color.Gray;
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
    }
}
