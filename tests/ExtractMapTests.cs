using System;
using System.IO;
using System.Linq;
using System.Text;
using PX.Data;
using Xunit;

namespace bridaZo.Tests
{
    public class ExtractMapTests : HostTest
    {
        [Fact]
        public void LoadDefaultsStoresTheThreeMapsAndTheirFieldNamesOnce()
        {
            var g = PXGraph.CreateInstance<CWCCExtractMapEntry>();
            // Pressed twice on purpose: the second load must not add duplicates.
            g.loaddefaults.Press();
            g.loaddefaults.Press();
            // Three extract maps are stored, but field names cover four synch objects; VENDSYNCH
            // has names without a map.
            Assert.Equal(new[] { "APBILL|Invoice GL Extract", "CHECK|Invoice Payment Confirmation", "EXPENSE|USD Synchronized Accounting Extract" },
                Rows<CWCCExtractMap>().Select(m => m.SynchObject + "|" + m.ExtractName));
            Assert.All(Rows<CWCCExtractMap>(), m => Assert.Equal("|", m.Delimiter));
            var names = Rows<CWCCFieldNames>().GroupBy(n => n.SynchObject).ToDictionary(n => n.Key, n => n.Count());
            Assert.Equal(45, names["APBILL"]);
            Assert.Equal(32, names["CHECK"]);
            Assert.Equal(29, names["EXPENSE"]);
            Assert.Equal(26, names["VENDSYNCH"]);
            Assert.Contains(Rows<CWCCFieldNames>(), n => n.SynchObject == "APBILL" && n.AcuFieldName == "DRCR");
        }

        [Fact]
        public void FieldMappingsAreKeptPerSynchObject()
        {
            var g = PXGraph.CreateInstance<CWCCExtractMapEntry>();
            g.loaddefaults.Press();
            foreach (var synch in new[] { "CHECK", "APBILL" })
            {
                g.Extracts.Current = g.Extracts.Select().RowCast<CWCCExtractMap>().Single(m => m.SynchObject == synch);
                // FileFieldNbr is the name length, CHECK 5 and APBILL 6, so each row shows which
                // map it was saved under.
                g.Mappings.Insert(new CWCCExtractFieldMaps { AcuFieldName = "RequestKey", FileFieldNbr = synch.Length });
            }
            g.Save.Press();
            g.Extracts.Current = g.Extracts.Select().RowCast<CWCCExtractMap>().Single(m => m.SynchObject == "CHECK");
            var mapping = g.Mappings.Select().RowCast<CWCCExtractFieldMaps>().Single();
            Assert.Equal("CHECK|RequestKey|5", $"{mapping.SynchObject}|{mapping.AcuFieldName}|{mapping.FileFieldNbr}");
            Assert.Equal(2, Rows<CWCCExtractFieldMaps>().Length);
        }

        [Fact]
        public void GetConcurIDsSavesTheExtractListAndOpensIt()
        {
            using (var concur = new Concur())
            {
                concur.StoreSetup();
                var g = PXGraph.CreateInstance<CWCCExtractMapEntry>();
                // With no extracts, only a message is shown and no file is made.
                Assert.Equal("Extracts Found in Concur:", Shown(() => g.getExtractIDs.Press()));

                concur.Extract("EXP1", "Expenses");
                concur.Extract("INV1", "Invoices");
                var redirect = Assert.Throws<PXRedirectToUrlException>(() => g.getExtractIDs.Press());
                // The file id is whatever follows the last '=' in the redirect URL.
                var file = new PX.SM.UploadFileMaintenance().GetFile(Guid.Parse(redirect.Url.Split('=').Last()));
                // One "ID - Name" line per extract, each ending in a newline, encoded as ASCII.
                Assert.Equal("EXP1 - Expenses" + Environment.NewLine + "INV1 - Invoices" + Environment.NewLine, Encoding.ASCII.GetString(file.BinData));
                Assert.StartsWith("Extracts -", file.Name);
            }
        }
    }
}
