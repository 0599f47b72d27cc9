/*
 * Checks that each CMMLog method writes one event at its own level to the HHMagicData logger, and
 * that the event carries an exception only when one is passed.
 */
using System;
using System.Linq;
using log4net.Appender;
using log4net.Core;
using Xunit;

namespace ZENDARIX.MagicData.Common.Tests
{
    [Collection("MagicData")]
    public class CMMLogTests
    {
        [Fact]
        public void WritesEachLevelToTheConfiguredLogger()
        {
            // The log4net configuration must hold exactly one MemoryAppender, or Single throws;
            // Clear drops events logged earlier, such as the fixture's start line.
            var memory = log4net.LogManager.GetRepository(typeof(CMMLog).Assembly).GetAppenders().OfType<MemoryAppender>().Single();
            memory.Clear();
            var ex = new InvalidOperationException("boom");
            CMMLog.Error("error with exception", ex);
            CMMLog.Error("error");
            CMMLog.Info("info");
            CMMLog.Debug("debug");
            CMMLog.Fatal("fatal");

            var events = memory.GetEvents().Where(e => e.LoggerName == "HHMagicData").ToList();
            Assert.Equal(new[] { "error with exception", "error", "info", "debug", "fatal" }, events.Select(e => e.RenderedMessage));
            Assert.Equal(new[] { Level.Error, Level.Error, Level.Info, Level.Debug, Level.Fatal }, events.Select(e => e.Level));
            Assert.Same(ex, events[0].ExceptionObject);
            Assert.Null(events[1].ExceptionObject);
        }
    }
}
