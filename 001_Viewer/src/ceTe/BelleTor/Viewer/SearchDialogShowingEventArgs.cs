/*
 * Sent before the search dialog is shown. Handlers can cancel it or choose match options. The
 * constructor starts it as not cancelled with MatchOptions.None.
 */
using System;

namespace ceTe.BelleTor.Viewer
{
  public class SearchDialogShowingEventArgs : EventArgs
  {
	  private bool _Cancel;
	  private MatchOptions   _MatchOption;

	  public bool Cancel 
	  {
		  get { return _Cancel; }
		  set { _Cancel = value; }
	  }

	  public MatchOptions MatchOption
	  {
		  get
		  {
			  return _MatchOption;
		  }
		  set
		  {
			  _MatchOption = value;
		  }
	  }

	 internal SearchDialogShowingEventArgs() 
    {
		_Cancel = false;
     _MatchOption = MatchOptions.None;
    }
  }
}
