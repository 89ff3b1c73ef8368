using System;
using System.Windows.Forms;

namespace ceTe.BelleTor.Viewer
{
    /// <summary>
    /// The PDF viewer a program puts on its form: a toolbar over the page view.
    /// </summary>
    public class PdfViewer : UserControl
    {
        private ToolStrip _toolStrip;
        private ViewerControl _viewerControl;
        private DocumentRenderer _renderer;
        private string _filePath;

        /// <summary>
        /// Raised before a file opens.
        /// </summary>
        public event EventHandler<FileOpeningEventArgs> FileOpening;

        public PdfViewer()
        {
            _viewerControl = new ViewerControl(this);
            _viewerControl.Dock = DockStyle.Fill;
            _toolStrip = new ToolStrip();
            _toolStrip.Items.Add(new ToolStripButton("Print", null, delegate { if (_renderer != null) _renderer.Print(); }, "Print"));
            _toolStrip.Renderer = new ViewerToolStripRenderer(_toolStrip);
            // The view is added first, so the toolbar docks at the top before the view fills the rest.
            Controls.Add(_viewerControl);
            Controls.Add(_toolStrip);
        }

        /// <summary>
        /// The path of the open file.
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
        }

        internal DocumentRenderer Renderer
        {
            get { return _renderer; }
        }

        /// <summary>
        /// Raises FileOpening first: Cancel stops the open, a PdfDocument a handler set is shown
        /// instead of reading the file, and the event's FilePath is the one kept.
        /// </summary>
        public void Open(string filePath)
        {
            FileOpeningEventArgs args = new FileOpeningEventArgs(filePath);
            if (FileOpening != null)
            {
                FileOpening(this, args);
            }
            if (args.Cancel)
            {
                return;
            }
            PdfDocument document = args.PdfDocument ?? new PdfDocument(args.FilePath);
            _filePath = args.FilePath;
            if (_renderer != null)
            {
                _renderer.Dispose();
            }
            _renderer = new DocumentRenderer(document, _viewerControl);
            _viewerControl.DocumentChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _renderer != null)
            {
                _renderer.Dispose();
                _renderer = null;
            }
            base.Dispose(disposing);
        }
    }
}
