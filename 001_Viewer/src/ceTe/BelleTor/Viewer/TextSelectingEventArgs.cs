/*
 * Holds a single Cancel flag that handlers of a text selection can set. It starts as false.
 */
using System;

namespace ceTe.BelleTor.Viewer
{
    public class TextSelectingEventArgs : EventArgs
    {

        private bool _Cancel;

        public bool Cancel
        {
            get { return _Cancel; }
            set { _Cancel = value; }
        }

        internal TextSelectingEventArgs()
        {
        }
    }
}
