/// <summary>
/// Keeps only the most recently requested layout and animation, each keyed by name, and calls the
/// XmlFileService only when the requested name differs from the stored one. Asking for two names in
/// turn therefore reloads on every call. The entries start with a null key, so a null name returns
/// the default (null) value without loading.
/// </summary>
internal class LayoutCache
{
    public LayoutModel GetLayout(string name)
    {
        if (this.cachedLayout.Key == name)
        {
            return this.cachedLayout.Value;
        }
        // The load runs before either field is assigned, so if it throws, the previous key and
        // value stay cached together.
        this.cachedLayout.Value = this.fileService.LoadLayout(name);
        this.cachedLayout.Key = name;
        return this.cachedLayout.Value;
    }

    public AnimationSet GetAnimation(string name)
    {
        if (this.cachedAnimation.Key == name)
        {
            return this.cachedAnimation.Value;
        }
        this.cachedAnimation.Value = this.fileService.LoadAnimation(name);
        this.cachedAnimation.Key = name;
        return this.cachedAnimation.Value;
    }

    private readonly XmlFileService fileService;
    private LayoutCache.CacheEntry<LayoutModel> cachedLayout = new LayoutCache.CacheEntry<LayoutModel>();
    private LayoutCache.CacheEntry<AnimationSet> cachedAnimation = new LayoutCache.CacheEntry<AnimationSet>();

    public LayoutCache(XmlFileService fileService)
    {
        this.fileService = fileService;
    }

    /// <summary>
    /// This is a mutable struct held in a field, so assignments through this.cachedLayout change
    /// the stored entry in place.
    /// </summary>
    private struct CacheEntry<T0>
    {
        public T0 Value;
        public string Key;
    }
}
