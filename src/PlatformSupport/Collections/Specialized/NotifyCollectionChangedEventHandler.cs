/*
 * Handler signature for collection change events; it receives the sender and the event arguments
 * describing the change.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;

namespace PlatformSupport.Collections.Specialized
{
    public delegate void NotifyCollectionChangedEventHandler(
            Object sender, NotifyCollectionChangedEventArgs e);  

}
