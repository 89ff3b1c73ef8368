using System;
using System.Drawing;
using System.Drawing.Printing;

/// <summary>
/// Prints the pages of its ranges in turn from the cache, one to a sheet, inside the margins.
/// </summary>
internal class PagePrinter
{
    PageCache _cache;
    PageRange[] _ranges;
    bool _fitToMargins;
    bool _rotateToPaper;
    bool _center;
    PrintOptions _options;
    int _range;
    int _page = -1;

    /// <summary>
    /// fitToMargins scales a page to fit the margins, rotateToPaper turns a page whose orientation
    /// differs from the paper's, center centres it in the margins.
    /// </summary>
    internal PagePrinter(PageCache cache, PageRange[] ranges, bool fitToMargins, bool rotateToPaper, bool center, PrintOptions options)
    {
        _cache = cache;
        _ranges = ranges;
        _fitToMargins = fitToMargins;
        _rotateToPaper = rotateToPaper;
        _center = center;
        _options = options;
    }

    internal PageRange[] Ranges
    {
        get { return _ranges; }
        set { _ranges = value; }
    }

    internal void PrintPage(object sender, PrintPageEventArgs e)
    {
        if (_page < 0)
        {
            _range = 0;
            _page = _ranges[0].First;
        }
        try
        {
            DrawPage(e.Graphics, _cache.GetPage(_page).Bitmap, e.MarginBounds);
        }
        finally
        {
            _cache.Unpin(_page);
        }
        if (_page < _ranges[_range].Last)
        {
            _page++;
        }
        else if (++_range < _ranges.Length)
        {
            _page = _ranges[_range].First;
        }
        else
        {
            // The last page: the next print starts over.
            _page = -1;
        }
        e.HasMorePages = _page >= 0;
    }

    void DrawPage(Graphics graphics, Bitmap bitmap, Rectangle margins)
    {
        Image image = bitmap;
        bool turn = _rotateToPaper && (bitmap.Width > bitmap.Height) != (margins.Width > margins.Height);
        if (turn)
        {
            image = (Image)bitmap.Clone();
            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
        }
        // A pixel of the page is a point; the sheet is measured in hundredths of an inch.
        SizeF size = new SizeF(image.Width * 100f / 72, image.Height * 100f / 72);
        if (_fitToMargins)
        {
            float scale = Math.Min(margins.Width / size.Width, margins.Height / size.Height);
            size = new SizeF(size.Width * scale, size.Height * scale);
        }
        PointF location = margins.Location;
        if (_center)
        {
            location = new PointF(margins.X + (margins.Width - size.Width) / 2, margins.Y + (margins.Height - size.Height) / 2);
        }
        graphics.DrawImage(image, new RectangleF(location, size));
        if (turn)
        {
            image.Dispose();
        }
    }
}
