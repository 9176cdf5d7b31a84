using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PX.Data;
using PX.Objects.AP;
using PX.Objects.CR;
using PX.Objects.CS;
using Xunit;

namespace bridaZo.Tests
{
    public class VendorTests : HostTest
    {
        /// <summary>
        /// A null flag leaves the sync flag unset; location false stores no Location, so the vendor
        /// cannot be synched.
        /// </summary>
        static void StoreVendor(string cd, string vendorClass, bool? flag = null, bool location = true)
        {
            var contact = Store(new Contact { EMail = cd.ToLower() + "@example.com" })[0];
            var g = new PXGraph();
            var vendor = new Vendor { AcctCD = cd, AcctName = cd + " Ltd", CuryID = "USD", VStatus = VendorStatus.Active, VendorClassID = vendorClass, TermsID = "NET30", PrimaryContactID = contact.ContactID };
            vendor.GetExtension<CWCCBAccountExt>().UsrCWCCSynchFlag = flag;
            vendor = (Vendor)g.Caches[typeof(Vendor)].Insert(vendor);
            g.Persist();
            // Address and Location are stored after Persist because they need the BAccountID it
            // assigns.
            Store(new Address { BAccountID = vendor.BAccountID, AddressLine1 = "1 Main St", City = "Springfield" });
            if (location) Store(new Location { BAccountID = vendor.BAccountID, PaymentMethodID = "CHECK" });
        }

        static void Rename(string cd, string name)
        {
            var g = new PXGraph();
            Vendor vendor = PXSelect<Vendor, Where<Vendor.acctCD, Equal<Required<Vendor.acctCD>>>>.Select(g, cd);
            vendor.AcctName = name;
            g.Caches[typeof(Vendor)].Update(vendor);
            g.Persist();
        }

        static void Prepare(Concur concur, string option, string toUpdate = "All")
        {
            // NET30's DayDisc of 10 is what the TermsIDDays mapping sends as DiscountDays "10".
            Store(new Terms { TermsID = "NET30", DayDisc = 10, DiscPercent = 2 });
            concur.StoreSetup(s => { s.VendorUpdateOption = option; s.VendorsToUpdate = toUpdate; s.VendorClassID = "LOCAL"; });
            var g = PXGraph.CreateInstance<CWCCVendorMapEntry>();
            g.loaddefaults.Press();
            // Each entry is "ConcurField,AcuField,ConstantValue". Country maps City but carries
            // the constant, and the expected body shows "US", not the city.
            foreach (var map in new[] { "VendorCode,VendorCD,", "Name,AcctName,", "City,City,", "Email,EMail,", "DiscountDays,TermsIDDays,", "Country,City,US" }.Select(m => m.Split(',')))
                g.Mappings.Insert(new CWCCVendorMap { ConcurField = map[0], AcuField = map[1], ConstantValue = map[2] });
            // This mapping is inactive, so no "Unused" key appears in any body.
            g.Mappings.Insert(new CWCCVendorMap { ConcurField = "Unused", AcuField = "State", Active = false });
            g.Save.Press();
        }

        static void Setup(Action<CWCCSetup> set)
        {
            var g = PXGraph.CreateInstance<CWCCSetupMaint>();
            set(g.CWSetup.Current);
            // Update marks the row changed so that Save persists it.
            g.CWSetup.Update(g.CWSetup.Current);
            g.Save.Press();
        }

        static string Kept(Concur concur, string cd) => File.ReadAllText(Path.Combine(concur.Dir, "vendors", cd + ".json"));

        [Fact]
        public void ProcessVendorsSendsChangedVendorsAndStampsTheirLastSynch()
        {
            using (var concur = new Concur())
            {
                Prepare(concur, "Concur");
                StoreVendor("V1", "LOCAL");
                StoreVendor("V2", "OTHER");
                CWCCProcessVendors.ProcVendors(null);

                // The body's keys come out in alphabetical order.
                Assert.Equal("{\"City\":\"Springfield\",\"Country\":\"US\",\"DiscountDays\":\"10\",\"Email\":\"v1@example.com\",\"Name\":\"V1 Ltd\",\"VendorCode\":\"V1\"}", Kept(concur, "V1"));
                Assert.Contains("\"VendorCode\":\"V2\"", Kept(concur, "V2"));
                Assert.All(Rows<Vendor>(), v => Assert.NotNull(v.GetExtension<CWCCBAccountExt>().UsrCWCCLastSynch));
                Assert.Equal("2 vendors updated", Logs().Last());

                // Vendors unchanged since their LastSynch stamp are not sent again.
                CWCCProcessVendors.ProcVendors(null);
                Assert.Equal("0 vendors updated", Logs().Last());

                Rename("V1", "V1 \"Renamed\"");
                CWCCProcessVendors.ProcVendors(null);
                Assert.Equal("1 vendors updated", Logs().Last());
                // Quotes in a name are escaped in the JSON.
                Assert.Contains("\"Name\":\"V1 \\\"Renamed\\\"\"", Kept(concur, "V1"));
            }
        }

        [Fact]
        public void EachChoiceOfVendorsToUpdatePicksAmongTheChangedVendors()
        {
            using (var concur = new Concur())
            {
                // "Log" writes each body to the log instead of sending it, so no vendor files
                // appear. First-time vendors go as POST and later ones as PUT.
                Prepare(concur, "Log");
                StoreVendor("A", "LOCAL", flag: true);
                StoreVendor("B", "OTHER", flag: false);
                StoreVendor("C", "OTHER");
                CWCCProcessVendors.ProcVendors(null);
                Assert.Equal(3, Logs().Count(l => l.StartsWith("POST - Body: {\n\"Vendor\":[{\n\"City\": \"Springfield\",\n")));
                Assert.Empty(Directory.GetFiles(concur.Dir, "*.json", SearchOption.AllDirectories));

                string[] Sent(string choice)
                {
                    Setup(s => s.VendorsToUpdate = choice);
                    var before = Logs().Length;
                    CWCCProcessVendors.ProcVendors(null);
                    // Only PUT bodies logged during this run are counted.
                    return Logs().Skip(before).Where(l => l.StartsWith("PUT - Body:")).Select(l => Regex.Match(l, "\"VendorCode\": \"(\\w+)\"").Groups[1].Value).ToArray();
                }
                foreach (var cd in new[] { "A", "B", "C" }) Rename(cd, cd + " 2");
                Assert.Equal(new[] { "A" }, Sent("Class"));
                Assert.Equal(new[] { "B", "C" }, Sent("Not Class"));
                // Each pair of choices shares one round of changes: a vendor sent by the first
                // choice is stamped, so "All" then yields only B and C.
                foreach (var cd in new[] { "A", "B", "C" }) Rename(cd, cd + " 3");
                Assert.Equal(new[] { "A" }, Sent("Flagged"));
                Assert.Equal(new[] { "B", "C" }, Sent("All"));
            }
        }

        [Fact]
        public void AVendorWithoutALocationIsLeftOutAndOffSendsNothing()
        {
            using (var concur = new Concur())
            {
                Prepare(concur, "Concur");
                StoreVendor("V1", "LOCAL");
                StoreVendor("V2", "LOCAL", location: false);
                CWCCProcessVendors.ProcVendors(null);
                Assert.Contains("Location record not found - cant synch vendor: V2", Logs());
                Assert.Equal("1 vendors updated", Logs().Last());
                // The vendor without a location is not counted and keeps no LastSynch stamp.
                Assert.Null(Rows<Vendor>().Single(v => v.AcctCD == "V2").GetExtension<CWCCBAccountExt>().UsrCWCCLastSynch);

                Setup(s => s.VendorUpdateOption = "Off");
                Rename("V1", "changed");
                CWCCProcessVendors.ProcVendors(null);
                // "Off" logs this message followed by an empty line and sends nothing.
                Assert.Equal(new[] { "Vendors Not Synched due to preferences", "" }, Logs().Skip(Logs().Length - 2));
                Assert.DoesNotContain("changed", Kept(concur, "V1"));
            }
        }
    }
}
