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
        private CursorMode _cursorMode;
        private PointerTool _panTool;
        private PointerTool _selectTextTool;

        /// <summary>
        /// Raised before a file opens.
        /// </summary>
        public event EventHandler<FileOpeningEventArgs> FileOpening;

        /// <summary>
        /// Raised after the cursor mode changed.
        /// </summary>
        public event EventHandler<CursorModeChangedEventArgs> CursorModeChanged;

        /// <summary>
        /// Raised before a text selection starts.
        /// </summary>
        public event EventHandler<TextSelectingEventArgs> TextSelecting;

        /// <summary>
        /// Raised when a link is clicked, before its Action runs.
        /// </summary>
        public event EventHandler<LinkClickedEventArgs> LinkClicked;

        /// <summary>
        /// Raised before the search dialog shows.
        /// </summary>
        public event EventHandler<SearchDialogShowingEventArgs> SearchDialogShowing;

        public PdfViewer()
        {
            _viewerControl = new ViewerControl(this);
            _viewerControl.Dock = DockStyle.Fill;
            _toolStrip = new ToolStrip();
            _panTool = new PanTool(_viewerControl);
            _selectTextTool = new SelectTextTool(_viewerControl);
            _viewerControl.ActiveTool = _panTool;
            _viewerControl.Cursor = Cursors.Hand;
            _toolStrip.Items.Add(new ToolStripButton("Print", null, delegate { if (_renderer != null) _renderer.Print(); }, "Print"));
            _toolStrip.Items.Add(new ToolStripSeparator());
            _toolStrip.Items.Add(new ToolStripButton("Pan", null, delegate { CursorMode = CursorMode.Pan; }, "Pan"));
            _toolStrip.Items.Add(new ToolStripButton("Select text", null, delegate { CursorMode = CursorMode.SelectText; }, "SelectText"));
            _toolStrip.Items.Add(new SearchBox(_viewerControl));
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

        /// <summary>
        /// Pan by default. Setting it deactivates the current pointer tool, makes the mode's tool
        /// the active one and raises CursorModeChanged.
        /// </summary>
        public CursorMode CursorMode
        {
            get { return _cursorMode; }
            set
            {
                _viewerControl.ActiveTool.Deactivate();
                _cursorMode = value;
                _viewerControl.ActiveTool = value == CursorMode.Pan ? _panTool : _selectTextTool;
                _viewerControl.Cursor = value == CursorMode.Pan ? Cursors.Hand : Cursors.IBeam;
                if (CursorModeChanged != null)
                {
                    CursorModeChanged(this, new CursorModeChangedEventArgs(value));
                }
            }
        }

        internal void OnTextSelecting(TextSelectingEventArgs e)
        {
            if (TextSelecting != null)
            {
                TextSelecting(this, e);
            }
        }

        internal void OnLinkClicked(LinkClickedEventArgs e)
        {
            if (LinkClicked != null)
            {
                LinkClicked(this, e);
            }
        }

        /// <summary>
        /// Raises SearchDialogShowing and, unless a handler cancels, shows the search dialog holding
        /// the text, with the event's match options.
        /// </summary>
        internal void ShowSearchDialog(string text)
        {
            SearchDialogShowingEventArgs args = new SearchDialogShowingEventArgs();
            if (SearchDialogShowing != null)
            {
                SearchDialogShowing(this, args);
            }
            if (args.Cancel || _renderer == null)
            {
                return;
            }
            new SearchDialog(_viewerControl, text, args.MatchOption).Show(FindForm());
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
