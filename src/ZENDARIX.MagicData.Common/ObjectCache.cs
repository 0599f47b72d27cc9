/*
 * Thin wrapper over HttpRuntime.Cache. Insert replaces any existing entry under the same key and
 * sets no expiration or dependency.
 */
using System.Web;

namespace ZENDARIX.MagicData.Common
{
    public class ObjectCache
    {
        public static object GetCache(string CacheKey)
        {
            var objCache = HttpRuntime.Cache;
            return objCache[CacheKey];
        }

        public static void SetCache(string CacheKey, object objObject)
        {
            var objCache = HttpRuntime.Cache;
            objCache.Insert(CacheKey, objObject);
        }
    }
}
