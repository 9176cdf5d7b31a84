using System.Collections.Generic;
using System.Linq;
using System.Text;
using PX.Data;
using PX.Objects.AP;
using PX.Objects.CS;
using PX.Objects.GL;
using Xunit;

namespace bridaZo.Tests
{
    public class PaymentTests : HostTest
    {
        /// <summary>
        /// VendorInvoiceNbr is "INV-" plus the key; quick-check lines use it as their description.
        /// </summary>
        static Dictionary<string, string> Row(string requestKey, string vendor, string check, string amount, string method = "CHK") =>
            new Dictionary<string, string>
            {
                ["RequestKey"] = requestKey, ["VendorCode"] = vendor, ["CheckNumber"] = check, ["PaymentAmount"] = amount, ["PaymentMethod"] = method,
                ["VendorInvoiceNbr"] = "INV-" + requestKey, ["PaymentSettlementDate"] = "2026-03-20",
            };

        /// <summary>Bills R1 (V1, 100), R2 (V2, 40), R3 (V1, 60) and R4 (V2, 25) written by the bills job and released; then the CHECK map.</summary>
        static string[] Prepare(Concur concur, string target = CWCCInvoiceTarget.BillCheck, bool release = true, string method = "CHECK", System.Action<CWCCExtractMap> map = null)
        {
            // Runs the bill tests' setup, then layers the payment settings on top of it.
            var billFields = BillTests.Prepare(concur, setup: s =>
            {
                s.PaymentNumberingID = "PMT";
                s.InvoiceTarget = target;
                s.PaymentMethodID = method;
                s.CreateChecksOnHold = false;
                // Single() requires the bill setup to have stored exactly one account and one sub.
                s.ExpenseAccountID = Rows<Account>().Single().AccountID;
                s.ExpenseSubID = Rows<Sub>().Single().SubID;
            });
            // LastNbr PMT0000 makes the first staged payment PMT0001.
            Store(new Numbering { NumberingID = "PMT", LastNbr = "PMT0000" });
            concur.Job("INV1", "B1", Extracts.File(billFields, "header", BillTests.Row("R1", "V1", "100.00"), BillTests.Row("R2", "V2", "40.00"), BillTests.Row("R3", "V1", "60.00"), BillTests.Row("R4", "V2", "25.00")));
            CWCCProcessBills.ProcBills(null);
            // Without release the bills keep whatever status ProcBills left them in, and the
            // checks against them fail.
            if (release)
            {
                var g = PXGraph.CreateInstance<APInvoiceEntry>();
                foreach (var bill in Rows<APInvoice>())
                {
                    // Setting the status straight to Open stands in for a release, which these
                    // tests never run.
                    bill.Status = APDocStatus.Open;
                    g.Document.Update(bill);
                }
                g.Actions.PressSave();
            }
            return Extracts.Map("CHECK", "PMT1", map);
        }

        static CWCCPaymentLines[] Lines() => Rows<CWCCPaymentLines>().OrderBy(l => l.LineNbr).ToArray();
        static string Bill(string request) => Rows<CWCCBillLines>().Single(l => l.RequestID == request).RefNbr;

        [Fact]
        public void ProcessPaymentsStagesJobsAndAppliesAChecksToTheBillsOfItsRequests()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur);
                var file = Extracts.File(fields, "HDR|20260320|4", Row("KR4", "V2", "1001", "25.00"), Row("KR1", "V1", "1001", "100.00"), Row("KR2", "V2", "", "40.00", "ACH"), Row("KR3", "V1", "1001", "60.00"));
                // P0 pays KR9, which matches no bill, so it fails; it is staged first, so P1
                // becomes PMT0002.
                concur.Job("PMT1", "P0", Extracts.File(fields, "HDR|20260320|1", Row("KR9", "V2", "1009", "40.00")));
                concur.Job("PMT1", "P1", file);
                CWCCProcessPayments.ProcPmts(null);

                Assert.Equal("E", Rows<CWCCPayment>().Single(p => p.JobID == "P0").Status);
                var pmt = Rows<CWCCPayment>().Single(p => p.JobID == "P1");
                Assert.Equal("PMT0002|P1|2026-03-20|4|P", $"{pmt.PaymentNbr}|{pmt.JobID}|{pmt.JobDate:yyyy-MM-dd}|{pmt.PaymentCount}|{pmt.Status}");
                var maint = PXGraph.CreateInstance<CWCCPaymentMaint>();
                Assert.Equal(file, new PX.SM.UploadFileMaintenance().GetFile(PXNoteAttribute.GetFileNotes(maint.Payment.Cache, pmt).Single()).BinData);

                var checks = Rows<APPayment>().OrderBy(c => c.RefNbr).ToArray();
                // Checks group by check number and vendor: 1001/V1 = 100 + 60 = 160. The ACH line
                // has no check number and takes KR2 as its reference.
                Assert.Equal(new[] { "1001|V2|25.00", "1001|V1|160.00", "KR2|V2|40.00" }, checks.Select(c => $"{c.ExtRefNbr}|{BillTests.Vendor(c.VendorID)}|{c.CuryOrigDocAmt:0.00}"));
                Assert.Equal(new[] { "B", "B" }, checks.Skip(1).Select(c => c.Status));
                Assert.All(checks, c => Assert.Equal("CHECK", c.PaymentMethodID));
                // Each application pays its bill in full.
                Assert.Equal(new[] { $"{checks[0].RefNbr}|{Bill("R4")}|25.00", $"{checks[1].RefNbr}|{Bill("R1")}|100.00", $"{checks[1].RefNbr}|{Bill("R3")}|60.00", $"{checks[2].RefNbr}|{Bill("R2")}|40.00" },
                    Rows<APAdjust>().Select(a => $"{a.AdjgRefNbr}|{a.AdjdRefNbr}|{a.CuryAdjgAmt:0.00}").OrderBy(a => a));
                // Lines keep file order, and both 1001/V1 lines point to the same check.
                Assert.Equal(new[] { "1001|P|" + checks[1].RefNbr, "1001|P|" + checks[1].RefNbr, "KR2|P|" + checks[2].RefNbr, "1001|P|" + checks[1].RefNbr },
                    Lines().Where(l => l.PaymentNbr == pmt.PaymentNbr).Select(l => $"{l.CheckNumber}|{l.Status}|{l.RefNbr}"));
                Assert.Contains("2 Concur Payment Files downloaded", Logs());
                Assert.Contains("At least one Concur Pmt failed to create a Check", Logs());

                // A rerun stages nothing new.
                CWCCProcessPayments.ProcPmts(null);
                Assert.Equal(2, Rows<CWCCPayment>().Length);
            }
        }

        [Fact]
        public void QuickChecksAreMadePerCheckAndVendorOnTheSetupPaymentMethod()
        {
            using (var concur = new Concur())
            {
                // Zip and FileFilter "pmt" mean the job is a zip archive and its pmt_*.txt entry
                // is read.
                var fields = Prepare(concur, CWCCInvoiceTarget.QCheck, map: m => { m.Zip = true; m.FileFilter = "pmt"; });
                var file = Extracts.File(fields, "HDR|20260320|4", Row("KR1", "V1", "1001", "100.00"), Row("KR3", "V1", "1001", "60.00"), Row("KR2", "V2", "1002", "40.00"), Row("KR4", "V2", "1001", "25.00"));
                concur.Job("PMT1", "P0", Extracts.Zip(("pmt_0.txt", Encoding.UTF8.GetString(Extracts.File(fields, "HDR|20260320|1", Row("KR1", "V9", "1000", "10.00"))))));
                concur.Job("PMT1", "P1.zip", Extracts.Zip(("pmt_1.txt", Encoding.UTF8.GetString(file))));
                CWCCProcessPayments.ProcPmts(null);

                var checks = Rows<APQuickCheck>().OrderBy(c => c.RefNbr).ToArray();
                // Quick checks group by check number and vendor: 1001/V1 160, 1001/V2 25, 1002/V2
                // 40. None are printed.
                Assert.Equal(new[] { "1001|V1|160.00|CHECK|False", "1001|V2|25.00|CHECK|False", "1002|V2|40.00|CHECK|False" },
                    checks.Select(c => $"{c.ExtRefNbr}|{BillTests.Vendor(c.VendorID)}|{c.CuryOrigDocAmt:0.00}|{c.PaymentMethodID}|{c.PrintCheck}"));
                var account = Rows<Account>().Single().AccountID;
                // One line per paid row, quantity 1, on the setup's expense account.
                Assert.Equal(new[] { "INV-KR1|100.00|1", "INV-KR3|60.00|1", "INV-KR4|25.00|1", "INV-KR2|40.00|1" },
                    Rows<APTran>().Where(t => t.TranType == APDocType.QuickCheck && t.AccountID == account).OrderBy(t => t.RefNbr).ThenBy(t => t.LineNbr).Select(t => $"{t.TranDesc}|{t.CuryLineAmt:0.00}|{t.Qty:0}"));
                // P0's only line names V9, which is not a vendor, so it fails.
                Assert.Equal(new[] { "E", "P", "P", "P", "P" }, Lines().OrderBy(l => l.PaymentNbr).Select(l => l.Status));
                Assert.Equal(new[] { "P0|E", "P1.zip|P" }, Rows<CWCCPayment>().OrderBy(p => p.PaymentNbr).Select(p => p.JobID + "|" + p.Status));
                Assert.Contains("At least one Concur Pmt failed to create a Quick Check", Logs());
            }
        }

        [Fact]
        public void ALineWhoseBillIsNotOpenOrNotFoundFailsItsCheck()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur, release: false);
                // R1 exists but is not Open, and KR9 has no bill, so the two lines get different
                // messages.
                concur.Job("PMT1", "P1", Extracts.File(fields, "HDR|20260320|2", Row("KR1", "V1", "1001", "100.00"), Row("KR9", "V2", "1002", "40.00")));
                CWCCProcessPayments.ProcPmts(null);

                Assert.Empty(Rows<APPayment>());
                Assert.Equal("E", Rows<CWCCPayment>().Single().Status);
                Assert.Equal(new[] { "E", "E" }, Lines().Select(l => l.Status));
                var logs = Logs();
                Assert.Contains($"Could not find APBill {Bill("R1")} or Status was not Open - please check for PmtNbr PMT0001 Line 1", logs);
                Assert.Contains("Could not find Refnbr of APBill to be paid for PmtNbr PMT0001 Line 2", logs);
            }
        }

        [Fact]
        public void PaymentScreenShowsTheErrorReprocessesThePaymentAndOpensItsCheck()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur, release: false);
                concur.Job("PMT1", "P1", Extracts.File(fields, "HDR|20260320|1", Row("KR1", "V1", "1001", "100.00")));
                CWCCProcessPayments.ProcPmts(null);

                var g = PXGraph.CreateInstance<CWCCPaymentMaint>();
                Assert.Equal($"Could not find APBill {Bill("R1")} or Status was not Open - please check for PmtNbr PMT0001 Line 1", g.Lines.Cache.GetValueExt(Lines().Single(), "ErrorMsg"));
                g.Payment.Cache.RaiseRowSelected(g.Payment.Current);
                Assert.True(g.reprocess.GetEnabled() && g.setReprocess.GetEnabled());
                Assert.False(g.Payment.Cache.GetStateExt(g.Payment.Current, "Status").Enabled);

                g.setReprocess.Press();
                // setReprocess moves both the payment and its line to F.
                Assert.Equal("F|F", Rows<CWCCPayment>().Single().Status + "|" + Lines().Single().Status);

                var invoices = PXGraph.CreateInstance<APInvoiceEntry>();
                var bill = Rows<APInvoice>().Single(i => i.RefNbr == Bill("R1"));
                bill.Status = APDocStatus.Open;
                invoices.Document.Update(bill);
                invoices.Actions.PressSave();
                g.reprocess.Press();
                var line = Lines().Single();
                Assert.Equal("P|P", Rows<CWCCPayment>().Single().Status + "|" + line.Status);

                g.Lines.Current = line;
                var redirect = Assert.Throws<PXRedirectRequiredException>(() => g.EditDoc.Press());
                Assert.Equal("1001", ((APPaymentEntry)redirect.Graph).Document.Current.ExtRefNbr);
                // Cancel drops the cached row so the stored P status is the one checked.
                g.Cancel.Press();
                g.Payment.Cache.RaiseRowSelected(g.Payment.Current);
                Assert.False(g.reprocess.GetEnabled() || g.setReprocess.GetEnabled());
            }
        }

        [Fact]
        public void AFileWithNoPaymentLinesIsStagedAsProcessed()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur);
                // The header claims 5, but PaymentCount comes from the lines read, so it is 0 and
                // the payment still counts as processed.
                concur.Job("PMT1", "P1", System.Text.Encoding.UTF8.GetBytes("HDR|20260320|5\n"));
                CWCCProcessPayments.ProcPmts(null);
                var pmt = Rows<CWCCPayment>().Single();
                Assert.Equal("0|P", $"{pmt.PaymentCount}|{pmt.Status}");
                Assert.Empty(Lines());
            }
        }

        [Fact]
        public void AQuickCheckWithoutAPaymentMethodFails()
        {
            using (var concur = new Concur())
            {
                // With no payment method, each quick-check line fails with a config message.
                var fields = Prepare(concur, CWCCInvoiceTarget.QCheck, method: null);
                concur.Job("PMT1", "P1", Extracts.File(fields, "HDR|20260320|1", Row("KR1", "V1", "1001", "100.00")));
                CWCCProcessPayments.ProcPmts(null);
                Assert.Empty(Rows<APQuickCheck>());
                Assert.Equal("E", Lines().Single().Status);
                Assert.Contains("PmtNbr PMT0001 Line 1 Payment Method Empty - check config", Logs());
            }
        }

        [Fact]
        public void ChecksOfAPaymentAreItsDistinctCheckNumbers()
        {
            var graph = PXGraph.CreateInstance<CWCCPaymentMaint>();
            var pmt = graph.Payment.Insert(new CWCCPayment { PaymentNbr = "PMT1", ExtractID = "PMT", JobID = "J1" });
            // The repeated "100" collapses, and first-seen order is kept.
            foreach (var check in new[] { "100", "200", "100" })
                graph.Lines.Insert(new CWCCPaymentLines { CheckNumber = check });
            graph.Actions.PressSave();
            Assert.Equal(new List<string> { "100", "200" }, CWCCProcessPayments.GetChecksFromPayment(pmt, PXGraph.CreateInstance<CWCCProcessPayments>()));
        }
    }
}
