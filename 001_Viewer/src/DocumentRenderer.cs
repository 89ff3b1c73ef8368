/*
 * Ties one PDF document to a viewer control and owns the page cache, renderer, worker threads and
 * events used to draw and print it. Print sends every page through the cache to the printer.
 * Teardown stops the form-text thread before it releases the cache and the document. Both Dispose
 * paths run the same teardown.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Permissions;
using System.Resources;
using System.Drawing.Printing;
using System.Security.Cryptography;
using System.Threading;
using System.Drawing;
using ceTe.BelleTor.Viewer;

internal partial class DocumentRenderer : IDisposable
{
    internal Object syncRoot;

    ViewerControl _viewer;
    PdfDocument _pdfDocument;
    Rectangle _DisplayRectangle;
    PageCache _pageCache;
    PageRenderer _pageRenderer;
    Thread _FormTextThread;
    Thread _FormInfoThread;
    AutoResetEvent _ThreadEvent;
    AutoResetEvent _TextFormThreadEvent;
    AutoResetEvent _InfoFormThreadEvent;
    AutoResetEvent _TextFormCloseThread;
    PdfViewer _pdfViewer;
    Graphics _graphics;
    bool _isLoaded;
    bool _isRendering;
    bool _isPrinting;
    bool _isClosing;
    bool _active;

    internal bool Active
    {
        get { return _active; }
        set { _active = value; }
    }

    internal PdfDocument Document
    {
        get { return _pdfDocument; }
    }

    internal ViewerControl Viewer
    {
        get { return _viewer; }
    }

    internal PageRenderer Renderer
    {
        get { return _pageRenderer; }
    }

    internal PageCache Cache
    {
        get { return _pageCache; }
    }

    internal AutoResetEvent ThreadEvent
    {
        get { return _ThreadEvent; }
    }

    internal AutoResetEvent CloseThreadEvent
    {
        get { return _TextFormCloseThread; }
    }

    internal DocumentRenderer(PdfDocument pdfDocument, ViewerControl viewer)
    {
        _pdfDocument = pdfDocument;
        _viewer = viewer;
        Initialize();
    }

    void DisposeAllRenderThreads()
    {
        // The thread is aborted and then joined, so it has ended before the cache and document are
        // disposed. Each field is set to null after disposal, so a second call skips it.
        if (_FormTextThread != null) { _FormTextThread.Abort(); _FormTextThread.Join(); }
        if (_pageCache != null) { _pageCache.Dispose(); _pageCache = null; }
        if (_pdfDocument != null) { _pdfDocument.Dispose(); _pdfDocument = null; }
    }

    void DisposeManaged()
    {
        DisposeAllRenderThreads();
    }

    internal void Print()
    {
        PrintDocument pd = new PrintDocument();
        // One range covers the whole document. For example, 12 pages give First 0 and Last 11.
        PageRange[] ranges = new PageRange[1];
        ranges[0].First = 0;
        ranges[0].Last = _pdfDocument.PageCount - 1;

        PagePrinter pagePrinter = new PagePrinter(_pageCache, ranges, true, false, true, PrintOptions.USER);

        // The dialog sees the title as the job name. After the dialog closes, the name is replaced
        // below.
        pd.DocumentName = _pdfDocument.Title;

        pd.PrintPage += new PrintPageEventHandler(pagePrinter.PrintPage);
        pd.PrinterSettings.Copies = 1;
        PrintDialogForm pdDialog = new PrintDialogForm(_viewer, pd, pagePrinter);
        DialogResult result = pdDialog.ShowDialog(_viewer);
        pdDialog.Dispose();

        // The name falls back in order: the file name from the viewer's path, then the document
        // title, then this fixed text. Null and empty values count as missing.
        String fileNameOnly = "PDF Viewer Document";

        if (_pdfViewer.FilePath != null && _pdfViewer.FilePath != "")
        {
            fileNameOnly = Path.GetFileName(_pdfViewer.FilePath);
        }
        else if (_pdfDocument.Title != null && _pdfDocument.Title != "")
        {
            fileNameOnly = _pdfDocument.Title;
        }

        pd.DocumentName = fileNameOnly;

        // The standard controller is wrapped so a status dialog is shown while the job spools.
        pd.PrintController = new PrintControllerWithStatusDialog(new StandardPrintController());

        // Printing happens only on OK. The PrintDocument is disposed whether or not anything was
        // printed.
        if (result == DialogResult.OK)
        {
            pd.Print();
        }
        pd.Dispose();
    }

    /// <summary>
    /// The managed and finalizer paths end in the same DisposeAllRenderThreads call.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            DisposeManaged();
            return;
        }
        DisposeAllRenderThreads();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
