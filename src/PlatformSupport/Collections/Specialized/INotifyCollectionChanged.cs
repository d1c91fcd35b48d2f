namespace PlatformSupport.Collections.Specialized
{
    /// <summary>
    ///     Notifies listeners of dynamic changes, such as when items get added and removed 
    ///     or the whole list is refreshed.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        /// <summary>
        /// The Reset action means the contents changed significantly, so handlers should re-read
        /// the whole collection.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
