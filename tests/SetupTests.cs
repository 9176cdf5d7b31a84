using System;
using System.IO;
using PX.Data;
using Xunit;

namespace bridaZo.Tests
{
    public class SetupTests : HostTest
    {
        /// <summary>
        /// The long operation reports its outcome, success included, as the exception message, so
        /// this returns null only when no exception was recorded.
        /// </summary>
        static string Result(PXGraph graph)
        {
            PXLongOperation.GetStatus(graph, out _, out var e);
            return e?.Message;
        }

        /// <summary>
        /// Points the setup at the fake Concur server; requestToken defaults to the token that
        /// server accepts.
        /// </summary>
        static CWCCSetupMaint SaveSettings(Concur concur, string requestToken = Concur.RequestToken)
        {
            var g = PXGraph.CreateInstance<CWCCSetupMaint>();
            g.CWSetup.Insert(new CWCCSetup { DataCenterURI = concur.Url, ClientID = Concur.ClientID, ClientSecret = Concur.Secret, CompanyUUID = Concur.Company, ConcurToken = requestToken });
            g.Save.Press();
            return g;
        }

        [Fact]
        public void SettingsAreSavedAndTheScreenFollowsThem()
        {
            using (var concur = new Concur())
            {
                var g = SaveSettings(concur);
                // Cancel reloads the saved row, so Current shows what was persisted, including the
                // derived RefreshTokenStatus.
                g.Cancel.Press();
                var setup = g.CWSetup.Current;
                Assert.Equal(concur.Url, setup.DataCenterURI);
                Assert.Equal("NOT INSTALLED", setup.RefreshTokenStatus);

                // The fields below are set directly on the row, so RowSelected has to be raised
                // again after each change to recompute the enabled states.
                g.CWSetup.Cache.RaiseRowSelected(setup);
                Assert.True(g.GetRefreshToken.GetEnabled());
                Assert.False(g.CWSetup.Cache.GetStateExt(setup, "EnableBillDownload").Enabled);
                Assert.False(g.CWSetup.Cache.GetStateExt(setup, "EnableCheckDownload").Enabled);

                // With a QCheck target only check write-to-AP is enabled, and a missing ClientID
                // disables GetRefreshToken.
                setup.InvoiceTarget = CWCCInvoiceTarget.QCheck;
                setup.ClientID = null;
                g.CWSetup.Cache.RaiseRowSelected(setup);
                Assert.False(g.GetRefreshToken.GetEnabled());
                Assert.False(g.CWSetup.Cache.GetStateExt(setup, "EnableBillWriteToAP").Enabled);
                Assert.True(g.CWSetup.Cache.GetStateExt(setup, "EnableCheckWriteToAP").Enabled);

                // Once a RefreshToken is present, GetRefreshToken stays disabled even though
                // ClientID is set again.
                setup.ClientID = Concur.ClientID;
                setup.RefreshToken = "installed";
                setup.InvoiceTarget = CWCCInvoiceTarget.BillCheck;
                g.CWSetup.Cache.RaiseRowSelected(setup);
                Assert.False(g.GetRefreshToken.GetEnabled());
                Assert.True(g.CWSetup.Cache.GetStateExt(setup, "EnableBillDownload").Enabled);
            }
        }

        [Fact]
        public void GetRefreshTokenSavesTheToken()
        {
            using (var concur = new Concur())
            {
                var g = SaveSettings(concur);
                g.GetRefreshToken.Press();
                Assert.Equal(CWCCMessages.RefreshTokenAcquired, Result(g));
                // Reload before checking, so the status and token come from the stored row.
                g.Cancel.Press();
                Assert.Equal("INSTALLED", g.CWSetup.Current.RefreshTokenStatus);
                // The stored token must be one the fake server issued and listed in its
                // refresh_tokens file.
                Assert.Contains(g.CWSetup.Current.RefreshToken, File.ReadAllLines(Path.Combine(concur.Dir, "refresh_tokens")));
            }
        }

        [Fact]
        public void TestConnectionLogsInWithTheSavedToken()
        {
            using (var concur = new Concur())
            {
                var g = SaveSettings(concur);
                g.GetRefreshToken.Press();
                // TestConfig runs on the reloaded row, so it logs in with the token saved by
                // GetRefreshToken.
                g.Cancel.Press();
                g.TestConfig.Press();
                Assert.Equal(CWCCMessages.LoginSuccess, Result(g));
            }
        }

        [Fact]
        public void ShowKeysShowsTheSecretAndTheToken()
        {
            using (var concur = new Concur())
            {
                // The graph is created after the setup is stored, so Current is that stored row.
                concur.StoreSetup();
                var g = PXGraph.CreateInstance<CWCCSetupMaint>();
                Assert.Equal("Client Secret: " + Concur.Secret + Environment.NewLine + "RefreshToken: " + g.CWSetup.Current.RefreshToken, Shown(() => g.ShowKeys.Press()));
            }
        }
    }
}
