using Xunit;

namespace ZENDARIX.MagicData.Common.Tests
{
    /// <summary>
    /// Runs every test of the library in one collection, after this fixture has written the first log line:
    /// under Mono, once HttpRuntime (ObjectCache) is touched in a test AppDomain, App.config's log4net section is no longer read.
    /// </summary>
    public class MagicDataFixture
    {
        public MagicDataFixture()
        {
            CMMLog.Info("MagicData tests start");
        }
    }

    [CollectionDefinition("MagicData")]
    public class MagicDataCollection : ICollectionFixture<MagicDataFixture>
    {
    }
}
