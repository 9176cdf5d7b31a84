using System.Linq;
using PX.Data;
using Xunit;

namespace bridaZo.Tests
{
    public class CrossRefTests : HostTest
    {
        [Fact]
        public void MapsAreKeptPerTypeAndTheScreenFollowsTheirSettings()
        {
            // A null configure action keeps VENDOR on its default header settings, with UseXRefMap
            // unset.
            Extracts.CrossRef("BRANCH", h => h.UseXRefMap = true, ("B1", "MAIN"), ("B2", "EAST"));
            Extracts.CrossRef("VENDOR", null, ("C1", "V1"));
            var g = PXGraph.CreateInstance<CWCCCrossRefMaint>();
            g.CrossRefHdr.Current = g.CrossRefHdr.Select().RowCast<CWCCCrossRefHdr>().Single(h => h.MapType == "BRANCH");
            // Detail rows follow whichever header is Current, and they come back in the order B1,
            // B2.
            Assert.Equal(new[] { "B1|MAIN", "B2|EAST" }, g.CrossRefDet.Select().RowCast<CWCCCrossRefDet>().Select(d => d.Value + "|" + d.MappedValue));
            // RowSelected is raised by hand because setting Current does not refresh field states.
            g.CrossRefHdr.Cache.RaiseRowSelected(g.CrossRefHdr.Current);
            // With UseXRefMap on, StripLeftChars is disabled, and OnlyProcessTheseBranches is
            // shown only for BRANCH.
            Assert.False(g.CrossRefHdr.Cache.GetStateExt(g.CrossRefHdr.Current, "StripLeftChars").Enabled);
            Assert.True(g.CrossRefHdr.Cache.GetStateExt(g.CrossRefHdr.Current, "OnlyProcessTheseBranches").Visible);

            g.CrossRefHdr.Current = g.CrossRefHdr.Select().RowCast<CWCCCrossRefHdr>().Single(h => h.MapType == "VENDOR");
            Assert.Equal("V1", g.CrossRefDet.Select().RowCast<CWCCCrossRefDet>().Single().MappedValue);
            g.CrossRefHdr.Cache.RaiseRowSelected(g.CrossRefHdr.Current);
            Assert.True(g.CrossRefHdr.Cache.GetStateExt(g.CrossRefHdr.Current, "AppendWith").Enabled);
            Assert.False(g.CrossRefHdr.Cache.GetStateExt(g.CrossRefHdr.Current, "OnlyProcessTheseBranches").Visible);
        }

        [Fact]
        public void ReturnXrefValueMapsOrTransformsTheIncomingValue()
        {
            Extracts.CrossRef("BRANCH", h => { h.UseXRefMap = true; h.OnlyProcessTheseBranches = true; }, ("B1", "MAIN"));
            Extracts.CrossRef("VENDOR", h => h.UseXRefMap = true, ("C1", "V1"));
            // "XX12-34Y": drop 2 on the left to get "12-34Y", drop 1 on the right to get "12-34",
            // remove "-" to get "1234", then wrap to get "A1234Z".
            Extracts.CrossRef("ACCOUNT", h => { h.StripLeftChars = 2; h.StripRightChars = 1; h.RemoveThis = "-"; h.PrependWith = "A"; h.AppendWith = "Z"; });
            // "ABCDWXYZ" has only 8 characters, so the left strip of 9 is not applied and only the
            // 4 on the right go, giving "ABCD".
            Extracts.CrossRef("SUBACCOUNT", h => { h.StripLeftChars = 9; h.StripRightChars = 4; h.RemoveThis = ""; });
            var g = new PXGraph();
            Assert.Equal("MAIN", Common.ReturnXrefValue(g, "BRANCH", "B1"));
            // OnlyProcessTheseBranches turns an unmapped branch into "", while an unmapped vendor
            // (C9) passes through unchanged.
            Assert.Equal("", Common.ReturnXrefValue(g, "BRANCH", "B9"));
            Assert.Equal("V1", Common.ReturnXrefValue(g, "VENDOR", "C1"));
            Assert.Equal("C9", Common.ReturnXrefValue(g, "VENDOR", "C9"));
            Assert.Equal("A1234Z", Common.ReturnXrefValue(g, "ACCOUNT", "XX12-34Y"));
            Assert.Equal("ABCD", Common.ReturnXrefValue(g, "SUBACCOUNT", "ABCDWXYZ"));
            // A null value gives "", and PROJECT, which has no header, returns its value
            // untouched.
            Assert.Equal("", Common.ReturnXrefValue(g, "ACCOUNT", null));
            Assert.Equal("P-1", Common.ReturnXrefValue(g, "PROJECT", "P-1"));
        }
    }
}
