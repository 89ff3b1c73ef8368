/*
 * Keeps one slot per page and loads bitmaps lazily from a PageSource, under a lock on the cache
 * itself. GetPage pins a page in a used list and records each newly loaded index in a
 * first-in-first-out queue. Unpin releases the page. CollectGarbage then disposes the oldest
 * loaded pages that are not pinned. Dispose frees every loaded page.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

internal class PageCache : IDisposable
{
    CachedPage[] _pageBitmaps;
    PageSource _pageSource;
    DocumentRenderer _renderer;
    int _maxMemory;
    int _pagesInProcess;

    System.Diagnostics.Process proc;

    System.Collections.Generic.Queue<int> _pageBitmapGarbageCollector;

    internal CachedPage this[int index]
    {
        get
        {
            // This returns null for a page that is not loaded, and it does not load one. An index
            // outside the page count throws.
            return _pageBitmaps[index];
        }
    }

    internal bool IsLoaded(int index)
    {
        if (_pageBitmaps[index] == null) { return false; }
        else
        {
            return true;
        }
    }

    List<int> _pagesUsed;

    internal PageCache(DocumentRenderer renderer, PageSource pageSource, int pageCount)
    {
        _renderer = renderer;
        _pageSource = pageSource;
        _pageBitmaps = new CachedPage[pageCount];
        _pagesUsed = new List<int>();
        _pageBitmapGarbageCollector = new Queue<int>();
    }

    /// <summary>
    /// Returns the page pinned, loading and queuing it when its slot is empty; then evicts what
    /// CollectGarbage lets go of.
    /// </summary>
    internal CachedPage GetPage(int index)
    {
        lock (this)
        {
            if (_pageBitmaps[index] == null)
            {
                _pageBitmaps[index] = _pageSource.Load(index);
                _pageBitmapGarbageCollector.Enqueue(index);
            }
            // The Contains check keeps each index in the list at most once, so one Unpin call
            // fully releases it.
            if (!_pagesUsed.Contains(index))
            {
                _pagesUsed.Add(index);
            }
            CollectGarbage();
            return _pageBitmaps[index];
        }
    }

    internal void Unpin(int page)
    {
        lock (this)
        {
            if (_pagesUsed.Contains(page))
            {
                _pagesUsed.Remove(page);
            }
        }
    }

    private void ClearAllMemory()
    {
        for (int i = 0; i < _pageBitmaps.Length; i++)
        {
            if (_pageBitmaps[i] != null)
            {
                _pageBitmaps[i].Dispose();
                _pageBitmaps[i] = null;
            }
        }
    }

    private void DisposeManaged()
    {
        ClearAllMemory();
    }

    /// <summary>
    /// Eviction runs only while the queue holds more entries than there are pinned pages, and it
    /// takes at most 10 dequeues per call. Pinned pages go back to the end of the queue. An entry
    /// whose slot is already empty is simply dropped. Example: queue 3,5,7 with 7 pinned gives
    /// 3&gt;1, so 3 is disposed. Then 2&gt;1, so 5 is disposed. Then 1&gt;1 is false, and 7 stays.
    /// </summary>
    private void CollectGarbage()
    {
        int collected = 0;
        while (_pageBitmapGarbageCollector.Count > _pagesUsed.Count && collected < 10)
        {
            int page = _pageBitmapGarbageCollector.Dequeue();
            if (_pageBitmaps[page] != null)
            {
                if (_pagesUsed.Contains(page))
                {
                    _pageBitmapGarbageCollector.Enqueue(page);
                }
                else
                {
                    // The slot is cleared before the bitmap is disposed, so no lookup sees a
                    // disposed page.
                    CachedPage bitmap = _pageBitmaps[page];
                    _pageBitmaps[page] = null;
                    bitmap.Dispose();
                }
            }
            collected++;
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            DisposeManaged();
        }
        else
        {
            ClearAllMemory();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
