using PX.Data;
using Xunit;

namespace bridaZo.Tests
{
    public class LicenceTests : HostTest
    {
        [Fact]
        public void LicensedScreensRefuseToOpenWithoutALicence()
        {
            // The container is built without the licence check: licensed graphs throw, and the
            // setup screen still opens.
            PXGraph.Container = Container(behindCheck: false);
            var e = Assert.Throws<PXException>(() => PXGraph.CreateInstance<CWCCProcessBills>());
            Assert.Equal(CWCCLicenseInfo.NoValidLicense, e.Message);
            Assert.NotNull(PXGraph.CreateInstance<CWCCSetupMaint>());
        }
    }
}
