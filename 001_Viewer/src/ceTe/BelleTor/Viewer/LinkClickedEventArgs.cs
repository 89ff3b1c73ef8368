/*
 * Describes a clicked link. Its Action can be set only internally, and handlers may set Cancel.
 * Both hold their default values until assigned.
 */
using System;

namespace ceTe.BelleTor.Viewer
{
	public class LinkClickedEventArgs : EventArgs
	{
		private Action _Action;

		private bool _Cancel;

		public Action Action
		{
			get
			{
				return this._Action;
			}
			internal set
			{
				this._Action = value;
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
