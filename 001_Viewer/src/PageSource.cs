/// <summary>
/// Makes the cache's pages with the page renderer.
/// </summary>
internal class PageSource
{
    PageRenderer _renderer;

    internal PageSource(PageRenderer renderer)
    {
        _renderer = renderer;
    }

    internal CachedPage Load(int index)
    {
        return new CachedPage(_renderer.Render(index));
    }
}
