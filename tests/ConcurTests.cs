using System.IO;
using System.Linq;
using Autofac;
using PX.Data;
using Xunit;

namespace bridaZo.Tests
{
    public class ConcurTests : HostTest
    {
        /// <summary>
        /// Resolved from the container on every use; the cast to ConcurHandler below only works
        /// while that is the registered implementation.
        /// </summary>
        static IConcurService Service => PXGraph.Container.Resolve<IConcurService>();

        [Fact]
        public void RefreshTokenIsObtainedAndThenLogsIn()
        {
            using (var concur = new Concur())
            {
                // The data-center address is concur.Url, so every call goes to this test's Concur
                // instance, and the files it writes land under concur.Dir.
                Store(new CWCCSetup { DataCenterURI = concur.Url, ClientID = Concur.ClientID, ClientSecret = Concur.Secret, CompanyUUID = Concur.Company, ConcurToken = Concur.RequestToken });
                var g = PXGraph.CreateInstance<CWCCSetupMaint>();
                var token = Service.GetRefreshToken(g.CWSetup.Current, g.CWSetup.Cache);
                // A token counts as issued only if it is one of the lines in the refresh_tokens
                // file.
                Assert.Contains(token, File.ReadAllLines(Path.Combine(concur.Dir, "refresh_tokens")));
                g.CWSetup.Current.RefreshToken = token;
                Assert.True(Service.TestConfig(g.CWSetup.Current, g.CWSetup.Cache));

                // Changing ConcurToken after a successful exchange must make the next exchange
                // fail with RefreshTokenFailed.
                g.CWSetup.Current.ConcurToken = "wrong";
                var e = Assert.Throws<PXException>(() => Service.GetRefreshToken(g.CWSetup.Current, g.CWSetup.Cache));
                Assert.Equal(CWCCMessages.RefreshTokenFailed, e.Message);
            }
        }

        [Fact]
        public void AWrongClientSecretCannotLogIn()
        {
            using (var concur = new Concur())
            {
                concur.StoreSetup(s => s.ClientSecret = "wrong");
                var g = PXGraph.CreateInstance<CWCCSetupMaint>();
                var e = Assert.Throws<PXException>(() => Service.TestConfig(g.CWSetup.Current, g.CWSetup.Cache));
                Assert.Equal(CWCCMessages.LoginFailed, e.Message);
            }
        }

        [Fact]
        public void ExtractIDsAreKeyedByTheLastPartOfTheirAddress()
        {
            using (var concur = new Concur())
            {
                concur.StoreSetup();
                concur.Extract("E1", "Expenses");
                concur.Extract("P1", "Payments");
                var ids = Service.GetExtractIDsAndNames();
                // Keys come back in order E1 then P1, and each maps to its extract name.
                Assert.Equal(new[] { "E1", "P1" }, ids.Keys.ToArray());
                Assert.Equal("Payments", ids["P1"]);
            }
        }

        [Fact]
        public void SendVendorKeepsTheVendorOrLogsABadRequest()
        {
            using (var concur = new Concur())
            {
                var setup = concur.StoreSetup();
                var handler = (ConcurHandler)Service;
                // The login response is JSON; its access_token is what sendVendor needs.
                var login = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<ConcurHandler.LoginRequest>(handler.getAccessToken(setup, null).Content);
                Assert.True(handler.sendVendor("{\"Vendor\":[{\"VendorCode\": \"V1\", \"Name\": \"One\"}]}", setup, login.access_token, true, "Concur"));
                Assert.Contains("\"Name\":\"One\"", File.ReadAllText(Path.Combine(concur.Dir, "vendors", "V1.json")));

                // A body that is not JSON returns false and writes an error log row instead of
                // throwing.
                Assert.False(handler.sendVendor("not json", setup, login.access_token, true, "Concur"));
                Assert.Contains(Rows<CWCCInfoLog>(), l => l.LogType == "E" && l.LogMessage == "Error 400 - BadRequest");
            }
        }
    }
}
