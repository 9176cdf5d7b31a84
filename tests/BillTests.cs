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
    public class BillTests : HostTest
    {
        /// <summary>
        /// Defaults are a debit to account 6000 and sub 000, which Prepare stores. RequestKey is K
        /// plus the request and shows up in the bill description.
        /// </summary>
        internal static Dictionary<string, string> Row(string request, string vendor, string amount, string drcr = "DR", string account = "6000", string sub = "000") =>
            new Dictionary<string, string>
            {
                ["RequestID"] = request, ["RequestKey"] = "K" + request, ["VendorCode"] = vendor, ["VendorInvoiceNbr"] = "INV-" + request, ["InvoiceDate"] = "2026-03-15",
                ["JournalGrossAmount"] = amount, ["JournalAccountCode"] = account, ["DRCR"] = drcr, ["SubAccount"] = sub, ["Project"] = "", ["ProjectTask"] = "",
                ["LineItemDescription"] = request + " " + amount,
            };

        internal static string[] Prepare(Concur concur, System.Action<CWCCExtractMap> map = null, string period = "DATE", System.Action<CWCCSetup> setup = null)
        {
            // The last number BILL0000 makes the first staged bill BILL0001.
            Store(new Numbering { NumberingID = "BILL", LastNbr = "BILL0000" });
            Store(new Account { AccountCD = "6000", Active = true });
            Store(new Sub { SubCD = "000", Active = true });
            Store(new Vendor { AcctCD = "V1", VStatus = VendorStatus.Active }, new Vendor { AcctCD = "V2", VStatus = VendorStatus.Active });
            Store(new APSetup { RequireControlTotal = true });
            concur.StoreSetup(s =>
            {
                s.InvoiceNumberingID = "BILL";
                s.InvoiceTarget = CWCCInvoiceTarget.BillCheck;
                s.GetPeriodFrom = period;
                s.PaymentMethodID = "CHECK";
                s.CreateBillsOnHold = false;
                setup?.Invoke(s);
            });
            return Extracts.Map("APBILL", "INV1", map);
        }

        static CWCCBillLines[] Lines() => Rows<CWCCBillLines>().OrderBy(l => l.LineNbr).ToArray();
        internal static string Vendor(int? id) => Rows<Vendor>().Single(v => v.BAccountID == id).AcctCD;

        [Fact]
        public void ProcessBillsStagesInvoiceJobsAndWritesAnAPBillPerRequestAndVendor()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur);
                Extracts.CrossRef("VENDOR", h => h.UseXRefMap = true, ("CV1", "V1"));
                // Stripping four characters turns ACC-6000 into 6000, and appending 0 turns sub 00
                // into 000; both must then match the stored account and sub.
                Extracts.CrossRef("ACCOUNT", h => h.StripLeftChars = 4);
                Extracts.CrossRef("SUBACCOUNT", h => h.AppendWith = "0");
                // Grouping is by request and vendor after the cross-references apply. CV1 becomes
                // V1, so R1/V1 nets 100.00 debit less 25.00 credit to 75.00. R1/V2 (5.00) and
                // R2/V2 (40.00) make separate bills, three in all.
                var file = Extracts.File(fields, "header", Row("R1", "CV1", "100.00", account: "ACC-6000", sub: "00"), Row("R1", "CV1", "25.00", "CR", "ACC-6000", "00"), Row("R2", "V2", "40.00", account: "ACC-6000", sub: "00"), Row("R1", "V2", "5.00", account: "ACC-6000", sub: "00"));
                concur.Job("INV1", "J1", file);
                CWCCProcessBills.ProcBills(null);

                var bill = Rows<CWCCBill>().Single();
                Assert.Equal(new[] { "BILL0001", "J1", "P" }, new[] { bill.BillNbr, bill.JobID, bill.Status });
                var maint = PXGraph.CreateInstance<CWCCBillMaint>();
                Assert.Equal(file, new PX.SM.UploadFileMaintenance().GetFile(PXNoteAttribute.GetFileNotes(maint.Bill.Cache, bill).Single()).BinData);
                var lines = Lines();
                Assert.Equal(new[] { "V1|6000|000|202603|P", "V1|6000|000|202603|P", "V2|6000|000|202603|P", "V2|6000|000|202603|P" }, lines.Select(l => $"{l.VendorCode}|{l.JournalAccountCode}|{l.SubAccount}|{l.Period}|{l.Status}"));

                var invoices = Rows<APInvoice>().OrderBy(i => i.RefNbr).ToArray();
                Assert.Equal(new[] { "INV-R1|V1|75.00|202603|B|False|Concur Invoice # KR1", "INV-R1|V2|5.00|202603|B|False|Concur Invoice # KR1", "INV-R2|V2|40.00|202603|B|False|Concur Invoice # KR2" },
                    invoices.Select(i => $"{i.InvoiceNbr}|{Vendor(i.VendorID)}|{i.CuryOrigDocAmt:0.00}|{i.FinPeriodID}|{i.Status}|{i.Hold}|{i.DocDesc}"));
                // Bills are numbered in request-then-vendor order, not file order, so the fourth
                // line (R1, V2) points at the second bill and the third line (R2) at the last.
                Assert.Equal(new[] { invoices[0].RefNbr, invoices[0].RefNbr, invoices[2].RefNbr, invoices[1].RefNbr }, lines.Select(l => l.RefNbr));
                var account = Rows<Account>().Single().AccountID;
                // A CR line is written as a negative line amount, so the 25.00 credit shows as
                // -25.00 on the V1 bill.
                Assert.Equal(new[] { "100.00", "-25.00", "5.00", "40.00" }, Rows<APTran>().OrderBy(t => t.RefNbr).ThenBy(t => t.LineNbr).Select(t => t.AccountID == account ? $"{t.CuryLineAmt:0.00}" : "?"));
                var logs = Logs();
                Assert.Contains("1 Concur Invoice Files downloaded", logs);
                Assert.Contains("3 AP Bills created.", logs);

                // A job already staged is not downloaded again, so a second run adds no staged
                // bill.
                CWCCProcessBills.ProcBills(null);
                Assert.Single(Rows<CWCCBill>());
                Assert.Contains("0 Concur Invoice Files downloaded", Logs());
            }
        }

        [Fact]
        public void ZippedInvoicesStageEachFilteredEntryAndOnlyCrossReferencedBranches()
        {
            using (var concur = new Concur())
            {
                // FileFilter keeps only invoice_1.txt out of the zip. The branch is the extra
                // column each line gets appended, read as field 45.
                var fields = Prepare(concur, m => { m.Zip = true; m.FileFilter = "invoice"; m.EnableMultiBranch = true; m.BranchField = 45; m.ExpectedFieldCount = 45; }, "SCREEN");
                var branch = Store(new Branch { BranchCD = "MAIN" })[0];
                // With OnlyProcessTheseBranches set, the R2 line on B9 has no cross-reference and
                // is dropped rather than staged as an error.
                Extracts.CrossRef("BRANCH", h => { h.UseXRefMap = true; h.OnlyProcessTheseBranches = true; }, ("B1", "MAIN"));
                var content = "header\n" + Extracts.Line(fields, Row("R1", "V1", "10.00")) + "|B1\n" + Extracts.Line(fields, Row("R2", "V2", "20.00")) + "|B9\n";
                concur.Job("INV1", "J1.zip", Extracts.Zip(("invoice_1.txt", content), ("notes.txt", content)));
                CWCCProcessBills.ProcBills(null);

                Assert.Equal("J1.zip", Rows<CWCCBill>().Single().JobID);
                var line = Lines().Single();
                Assert.Equal("R1|MAIN|202603|P", $"{line.RequestID}|{line.Branch}|{line.Period}|{line.Status}");
                Assert.Equal(branch.BranchID, Rows<APInvoice>().Single().BranchID);
            }
        }

        [Fact]
        public void AFailedGroupIsAnErrorWhileTheOthersAreMadeAndTheScreenReprocessesTheRest()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur);
                // VX is no stored vendor and "bad" is no amount, so only the R1 group can become
                // an AP bill.
                concur.Job("INV1", "J1", Extracts.File(fields, "header", Row("R1", "V1", "10.00"), Row("R2", "VX", "20.00"), Row("R3", "V1", "bad")));
                CWCCProcessBills.ProcBills(null);

                Assert.Equal("E", Rows<CWCCBill>().Single().Status);
                Assert.Equal(new[] { "P", "E", "E" }, Lines().Select(l => l.Status));
                var first = Lines()[0].RefNbr;
                Assert.Equal(first, Rows<APInvoice>().Single().RefNbr);

                CWCCLogEntry.AddLog("CreateBill", "Bill BILL0001 Line 20 VendorCD 'VY' not valid", "E", "APBILL");
                CWCCLogEntry.AddLog("CreateBill", "Bill BILL00010 Line 3 VendorCD 'VY' not valid", "E", "APBILL");
                var g = PXGraph.CreateInstance<CWCCBillMaint>();
                Assert.Equal("Bill BILL0001 Line 2 VendorCD 'VX' not valid", g.Lines.Cache.GetValueExt(Lines()[1], "ErrorMsg"));
                Assert.Equal("Bill BILL0001 Line 3 Line Total Amount not valid", g.Lines.Cache.GetValueExt(Lines()[2], "ErrorMsg"));
                g.Bill.Cache.RaiseRowSelected(g.Bill.Current);
                Assert.True(g.reprocess.GetEnabled());
                Assert.False(g.Bill.Cache.GetStateExt(g.Bill.Current, "Status").Enabled);

                Store(new Vendor { AcctCD = "VX", VStatus = VendorStatus.Active });
                g.reprocess.Press();
                var lines = Lines();
                Assert.Equal(new[] { "P", "P", "E" }, lines.Select(l => l.Status));
                Assert.Equal(first, lines[0].RefNbr);
                Assert.Equal(2, Rows<APInvoice>().Length);
                Assert.Equal("VX", Vendor(Rows<APInvoice>().Single(i => i.RefNbr == lines[1].RefNbr).VendorID));

                // Marking as updated sets the bill and its remaining error line to F.
                g.setStatusUpdated.Press();
                Assert.Equal("F", Rows<CWCCBill>().Single().Status);
                Assert.Equal("F", Lines()[2].Status);

                g.Lines.Current = Lines()[0];
                var redirect = Assert.Throws<PXRedirectRequiredException>(() => g.EditDoc.Press());
                Assert.Equal(first, ((APInvoiceEntry)redirect.Graph).Document.Current.RefNbr);

                // With writing to AP turned off, reprocess is disabled even though the bill still
                // has lines in error.
                g.SetupRecord.Current.EnableBillWriteToAP = false;
                g.Bill.Cache.RaiseRowSelected(g.Bill.Current);
                Assert.False(g.reprocess.GetEnabled());
            }
        }
    }
}
