using System;

namespace ceTe.BelleTor.Viewer
{
	/// <summary>
	/// Action is set only inside the viewer; setting Cancel stops the default handling of the link.
	/// </summary>
	public class LinkClickedEventArgs : EventArgs
	{
		private Action _link;

		private bool _Cancel;

		public Action Action
		{
			get
			{
				return this._link;
			}
			internal set
			{
				this._link = value;
			}
		}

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

		internal LinkClickedEventArgs()
		{
		}
	}
}
