using System;
using System.Drawing;

/// <summary>
/// A rendered page's bitmap; Bitmap is null once disposed.
/// </summary>
internal class CachedPage : IDisposable
{
    Bitmap _bitmap;

    internal CachedPage(Bitmap bitmap)
    {
        _bitmap = bitmap;
    }

    internal Bitmap Bitmap
    {
        get { return _bitmap; }
    }

    public void Dispose()
    {
        if (_bitmap != null)
        {
            _bitmap.Dispose();
            _bitmap = null;
        }
    }
}
