/// <summary>
/// The part of DocumentRenderer that joins it to its viewer, renderer and cache.
/// </summary>
internal partial class DocumentRenderer
{
    void Initialize()
    {
        _pdfViewer = _viewer.PdfViewer;
        _pageRenderer = new PageRenderer(_pdfDocument);
        _pageCache = new PageCache(this, new PageSource(_pageRenderer), _pdfDocument.PageCount);
    }
}
