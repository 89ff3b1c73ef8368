/*
 * Reports a new cursor mode. The internal constructor sets the mode once, and handlers can only
 * read it.
 */
using System;

namespace ceTe.BelleTor.Viewer
{

public class CursorModeChangedEventArgs : EventArgs
{
private CursorMode _CursorMode;

public CursorMode CursorMode 
{
get 
{
return _CursorMode;
}
}

internal CursorModeChangedEventArgs(CursorMode cursorMode) 
{
_CursorMode = cursorMode;
}
}
}
