using System.Linq;
using PX.Data;
using Xunit;

namespace bridaZo.Tests
{
    public class VendorMapTests : HostTest
    {
        [Fact]
        public void LoadVendDefaultsStoresEachVendorFieldNameOnce()
        {
            var graph = PXGraph.CreateInstance<CWCCVendorMapEntry>();
            // Pressing twice checks that reloading defaults adds no duplicates: still 23 names,
            // and EMail only once.
            graph.loaddefaults.Press();
            graph.loaddefaults.Press();
            var names = Rows<CWCCFieldNames>();
            Assert.Equal(23, names.Length);
            Assert.All(names, n => Assert.Equal("VENDSYNCH", n.SynchObject));
            Assert.Single(names, n => n.AcuFieldName == "EMail");
        }
    }
}
