using System;
using UglyToad.PdfPig.Content;

namespace ceTe.BelleTor.Viewer
{
    /// <summary>
    /// A PDF file, read with PdfPig, which also gives the page sizes, words and links.
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private UglyToad.PdfPig.PdfDocument _document;

        public PdfDocument(string filePath)
        {
            _document = UglyToad.PdfPig.PdfDocument.Open(filePath);
        }

        public int PageCount
        {
            get { return _document.NumberOfPages; }
        }

        public string Title
        {
            get { return _document.Information.Title; }
        }

        /// <summary>
        /// Returns the page at a zero-based index.
        /// </summary>
        internal Page GetPage(int index)
        {
            return _document.GetPage(index + 1);
        }

        public void Dispose()
        {
            _document.Dispose();
        }
    }
}
