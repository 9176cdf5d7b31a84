using PX.Data;
using PX.Objects.AP;
using PX.Objects.CT;
using PX.Objects.GL;
using PX.Objects.PM;
using Xunit;

namespace bridaZo.Tests
{
    public class CommonTests : HostTest
    {
        [Fact]
        public void LookupsMissOnInactiveRowsAndClearClean()
        {
            Store(new Vendor { AcctCD = "V1", VStatus = VendorStatus.Active }, new Vendor { AcctCD = "V2", VStatus = VendorStatus.Inactive });
            Store(new Account { AccountCD = "6000", Active = true }, new Account { AccountCD = "6100", Active = false });
            Store(new Sub { SubCD = "000", Active = true }, new Sub { SubCD = "001", Active = false });
            var g = new PXGraph();
            bool clean = true;
            Assert.NotNull(Common.GetVendorID(g, "V1", ref clean));
            Assert.NotNull(Common.GetAccountID(g, "6000", ref clean));
            Assert.NotNull(Common.GetSubID(g, "000", ref clean));
            Assert.True(clean);
            // The clean flag is only ever cleared by a miss, never set back to true, so the test
            // resets it before each check.
            Assert.Null(Common.GetVendorID(g, "V2", ref clean));
            Assert.False(clean);
            clean = true;
            Assert.Null(Common.GetAccountID(g, "6100", ref clean));
            Assert.False(clean);
            clean = true;
            Assert.Null(Common.GetSubID(g, "001", ref clean));
            Assert.False(clean);
        }

        [Fact]
        public void ProjectsAndTasks()
        {
            var projects = Store(new Contract { ContractCD = "P1" }, new Contract { ContractCD = "P2" });
            Store(new PMTask { ProjectID = projects[0].ContractID, TaskCD = "T1" });
            var g = new PXGraph();
            bool clean = true;
            // An empty project code or a null task code gives null without clearing the clean
            // flag.
            Assert.Null(Common.GetProjectID(g, "", ref clean));
            Assert.Null(Common.GetProjectTaskID(g, projects[0].ContractID, null, ref clean));
            Assert.True(clean);
            Assert.Equal(projects[1].ContractID, Common.GetProjectID(g, "P2", ref clean));
            Assert.NotNull(Common.GetProjectTaskID(g, projects[0].ContractID, "T1", ref clean));
            Assert.True(clean);
            // T1 belongs to the first project only, so looking it up under the second one misses.
            Assert.Null(Common.GetProjectTaskID(g, projects[1].ContractID, "T1", ref clean));
            Assert.False(clean);
            clean = true;
            Assert.Null(Common.GetProjectID(g, "P9", ref clean));
            Assert.False(clean);
        }

        [Fact]
        public void ProjectIsNeededOnlyForAnActiveAccountWithAGroup()
        {
            var accounts = Store(new Account { AccountCD = "1", Active = true, AccountGroupID = 7 }, new Account { AccountCD = "2", Active = true },
                new Account { AccountCD = "3", Active = false, AccountGroupID = 7 });
            var g = new PXGraph();
            // Only an active account with an account group gives 0. An inactive one, one without a
            // group, or a null account gives null.
            Assert.Equal(0, Common.GetProjectIDIfNeeded(g, accounts[0].AccountID));
            Assert.Null(Common.GetProjectIDIfNeeded(g, accounts[1].AccountID));
            Assert.Null(Common.GetProjectIDIfNeeded(g, accounts[2].AccountID));
            Assert.Null(Common.GetProjectIDIfNeeded(g, null));
        }
    }
}
