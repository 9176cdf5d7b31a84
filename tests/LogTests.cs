using System;
using System.Linq;
using Xunit;

namespace bridaZo.Tests
{
    public class LogTests : HostTest
    {
        [Fact]
        public void AddLogStoresAnEntryCutToItsColumns()
        {
            // A 60-character source and a 1200-character message are cut to 50 and 1000 characters
            // rather than rejected.
            CWCCLogEntry.AddLog(new string('f', 60), new string('m', 1200), "E", "APBILL");
            var log = Rows<CWCCInfoLog>().Single();
            Assert.Equal(new string('m', 1000), log.LogMessage);
            Assert.Equal(new string('f', 50), log.LoggedFrom);
            Assert.Equal("E", log.LogType);
            Assert.Equal("APBILL", log.Product);
            Assert.NotNull(log.CreatedDateTime);
        }

        [Fact]
        public void PurgeLogsDeletesEntriesOlderThan180DaysOnlyWhenTheSetupSaysSo()
        {
            CWCCLogEntry.AddLog("test", "kept", "I", "EXPENSE");
            var now = DateTime.Now;
            // With the flag off nothing is purged even at 181 days, and at 179 days the entry is
            // too young.
            CWCCLogEntry.PurgeLogs(now.AddDays(181), new CWCCSetup { PurgeLog6Months = false });
            CWCCLogEntry.PurgeLogs(now.AddDays(179), new CWCCSetup { PurgeLog6Months = true });
            Assert.Single(Rows<CWCCInfoLog>());
            CWCCLogEntry.PurgeLogs(now.AddDays(181), new CWCCSetup { PurgeLog6Months = true });
            Assert.Empty(Rows<CWCCInfoLog>());
        }
    }
}
