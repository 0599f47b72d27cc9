using System;
using System.IO;
using Xunit;

namespace ZENDARIX.MagicData.Common.Tests
{
    /// <summary>
    /// Starts the MagicData WebAPI stand-in on the tests' data file, and points MagicDataConnection at it.
    /// Every test of the library runs in its collection, after the first log line written here:
    /// under Mono, once HttpRuntime (ObjectCache) is touched in a test AppDomain, App.config's log4net section is no longer read.
    /// </summary>
    public class MagicDataFixture
    {
        public const string WebApiUrl = "http://127.0.0.1:5091/";

        public MagicDataFixture()
        {
            // Logs before any other library call, so log4net reads App.config before HttpRuntime
            // is touched.
            CMMLog.Info("MagicData WebAPI stand-in starts at " + WebApiUrl);
            // Reads testdata.json from the output folder; a missing file throws here.
            MagicDataWebApi.Program.Start(WebApiUrl, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "testdata.json"));
            MagicDataConnection.Instance.Initialize(WebApiUrl);
        }
    }

    [CollectionDefinition("MagicData")]
    public class MagicDataCollection : ICollectionFixture<MagicDataFixture>
    {
    }
}
