using System.Collections.Generic;
using PX.Data;
using Xunit;

namespace bridaZo.Tests
{
    public class PaymentTests : HostTest
    {
        [Fact]
        public void ChecksOfAPaymentAreItsDistinctCheckNumbers()
        {
            var graph = PXGraph.CreateInstance<CWCCPaymentMaint>();
            var pmt = graph.Payment.Insert(new CWCCPayment { PaymentNbr = "PMT1", ExtractID = "PMT", JobID = "J1" });
            foreach (var check in new[] { "100", "200", "100" })
                graph.Lines.Insert(new CWCCPaymentLines { CheckNumber = check });
            graph.Actions.PressSave();
            Assert.Equal(new List<string> { "100", "200" }, CWCCProcessPayments.GetChecksFromPayment(pmt, PXGraph.CreateInstance<CWCCProcessPayments>()));
        }
    }
}
