/*
 * Builds a three-page PDF with PdfPig's writer and tests PdfViewer on it: opening through the
 * FileOpening event, printing from the toolbar, the renderer's page cache, and disposal of the
 * renderer. MakePdf and ShowViewer are also used by PointerToolTests. Printing is checked by
 * watching $HOME/PDF for a new file while a timer answers the print dialog.
 */
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ceTe.BelleTor.Viewer;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Outline.Destinations;
using UglyToad.PdfPig.Writer;
using Xunit;

public class ViewerTests
{
    /// <summary>
    /// Writes a three-page PDF titled "Three pages": page n says "Page n of three", page 1 has
    /// "Hello World" and a link to page 3, page 3 has "Appendix".
    /// </summary>
    internal static string MakePdf()
    {
        var builder = new PdfDocumentBuilder();
        builder.DocumentInformation.Title = "Three pages";
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        // An A4 page is 842 points high with y counted from the bottom, so y 780 is near the top
        // and y 700 just below it.
        for (int n = 1; n <= 3; n++)
        {
            var page = builder.AddPage(PageSize.A4);
            page.AddText("Page " + n + " of three", 12, new PdfPoint(50, 780), font);
            if (n == 1)
            {
                page.AddText("Hello World", 12, new PdfPoint(50, 700), font);
                // PdfPig's destination page 3 is one-based; the clickable rectangle runs from x 50
                // to 150 and from y 600 to 620 in page points.
                page.AddLink(new ExplicitDestination(3, ExplicitDestinationType.FitPage, ExplicitDestinationCoordinates.Empty), new PdfRectangle(50, 600, 150, 620));
            }
            if (n == 3)
            {
                page.AddText("Appendix", 12, new PdfPoint(50, 700), font);
            }
        }
        string path = Path.Combine(Path.GetTempPath(), "three" + Guid.NewGuid().ToString("N") + ".pdf");
        File.WriteAllBytes(path, builder.Build());
        return path;
    }

    /// <summary>A shown form holding a viewer with the file open.</summary>
    internal static PdfViewer ShowViewer(string path)
    {
        Form form = new Form { Size = new System.Drawing.Size(700, 600) };
        PdfViewer viewer = new PdfViewer { Dock = DockStyle.Fill };
        form.Controls.Add(viewer);
        form.Show();
        viewer.Open(path);
        // Pending window messages are processed here, so the form is laid out before tests send
        // mouse events.
        Application.DoEvents();
        return viewer;
    }

    [Fact]
    public void OpenRaisesFileOpeningAndShowsTheDocument()
    {
        string path = MakePdf();
        PdfViewer viewer = new PdfViewer();
        string seen = null;
        viewer.FileOpening += (s, e) => seen = e.FilePath;
        viewer.Open(path);

        Assert.Equal(path, seen);
        Assert.Equal(path, viewer.FilePath);
        // The title comes from the document information set in MakePdf.
        Assert.Equal(3, viewer.Renderer.Document.PageCount);
        Assert.Equal("Three pages", viewer.Renderer.Document.Title);
    }

    [Fact]
    public void FileOpeningHandlerCancelsOrHandsTheDocument()
    {
        PdfViewer cancelled = new PdfViewer();
        cancelled.FileOpening += (s, e) => e.Cancel = true;
        cancelled.Open(MakePdf());
        // A cancelled open leaves the viewer with no renderer and no file path.
        Assert.Null(cancelled.Renderer);
        Assert.Null(cancelled.FilePath);

        PdfDocument handed = new PdfDocument(MakePdf());
        PdfViewer viewer = new PdfViewer();
        viewer.FileOpening += (s, e) => e.PdfDocument = handed;
        // The path does not exist, so this passes only if Open uses the document handed over by
        // the handler.
        viewer.Open("/nonexistent.pdf");
        Assert.Same(handed, viewer.Renderer.Document);
    }

    /// <summary>
    /// Clicks Print with the dialog accepted or cancelled from a timer; returns the PDF files that
    /// land in $HOME/PDF and the print document the dialog had.
    /// </summary>
    static string[] PrintFromToolbar(PdfViewer viewer, bool accept, out PrintDocument document)
    {
        // New files are found by comparing against the folder's contents from before printing.
        string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
        Directory.CreateDirectory(folder);
        string[] before = Directory.GetFiles(folder);
        PrintDialogForm dialog = null;
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
        {
            timer.Tick += delegate
            {
                dialog = Application.OpenForms.OfType<PrintDialogForm>().FirstOrDefault();
                if (dialog == null) return;
                // Stopping the timer first makes sure the dialog is answered only once.
                timer.Stop();
                ((Button)(accept ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
            };
            timer.Start();
            // The click opens the dialog, and the timer answers it while the dialog pumps
            // messages.
            viewer.Controls.OfType<ToolStrip>().Single().Items["Print"].PerformClick();
        }
        // The print document is read from the dialog's private field.
        document = (PrintDocument)typeof(PrintDialogForm).GetField("_printDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        // A printed job lands a few seconds later.
        Stopwatch watch = Stopwatch.StartNew();
        string[] added;
        // The folder is polled every 500 ms, for up to 30 s after accepting but only 5 s after
        // cancelling, where the wait only shows that nothing arrives.
        do
        {
            Thread.Sleep(500);
            added = Directory.GetFiles(folder).Except(before).ToArray();
        } while (added.Length == 0 && watch.Elapsed < TimeSpan.FromSeconds(accept ? 30 : 5));
        Thread.Sleep(1000);
        return added;
    }

    [Fact]
    public void PrintButtonPrintsEveryPageUnderTheFileName()
    {
        string path = MakePdf();
        PrintDocument document;
        string pdf = Assert.Single(PrintFromToolbar(ShowViewer(path), true, out document));

        // The job is named after the file name without its folder.
        Assert.Equal(Path.GetFileName(path), document.DocumentName);
        using (var output = UglyToad.PdfPig.PdfDocument.Open(pdf))
        {
            Assert.Equal(3, output.NumberOfPages);
        }
    }

    [Fact]
    public void CancelledPrintDialogPrintsNothing()
    {
        PrintDocument document;
        Assert.Empty(PrintFromToolbar(ShowViewer(MakePdf()), false, out document));
    }

    [Fact]
    public void UnpinnedPagesBeyondThePinnedOnesAreEvicted()
    {
        PdfViewer viewer = new PdfViewer();
        viewer.Open(MakePdf());
        PageCache cache = viewer.Renderer.Cache;

        // GetPage pins each page it loads, so pages 0 and 1 are pinned now.
        cache.GetPage(0);
        cache.GetPage(1);
        // Unpinning page 0 leaves it loaded until room is needed.
        cache.Unpin(0);
        Assert.True(cache.IsLoaded(0));
        // Loading page 2 evicts the unpinned page 0, while the pinned page 1 stays.
        cache.GetPage(2);
        Assert.False(cache.IsLoaded(0));
        Assert.True(cache.IsLoaded(1));
        Assert.True(cache.IsLoaded(2));

        // Unpinning page 0 again leaves pages 1 and 2 pinned: loading 0 evicts neither.
        cache.Unpin(0);
        cache.GetPage(0);
        Assert.True(cache.IsLoaded(1));
        Assert.True(cache.IsLoaded(2));
    }

    [Fact]
    public void DisposingTheRendererFreesPagesAndDocument()
    {
        PdfViewer viewer = new PdfViewer();
        viewer.Open(MakePdf());
        DocumentRenderer renderer = viewer.Renderer;
        PdfDocument document = renderer.Document;
        CachedPage page = renderer.Cache.GetPage(0);

        renderer.Dispose();

        // Disposal frees the page's bitmap and closes the document, so reading a page from it
        // throws.
        Assert.Null(page.Bitmap);
        Assert.ThrowsAny<Exception>(() => document.GetPage(0));
    }
}
