/*
 * Describes a file about to open. Handlers can set Cancel, change FilePath, or supply a
 * PdfDocument. The constructor sets only the path, so Cancel starts false and the document starts
 * null.
 */
using System;

namespace ceTe.BelleTor.Viewer
{
	public class FileOpeningEventArgs : EventArgs
	{
		private string _FilePath;

		private bool _Cancel;

		private PdfDocument _PdfDocument;

		public bool Cancel
		{
			get
			{
				return this._Cancel;
			}
			set
			{
				this._Cancel = value;
			}
		}

		public string FilePath
		{
			get
			{
				return this._FilePath;
			}
			set
			{
				this._FilePath = value;
			}
		}

		public PdfDocument PdfDocument
		{
			get
			{
				return this._PdfDocument;
			}
			set
			{
				this._PdfDocument = value;
			}
		}

		internal FileOpeningEventArgs(string filePath)
		{
			this._FilePath = filePath;
		}
	}
}
