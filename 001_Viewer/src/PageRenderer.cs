// Stand-in for the page renderer, which is not rebuilt here: a white bitmap of the page's size,
// a point to a pixel, with the page's words drawn where they stand in one plain font. It draws no
// images, paths or embedded fonts.
using System;
using System.Drawing;
using ceTe.BelleTor.Viewer;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;

internal class PageRenderer
{
    PdfDocument _document;

    internal PageRenderer(PdfDocument document)
    {
        _document = document;
    }

    internal Bitmap Render(int index)
    {
        Page page = _document.GetPage(index);
        Bitmap bitmap = new Bitmap(Math.Max(1, (int)page.Width), Math.Max(1, (int)page.Height));
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            foreach (Word word in page.GetWords())
            {
                RectangleF box = ToPixels(word.BoundingBox, page.Height);
                using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(1f, box.Height), GraphicsUnit.Pixel))
                {
                    graphics.DrawString(word.Text, font, Brushes.Black, box.X, box.Y);
                }
            }
        }
        return bitmap;
    }

    /// <summary>
    /// A box in page points, origin bottom left, as pixels of the page's bitmap, origin top left.
    /// </summary>
    internal static RectangleF ToPixels(PdfRectangle box, double pageHeight)
    {
        return new RectangleF((float)box.Left, (float)(pageHeight - box.Top), (float)box.Width, (float)box.Height);
    }
}
