/*
 * Checks that ObjectCache returns the very instance stored under a key, and null for a key that
 * was never set.
 */
using Xunit;

namespace ZENDARIX.MagicData.Common.Tests
{
    [Collection("MagicData")]
    public class ObjectCacheTests
    {
        [Fact]
        public void ReturnsTheObjectSetUnderAKeyAndNullForAnUnknownKey()
        {
            var cached = new object();
            ObjectCache.SetCache("ObjectCacheTests.key", cached);

            Assert.Same(cached, ObjectCache.GetCache("ObjectCacheTests.key"));
            Assert.Null(ObjectCache.GetCache("ObjectCacheTests.unknown"));
        }
    }
}
