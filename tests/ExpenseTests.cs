using System.Collections.Generic;
using System.Linq;
using System.Text;
using PX.Data;
using PX.Objects.AP;
using PX.Objects.CS;
using PX.Objects.CT;
using PX.Objects.GL;
using PX.Objects.PM;
using Xunit;

namespace bridaZo.Tests
{
    public class ExpenseTests : HostTest
    {
        /// <summary>
        /// TranDescription is employee plus amount, e.g. "E1 100.00", so GL lines can be told apart
        /// by description.
        /// </summary>
        static Dictionary<string, string> Row(string employee, string report, string amount, string account, string drcr = "DR", string vendor = "VA") =>
            new Dictionary<string, string>
            {
                ["EmployeeID"] = employee, ["ReportID"] = report, ["JournalAmount"] = amount, ["JournalAccountCode"] = account, ["JournalDRCR"] = drcr,
                ["SubAccount"] = "000", ["VendorName"] = vendor, ["TranDescription"] = employee + " " + amount, ["Project"] = "", ["ProjectTask"] = "",
            };

        /// <summary>
        /// Returns the EXPENSE map's field names, with the map bound to extract EXP1.
        /// </summary>
        static string[] Prepare(Concur concur, string target)
        {
            // LastNbr EXP0000 makes the first staged expense EXP0001.
            Store(new Numbering { NumberingID = "EXPENSE", LastNbr = "EXP0000" });
            var accounts = Store(new Account { AccountCD = "6000", Active = true }, new Account { AccountCD = "2000", Active = true });
            var sub = Store(new Sub { SubCD = "000", Active = true })[0];
            Store(new Vendor { AcctCD = "VA", VStatus = VendorStatus.Active }, new Vendor { AcctCD = "VB", VStatus = VendorStatus.Active });
            Store(new APSetup { RequireControlTotal = true });
            // Project P1 with task T1 lets a line carrying Project/ProjectTask resolve to a
            // PMTask.
            Store(new PMTask { ProjectID = Store(new Contract { ContractCD = "P1" })[0].ContractID, TaskCD = "T1" });
            concur.StoreSetup(s =>
            {
                s.ExpenseNumberingID = "EXPENSE";
                s.ExpenseTarget = target;
                // accounts[1] is 2000, the account that receives each employee's total line.
                s.ExpenseAccountID = accounts[1].AccountID;
                s.ExpenseSubID = sub.SubID;
                s.CreateExpensesOnHold = false;
            });
            return Extracts.Map("EXPENSE", "EXP1");
        }

        /// <summary>
        /// Ordered by LineNbr, so index 2 is the third extract row (E2).
        /// </summary>
        static CWCCExpenseLines[] Lines() => Rows<CWCCExpenseLines>().OrderBy(l => l.LineNbr).ToArray();
        static int AccountID(string cd) => Rows<Account>().Single(a => a.AccountCD == cd).AccountID.Value;

        [Fact]
        public void ProcessExpensesStagesJobsAndPostsAGLBatchPerExpense()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur, "GL");
                var e2 = Row("E2", "R2", "50.00", "6000");
                e2["Project"] = "P1";
                e2["ProjectTask"] = "T1";
                // E1 has DR 100.00 and CR 30.00 in R1, which nets to 70.00; E2 has a single 50.00
                // on project P1, task T1.
                var file = Extracts.File(fields, "header", Row("E1", "R1", "100.00", "6000"), Row("E1", "R1", "30.00", "6000", "CR"), e2);
                concur.Job("EXP1", "J1", file);
                CWCCProcessExpense.ProcExpenses(null);

                var expense = Rows<CWCCExpense>().Single();
                // The whole job becomes one expense with two reports in it.
                Assert.Equal(new[] { "EXP0001", "J1", "P", "GL" }, new[] { expense.ExpenseNbr, expense.JobID, expense.Status, expense.Target });
                Assert.All(Lines(), l => Assert.Equal("P", l.Status));
                Assert.Equal("P1|T1", Lines()[2].Project + "|" + Lines()[2].ProjectTask);
                var maint = PXGraph.CreateInstance<CWCCExpenseMaint>();
                var attached = new PX.SM.UploadFileMaintenance().GetFile(PXNoteAttribute.GetFileNotes(maint.Expense.Cache, expense).Single());
                // The downloaded file is attached to the expense byte for byte.
                Assert.Equal(file, attached.BinData);

                var batch = Rows<Batch>().Single();
                Assert.Equal(new[] { expense.BatchNbr, "B", "Concur Expense # EXP0001" }, new[] { batch.BatchNbr, batch.Status, batch.Description });
                var trans = Rows<GLTran>().OrderBy(t => t.LineNbr).Select(t => $"{t.TranDesc}|{t.CuryDebitAmt:0.00}|{t.CuryCreditAmt:0.00}|{t.AccountID}|{t.RefNbr}").ToArray();
                int expenseAcct = AccountID("6000"), totalAcct = AccountID("2000");
                Assert.Equal(Rows<PMTask>().Single().TaskID, Rows<GLTran>().Single(t => t.TranDesc == "E2 50.00").TaskID);
                // Every line goes to 6000 on its own side, and then one total line per employee
                // credits 2000 with the net: 100 − 30 = 70 for E1, 50 for E2. RefNbr is the
                // employee.
                Assert.Equal(new[]
                {
                    $"E1 100.00|100.00||{expenseAcct}|E1", $"E1 30.00||30.00|{expenseAcct}|E1", $"E1 Exp Total Line||70.00|{totalAcct}|E1",
                    $"E2 50.00|50.00||{expenseAcct}|E2", $"E2 Exp Total Line||50.00|{totalAcct}|E2",
                }, trans);
                var logs = Logs();
                Assert.Contains("2 Reports in 1 Expenses Batches created", logs);
                Assert.Contains("1 Journal Batches created.", logs);

                // A job that is already staged is skipped on the next run, so no second expense
                // appears.
                CWCCProcessExpense.ProcExpenses(null);
                Assert.Single(Rows<CWCCExpense>());
                Assert.Contains("Job Skipped - J1", Logs());
            }
        }

        [Fact]
        public void ALineWithTheWrongFieldCountIsLoggedAndLeftOut()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur, "Off");
                var lines = Encoding.UTF8.GetString(Extracts.File(fields, "header", Row("E1", "R1", "10.00", "6000"), Row("E1", "R1", "20.00", "6000"))).Split('\n');
                lines[2] += "|extra";
                concur.Job("EXP1", "J1", Encoding.UTF8.GetBytes(string.Join("\n", lines)));
                CWCCProcessExpense.ProcExpenses(null);
                Assert.Equal("10.00", Lines().Single().JournalAmount);
                Assert.Contains(Rows<CWCCInfoLog>(), l => l.LogType == "E" && l.LogMessage.StartsWith("JobID J1 Line 3Issue with Concur data - Expected 28 fields"));
            }
        }

        [Fact]
        public void ABadAmountOrAccountFailsTheExpenseAndSetsItsLinesBack()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur, "GL");
                concur.Job("EXP1", "J1", Extracts.File(fields, "header", Row("E1", "R1", "10.00", "6000"), Row("E1", "R1", "ten", "6000")));
                // Each job becomes its own expense: J1 is EXP0001 with a bad amount, J2 is EXP0002
                // with the unknown account 9999.
                concur.Job("EXP1", "J2", Extracts.File(fields, "header", Row("E1", "R1", "10.00", "6000"), Row("E1", "R1", "20.00", "9999")));
                CWCCProcessExpense.ProcExpenses(null);
                Assert.All(Rows<CWCCExpense>(), e => Assert.Equal("E", e.Status));
                // One bad line fails the whole expense: its valid line goes back to NP and no
                // batch is posted.
                Assert.Equal(new[] { "NP", "E", "NP", "E" }, Lines().OrderBy(l => l.ExpenseNbr).ThenBy(l => l.LineNbr).Select(l => l.Status).ToArray());
                Assert.Empty(Rows<Batch>());
                var logs = Logs();
                Assert.Contains("Expense EXP0001 Line 2 DR Amount not valid", logs);
                Assert.Contains("Expense EXP0002 Line 2 AcctCD not valid", logs);
            }
        }

        [Fact]
        public void APBillTargetMakesABillPerReportAndVendorAndAFailedOneIsReprocessed()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur, "APBill");
                // Bills group by report and vendor: R1/VA 10 + 15 = 25, R2/VA 5, R2/VB 40. VC and
                // VD are not vendors yet, so their lines fail.
                concur.Job("EXP1", "J1", Extracts.File(fields, "header", Row("E1", "R2", "40.00", "6000", vendor: "VB"), Row("E1", "R1", "10.00", "6000"),
                    Row("E2", "R1", "15.00", "6000"), Row("E2", "R2", "5.00", "6000", vendor: "VA"), Row("E2", "R2", "7.00", "6000", vendor: "VC"), Row("E2", "R2", "3.00", "6000", vendor: "VD")));
                CWCCProcessExpense.ProcExpenses(null);

                string Bill(APInvoice b) => $"{b.InvoiceNbr}|{BillTests.Vendor(b.VendorID)}|{b.CuryOrigDocAmt:0.00}|{b.Status}|{b.Hold}";
                Assert.Equal("E", Rows<CWCCExpense>().Single().Status);
                Assert.Equal(new[] { "R1|VA|25.00|H|True", "R2|VA|5.00|H|True", "R2|VB|40.00|H|True" }, Rows<APInvoice>().Select(Bill).OrderBy(b => b));
                // Group numbers follow report, then vendor, not line order: the first line (R2/VB)
                // is group 3.
                Assert.Equal(new[] { "3|P", "1|P", "1|P", "2|P", "4|E", "5|E" }, Lines().Select(l => l.GroupNbr + "|" + l.Status));
                Assert.Contains("3 AP Bills created.", Logs());

                Store(new Vendor { AcctCD = "VC", VStatus = VendorStatus.Active });
                // reprocess runs at once, making the VC bill; VD still fails, so the expense stays
                // E.
                PXGraph.CreateInstance<CWCCExpenseMaint>().reprocess.Press();
                Assert.Equal("E", Rows<CWCCExpense>().Single().Status);
                Assert.Equal(4, Rows<APInvoice>().Length);

                Store(new Vendor { AcctCD = "VD", VStatus = VendorStatus.Active });
                // setReprocess only marks the expense; the next ProcExpenses run picks it up and
                // makes the VD bill.
                PXGraph.CreateInstance<CWCCExpenseMaint>().setReprocess.Press();
                CWCCProcessExpense.ProcExpenses(null);
                Assert.Equal("P", Rows<CWCCExpense>().Single().Status);
                var bills = Rows<APInvoice>();
                Assert.Equal(5, bills.Length);
                Assert.All(Lines(), l => Assert.Equal("P", l.Status));
                // The two R1/VA lines share one bill of 25.00.
                Assert.Equal(new[] { "R2|VB|40.00|H|True", "R1|VA|25.00|H|True", "R1|VA|25.00|H|True", "R2|VA|5.00|H|True", "R2|VC|7.00|H|True", "R2|VD|3.00|H|True" },
                    Lines().Select(l => Bill(bills.Single(b => b.RefNbr == l.RefNbr))));
            }
        }

        [Fact]
        public void ExpenseScreenSetsAFailedExpenseToReprocessReprocessesItAndOpensItsBatch()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur, "GL");
                concur.Job("EXP1", "J1", Extracts.File(fields, "header", Row("E1", "R1", "10.00", "6000"), Row("E1", "R1", "20.00", "7000")));
                CWCCProcessExpense.ProcExpenses(null);
                var g = PXGraph.CreateInstance<CWCCExpenseMaint>();
                g.Expense.Cache.RaiseRowSelected(g.Expense.Current);
                Assert.True(g.reprocess.GetEnabled() && g.setReprocess.GetEnabled());
                Assert.False(g.Expense.Cache.GetStateExt(g.Expense.Current, "Status").Enabled);
                Assert.True(g.Expense.Cache.GetStateExt(g.Expense.Current, "BatchNbr").Visible);

                // Only the failed line moves to F; the valid line stays NP.
                g.setReprocess.Press();
                Assert.Equal("F", Rows<CWCCExpense>().Single().Status);
                Assert.Equal(new[] { "NP", "F" }, Lines().Select(l => l.Status).ToArray());

                // Once account 7000 exists, reprocess can post the batch.
                Store(new Account { AccountCD = "7000", Active = true });
                g.reprocess.Press();
                var expense = g.Expense.Current;
                Assert.Equal("P", expense.Status);
                Assert.All(Lines(), l => Assert.Equal("P", l.Status));
                g.Expense.Cache.RaiseRowSelected(expense);
                Assert.False(g.reprocess.GetEnabled() || g.setReprocess.GetEnabled());

                // EditDoc opens the journal at the expense's batch by throwing a redirect.
                var redirect = Assert.Throws<PXRedirectRequiredException>(() => g.EditDoc.Press());
                Assert.Equal(expense.BatchNbr, ((JournalEntry)redirect.Graph).BatchModule.Current.BatchNbr);
            }
        }

        [Fact]
        public void AnErroredLineShowsItsFirstMessageFromTheLog()
        {
            using (var concur = new Concur())
            {
                var fields = Prepare(concur, "APBill");
                concur.Job("EXP1", "J1", Extracts.File(fields, "header", Row("E1", "R1", "10.00", "6000", vendor: "VZ")));
                CWCCProcessExpense.ProcExpenses(null);
                var setup = PXGraph.CreateInstance<CWCCSetupMaint>();
                // The target changes to GL only after J1 has failed as an AP bill, so J2 and J3
                // are posted to GL.
                setup.CWSetup.Current.ExpenseTarget = "GL";
                setup.CWSetup.Update(setup.CWSetup.Current);
                setup.Actions.PressSave();
                concur.Job("EXP1", "J2", Extracts.File(fields, "header", Row("E1", "R1", "10.00", "64300")));
                // An empty amount fails the same way as a non-numeric one.
                concur.Job("EXP1", "J3", Extracts.File(fields, "header", Row("E1", "R1", "", "6000")));
                CWCCProcessExpense.ProcExpenses(null);

                var g = PXGraph.CreateInstance<CWCCExpenseMaint>();
                var shown = Rows<CWCCExpense>().OrderBy(e => e.ExpenseNbr).Select(e =>
                {
                    g.Expense.Current = e;
                    var line = g.Lines.Select().RowCast<CWCCExpenseLines>().Single();
                    // ErrorMsg is read through GetValueExt; for an errored line it shows the first
                    // log message for that line.
                    return line.Status + "|" + g.Lines.Cache.GetValueExt(line, "ErrorMsg");
                });
                Assert.Equal(new[] { "E|Expense EXP0001 Line 1 VendorCD 'VZ' not valid", "E|Expense EXP0002 Line 1 AcctCD not valid", "E|Expense EXP0003 Line 1 DR Amount not valid" }, shown);
                // Sub 000 is valid and Project is empty, so neither logs a message.
                Assert.DoesNotContain(Logs(), l => l.Contains("SubCD") || l.Contains("ProjectCD"));
            }
        }
    }
}
