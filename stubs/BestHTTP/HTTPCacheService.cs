// Stand-in of BestHTTP's response cache: it caches nothing, so every lookup misses and maintenance has nothing to do.
using System;
using System.IO;

namespace BestHTTP.Caching
{
    public class HTTPCacheMaintananceParams
    {
        public HTTPCacheMaintananceParams(TimeSpan deleteOlder, ulong maxCacheSize) { }
    }

    public class HTTPCacheFileInfo
    {
        public Stream GetBodyStream(out int length)
        {
            length = 0;
            return Stream.Null;
        }
    }

    public static class HTTPCacheService
    {
        public static void BeginMaintainence(HTTPCacheMaintananceParams maintananceParams) { }
        public static bool HasEntity(Uri uri) { return false; }
        public static HTTPCacheFileInfo GetEntity(Uri uri) { return null; }
    }
}
