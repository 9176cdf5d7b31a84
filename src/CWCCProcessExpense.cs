/*
 * Runs as a processing screen that downloads Concur expenses and turns the stored ones into GL
 * journal batches or AP bills. The screen shows one fixed placeholder row, and only its Process
 * All action is available; that action calls the static ProcExpenses, which builds its own graph
 * instance for setup, business date and the injected Concur service. The download and the write
 * step are each switched on by a setup flag. The write step re-reads stored expenses with status
 * Updated or NotProcessed and sends them to CreateBatches or CreateBills according to
 * ExpenseTarget. The helpers record progress as status codes on expenses and lines ("P", "E",
 * "NP") and as CWCCLogEntry messages, and each status helper saves through its own fresh
 * CWCCExpenseMaint graph.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using PX.Common;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using PX.Objects.GL;
using PX.Objects.AP;
using PX.Objects.CA;
using PX.Objects.EP;

namespace bridaZo
{
    /// <summary>
    /// The processing graph for the screen and also the home of the static helpers. CreateBatch
    /// creates new instances of this graph to read setup, so the constructor's setup read and
    /// license check run on every such call.
    /// </summary>
    public class CWCCProcessExpense : PXGraph<CWCCProcessExpense>
    {
        public PXCancel<CWCCProcessDummy> Cancel;

        /// <summary>
        /// PXSetup reads the single preferences record that holds every flag and default account
        /// used below.
        /// </summary>
        public PXSetup<CWCCSetup> Setup;

        /// <summary>
        /// Injection fills this when the graph is created, so ProcExpenses reaches the service
        /// through the instance it creates itself.
        /// </summary>
        [InjectDependency]
        private protected IConcurService ConcurService { get; set; }

        /// <summary>
        /// The rows of this view are not stored in the database; the recordsToProcess delegate
        /// supplies them.
        /// </summary>
        [PXVirtualDAC]
        public PXProcessing<CWCCProcessDummy> RecordsToProcess;

        /// <summary>
        /// An unbound row type that exists only so the processing view has something to show and
        /// select.
        /// </summary>
        [PXHidden]
        public class CWCCProcessDummy : IBqlTable
        {
            #region Selected
            [PXBool]
            [PXUIField(DisplayName = "Selected")]
            public virtual Boolean? Selected { get; set; }

            public abstract class selected : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlBool, bool>.Field<selected>
            {
            }
            #endregion

            /// <summary>
            /// Msg is the key, so the single placeholder row is identified by its text.
            /// </summary>
            [PXString(50, IsKey = true)]
            [PXUIField(DisplayName = "Message")]
            public virtual String Msg { get; set; }
            public abstract class msg : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlString, string>.Field<msg>
            {
            }

        }
        public CWCCProcessExpense()
        {
            // Reading Setup.Current as the graph is built makes PXSetup require the preferences
            // record before anything else runs.
            CWCCSetup setup = Setup.Current;

            // The placeholder row cannot be added to or removed, so the list always holds exactly
            // what the delegate returns.
            RecordsToProcess.Cache.AllowInsert = false;
            RecordsToProcess.Cache.AllowDelete = false;

            RecordsToProcess.SetSelected<CWCCProcessDummy.selected>();

            // Each run goes to the static ProcExpenses, which does the whole job once per run.
            RecordsToProcess.SetProcessDelegate(delegate (List<CWCCProcessDummy> list)
            {
                ProcExpenses(list);
            });
            // The Process button for selected rows is disabled and hidden, which leaves Process
            // All with the caption below as the only trigger.
            RecordsToProcess.SetProcessEnabled(false);
            RecordsToProcess.SetProcessVisible(false);
            RecordsToProcess.SetProcessAllCaption("Process Concur Expenses");

            // Because this check runs in the constructor, a failed license makes every
            // PXGraph.CreateInstance of this graph throw, including the ones inside ProcExpenses
            // and CreateBatch.
            if (!CWCCLicenseInfo.IsTheLicenseValid(this))
            {
                throw new PXException("No valid ConCurrent license key was found, please correct.");
            }
        }

        /// <summary>
        /// The view delegate is matched to RecordsToProcess by name and builds a new one-row list
        /// on every call.
        /// </summary>
        protected virtual System.Collections.IEnumerable recordsToProcess()
        {
            List<CWCCProcessDummy> results = new List<CWCCProcessDummy>();
            CWCCProcessDummy result1 = new CWCCProcessDummy();

            // The row starts selected, so Process All always has one row to hand to the delegate.
            result1.Selected = true;
            result1.Msg = "Retrieve Expenses";
            results.Add(result1);
            return results;
        }

        /// <summary>
        /// Steps run in a fixed order: purge old logs, optionally download, log counts, reload the
        /// stored expenses to write, then optionally write them to GL or AP.
        /// </summary>
        public static void ProcExpenses(List<CWCCProcessDummy> processRecord)
        {
            // A fresh graph gives access to Setup, Accessinfo and ConcurService inside this static
            // method.
            CWCCProcessExpense graph = PXGraph.CreateInstance<CWCCProcessExpense>();

            // Old log entries are purged against the business date before this run writes its own
            // entries.
            CWCCLogEntry.PurgeLogs(graph.Accessinfo.BusinessDate, graph.Setup.Current);

            CWCCLogEntry.AddLog("ProcExpenses", "Process Started", "I", "EXPENSE");

            List<CWCCExpense> expenses = new List<CWCCExpense>();

            // Only a stored value of true enables the download; false or null skips it and leaves
            // the list empty.
            if (graph.Setup.Current.EnableExpenseDownload == true)
            {
                expenses = graph.ConcurService.GetExpenses();
            }
            else
            {
                CWCCLogEntry.AddLog("ProcExpenses", "Concur Expense Files not downloaded due to preferences", "I", "EXPENSE");
            }
            
            // With no download the list is empty, so the count is 0 and the log reads "0 Reports
            // in 0 Expenses Batches created".
            int uniquereportscount = GetUniqueReports(graph, expenses);
            CWCCLogEntry.AddLog("ProcExpenses", uniquereportscount.ToString() + " Reports in " + expenses.Count.ToString() + " Expenses Batches created", "I", "EXPENSE");

            // The downloaded objects are dropped here; the write step works only on stored
            // expenses whose status is Updated or NotProcessed.
            expenses.Clear();
            GetExpensesToReprocess(graph).ForEach(exptoreprocess => expenses.Add(exptoreprocess));


                // Writing needs EnableExpenseWriteToAcu to be true; otherwise only a log line is
                // written.
                if (graph.Setup.Current.EnableExpenseWriteToAcu == true)
                {
                // ExpenseTarget must match "GL" or "APBill" exactly; any other value, null
                // included, creates nothing and logs the settings message.
                switch (graph.Setup.Current.ExpenseTarget)
                {
                    case "GL":
                        List<Batch> batches = new List<Batch>();
                        // CreateBatches makes one journal batch per expense and returns only those
                        // that were created.
                        batches = CreateBatches(expenses);

                        CWCCLogEntry.AddLog("ProcExpenses", batches.Count.ToString() + " Journal Batches created.", "I", "EXPENSE");
                        break;
                    case "APBill":
                        List<APInvoice> invoices = new List<APInvoice>();
                        // Not-processed expenses are grouped by report here; an expense set to
                        // Updated is reprocessed, keeping its groups and their bills.
                        invoices = CreateBills(expenses, false);
                        CWCCLogEntry.AddLog("ProcExpenses", invoices.Count.ToString() + " AP Bills created.", "I", "EXPENSE");
                        break;
                    default:
                        CWCCLogEntry.AddLog("ProcExpenses", " No Expense docs created - check ExpenseTarget settings.", "I", "EXPENSE");
                        break;
                }
            }
            else
            {
                CWCCLogEntry.AddLog("ProcExpenses", "Concur Expenses not written to Acu due to preferences", "I", "EXPENSE");
            }
        }
        /// <summary>
        /// Each expense is tried on its own, so one failure does not stop the rest. A created batch
        /// sets the expense to "P" with its batch number; a failure sets "E" with an empty batch
        /// number. An empty input returns an empty list and writes no log.
        /// </summary>
        public static List<Batch> CreateBatches(List<CWCCExpense> expenses)
        {
            bool clean = true;
            List<Batch> created = new List<Batch>();
            foreach (CWCCExpense expense in expenses)
            {
                Batch _batch = CreateBatch(expense);
                if (_batch != null)
                {
                    created.Add(_batch);
                    UpdateExpenseStatus(expense, "P", _batch.BatchNbr);
                }
                else
                {
                    UpdateExpenseStatus(expense, "E", "");
                    clean = false;
                }
            }

            // The summary error is logged once, however many expenses failed.
            if (!clean)
            {
                CWCCLogEntry.AddLog("CreateBatches", "At least one Batch failed to create, please check info log.", "E", "EXPENSE");
            }

            return created;
        }
        /// <summary>
        /// Builds one GL batch for an expense from its lines, ordered by employee. Each line posts
        /// its amount as a debit or credit, and after each employee a total line credits the net to
        /// the setup expense account and subaccount. For example, one employee with DR 100, DR 50
        /// and CR 30 has a net of 100 + 50 - 30 = 120, so the total line credits 120 and the batch
        /// balances at 150 on each side. The batch is returned only when every line is valid and
        /// the save succeeds; otherwise null is returned.
        /// </summary>
        public static Batch CreateBatch(CWCCExpense expense)
        {
            int DefQty = 1;
            bool isClean = true;
            bool anyGLTransaction = false;
            // The description is set before Insert so the new batch row carries it from the start.
            Batch batch = new Batch();

            try
            {
                JournalEntry je = PXGraph.CreateInstance<JournalEntry>();
                // This second graph is used only to read setup.
                CWCCProcessExpense graph = PXGraph.CreateInstance<CWCCProcessExpense>();
                batch.Description = "Concur Expense # " + expense.ExpenseNbr;

                batch = je.BatchModule.Insert(batch);

                string employeeID = "";
                // totalcredit is the running net of the current employee: debits add and credits
                // subtract. It is reset to 0 when the employee changes.
                decimal? totalcredit = 0;
                decimal creditx;

                bool toadd;
                if ((graph != null) && (graph.Setup != null) && (graph.Setup.Current != null))
                {
                    toadd = graph.Setup.Current.EnableProjectFields == true;
                }
                else
                {
                    toadd = false;
                };

                // Ordering by employee keeps each employee's lines together, which the
                // employee-change test below needs so that each employee gets exactly one total
                // line.
                foreach (CWCCExpenseLines expenseLine in PXSelect<CWCCExpenseLines, Where<CWCCExpenseLines.expenseNbr, Equal<Required<CWCCExpenseLines.expenseNbr>>>,
                                                                                      OrderBy<Asc<CWCCExpenseLines.employeeID, Asc<CWCCExpenseLines.reportID>>>>.Select(je, expense.ExpenseNbr))
                {
                    // A new employee first closes the previous employee's total. The very first
                    // line only starts tracking, because employeeID is still empty.
                    if(employeeID != expenseLine.EmployeeID)
                    {
                        // anyGLTransaction stays false only when the expense has no lines; that
                        // case ends as a failed journal with no batch.
                        anyGLTransaction = true;
                        if(employeeID != "")
                        {
                            //time to finalize totals
                            GLTran trantx = new GLTran();
                            trantx.TranDesc = employeeID + " Exp Total Line";
                            trantx.CuryCreditAmt = totalcredit;
                            // RefNbr keeps at most the first 15 characters of the employee ID; a
                            // 20-character ID is cut to its first 15.
                            trantx.RefNbr = employeeID.Length > 15 ? employeeID.Substring(0, 15) : employeeID;
                            trantx.SubID = graph.Setup.Current.ExpenseSubID;
                            trantx.AccountID = graph.Setup.Current.ExpenseAccountID;
                            trantx.ProjectID = Common.GetProjectIDIfNeeded(je, trantx.AccountID);

                            trantx = je.GLTranModuleBatNbr.Insert(trantx);

                        }
                        employeeID = expenseLine.EmployeeID;
                        totalcredit = 0;
                    }                   

                    
                    creditx = 0;

                    GLTran gLTran = new GLTran();
                    gLTran.TranDesc = expenseLine.TranDescription;

                    // The line is inserted with only its description; amounts and accounts are
                    // filled on the returned row and pushed to the cache with Update further down.
                    gLTran = je.GLTranModuleBatNbr.Insert(gLTran);

                    // Only the exact value "CR" is a credit; every other value, null included, is
                    // treated as a debit.
                    if (expenseLine.JournalDRCR == "CR")
                    {
                        // The amount is stored as text and parsed with the current culture; an
                        // unparsable value fails the line.
                        if (decimal.TryParse(expenseLine.JournalAmount, out creditx))
                        {
                            gLTran.CuryCreditAmt = creditx;
                            totalcredit -= creditx;

                        }
                        else
                        {
                            isClean = false;
                            // not processed - bad decimal
                            CWCCLogEntry.AddLog("CreateBatch", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " CR Amount not valid", "E", "EXPENSE");
                        }
                    }
                    else
                    {
                        if (decimal.TryParse(expenseLine.JournalAmount, out creditx))
                        {
                            gLTran.CuryDebitAmt = creditx;
                            totalcredit += creditx;
                        }
                        else
                        {
                            isClean = false;
                            // not processed - bad decimal
                            CWCCLogEntry.AddLog("CreateBatch", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " DR Amount not valid", "E", "EXPENSE");
                        }
                    }

                    // Every journal line gets a quantity of 1.
                    gLTran.Qty = DefQty;

                    // Each check runs only while isClean is still true, so only the first
                    // failure on a line is logged.
                    if (isClean)
                    {
                        // Common.GetAccountID reports a failed lookup through the ref flag, which
                        // is tested right after the call; GetSubID, GetProjectID and
                        // GetProjectTaskID report the same way.
                        gLTran.AccountID = Common.GetAccountID(je, expenseLine.JournalAccountCode, ref isClean);
                        if (!isClean)
                        {  // not processed - bad account
                            CWCCLogEntry.AddLog("CreateBatch", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " AcctCD not valid", "E", "EXPENSE");
                        }
                    }

                    if (isClean)
                    {
                        gLTran.SubID = Common.GetSubID(je, expenseLine.SubAccount, ref isClean);
                        if (!isClean)
                        {  // not processed - bad subaccount
                            CWCCLogEntry.AddLog("CreateBatch", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " SubCD not valid", "E", "EXPENSE");
                        }
                    }
                    // Project and task come from the line only when EnableProjectFields is on and
                    // the line is still valid.
                    if (toadd && isClean)
                    {
                        // When the line's project lookup gives null, the project the account
                        // itself calls for is used instead.
                        gLTran.ProjectID = Common.GetProjectID(je, expenseLine.Project, ref isClean) ?? Common.GetProjectIDIfNeeded(je, gLTran.AccountID);
                        
                        if (isClean)
                        {
                            gLTran.TaskID = Common.GetProjectTaskID(je, gLTran.ProjectID, expenseLine.ProjectTask, ref isClean);
                            if (!isClean)
                            {  // not processed - bad project task
                                CWCCLogEntry.AddLog("CreateBatch", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " TaskCD '" + expenseLine.ProjectTask + "' not valid for ProjectCD " + expenseLine.Project, "E", "EXPENSE");
                            }
                        }
                        else
                        {  // not processed - bad project
                            CWCCLogEntry.AddLog("CreateBatch", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " ProjectCD '" + expenseLine.Project + "' not valid", "E", "EXPENSE");
                        }
                    }
                    else
                    {
                       // With project fields off, or after a failure, the project is taken from
                       // the account alone.
                       gLTran.ProjectID = Common.GetProjectIDIfNeeded(je, gLTran.AccountID);
                    }

                    // Project and task are kept because the first Update below can replace them,
                    // and the ProjectID-0 path puts them back.
                    int? saveproj = gLTran.ProjectID;
                    int? savetask = gLTran.TaskID;

                    // Lines are referenced by the current employee ID, cut to 15 characters like
                    // the total lines.
                    gLTran.RefNbr = employeeID.Length > 15 ? employeeID.Substring(0, 15) : employeeID;

                    if (isClean)
                    {
                        // The line is marked processed at once, before the batch is saved, so a
                        // later failure has to reset it.
                        UpdateExpenseLineStatus(expense, expenseLine, "P");

                        // When the project is 0 the line is updated once, the saved project and
                        // task are set again, and it is updated a second time, so the saved values
                        // end up on the row.
                        if (gLTran.ProjectID == 0)
                        {
                            gLTran = je.GLTranModuleBatNbr.Update(gLTran);
                            gLTran.ProjectID = saveproj;
                            if (savetask != null)
                                gLTran.TaskID = savetask;
                            
                            gLTran = je.GLTranModuleBatNbr.Update(gLTran);
                        }
                        else
                            gLTran = je.GLTranModuleBatNbr.Update(gLTran);
                    }
                    else
                    {
                        
                        //reset any lines processed before this one
                        SetAllProcessedLinesStatus(expense, "NP");
                        
                        //mark as errored
                        UpdateExpenseLineStatus(expense, expenseLine, "E");
                        
                        //stop processing
                        break;
                    }
                }
                // The last employee's total is added only here, after the loop, and only when
                // every line was valid.
                if (isClean && anyGLTransaction)
                {
                    //time to finalize last of totals
                    GLTran trantx = new GLTran();
                    trantx.TranDesc = employeeID + " Exp Total Line";
                    trantx.CuryCreditAmt = totalcredit;
                    trantx.RefNbr = employeeID.Length > 15 ? employeeID.Substring(0, 15) : employeeID;
                    trantx.SubID = graph.Setup.Current.ExpenseSubID;
                    trantx.AccountID = graph.Setup.Current.ExpenseAccountID;
                    trantx.ProjectID = Common.GetProjectIDIfNeeded(je, trantx.AccountID);

                    trantx = je.GLTranModuleBatNbr.Insert(trantx);

                    // The batch is saved first, then its status is changed and it is saved again.
                    je.Actions.PressSave();
                    // Only a stored true puts the batch on hold ("H"); false or null gives "B".
                    if (graph.Setup.Current.CreateExpensesOnHold == true)
                        je.BatchModule.Current.Status = "H";
                    else
                        je.BatchModule.Current.Status = "B";

                    je.BatchModule.Update(je.BatchModule.Current);
                    je.Actions.PressSave();
                }
                else
                {
                    // Nothing is saved on this path, because PressSave runs only on the clean
                    // branch, and returning null makes CreateBatches mark the expense "E".
                    CWCCLogEntry.AddLog("CreateBatch", "Expense " + expense.ExpenseNbr + " Journal Failed", "E", "EXPENSE");
                    batch = null;
                }

            }
            catch (Exception ex)
            {

                string _exc = "";
                // For PXOuterException the inner messages are appended to the log text, each
                // followed by a space.
                if (ex.GetType().FullName == "PX.Data.PXOuterException")
                {
                    PXOuterException ex2 = (PXOuterException)ex;

                    foreach (string errmsg in ex2.InnerMessages)
                    {
                        _exc += errmsg + " ";
                    }
                }
                // Any exception thrown inside the try ends as a log entry and a null batch rather
                // than reaching the caller.
                CWCCLogEntry.AddLog("CreateBatch", "Expense " + expense.ExpenseNbr + " Journal - Create Failed " + ex.Message + _exc, "E", "EXPENSE");
                batch = null;
            }
            return batch;
        }        
        
        /// <summary>
        /// Posts one or more AP bills per expense, one run for each line group. isReprocess, or an
        /// expense in Updated status, keeps existing group numbers and skips groups that already
        /// hold a processed line.
        /// </summary>
        public static List<APInvoice> CreateBills(List<CWCCExpense> expenses, bool isReprocess)
        {
            // clean describes the current expense only and is reset for each one; anyFailed
            // remembers whether any expense failed, for the summary log.
            bool clean = true;
            bool anyFailed = false;
            // anyGLTransaction is reset before each group and passed by ref to CreateBill, which
            // can turn it false.
            bool anyGLTransaction = true;
            List<APInvoice> created = new List<APInvoice>();
            foreach (CWCCExpense expense in expenses)
            {
                clean = true;
                int maxgroup = 0;
                // An expense in Updated status is treated as a reprocess even when isReprocess is
                // false.
                bool reprocess = isReprocess || expense.Status == CWCCImportStatus.Updated;
                if (!reprocess)
                    maxgroup = GroupBill(expense, ref clean);
                else
                    maxgroup = GroupUnprocessed(expense);

                if (clean)
                {
                    // Groups are numbered from 1. When maxgroup is 0 no bill is made, clean stays
                    // true and the expense still ends as "P".
                    for (int Group = 1; Group <= maxgroup; Group++)
                    {
                        anyGLTransaction = true;
                        // A reprocessed expense skips any group that already holds a "P" line.
                        if (!reprocess || (reprocess && !IsGroupAlreadyProcessed(expense, Group)))//we always process originals
                        {
                            // The ref flag reaches CreateBill as its clean parameter, so a failure
                            // there makes this group's result fail.
                            APInvoice _invoice = CreateBill(expense, Group, ref anyGLTransaction);
                            if (_invoice != null && anyGLTransaction)
                            {
                                created.Add(_invoice);
                                //update CWCCExpenseLines with processed and the refnbr
                                UpdateExpenseGroupStatus(expense, "P", Group, _invoice);
                            }
                            else
                            {
                                //update CWCCExpenseLines with err status
                                UpdateExpenseGroupStatus(expense, "E", Group, null);
                                // A failed group marks the expense as failed, but later groups are
                                // still tried. For example, with 3 groups where group 2 fails,
                                // groups 1 and 3 get bills and the expense ends as "E".
                                clean = false;
                            }
                        }
                    }
                }
                else
                {
                    CWCCLogEntry.AddLog("CreateBills", "Concur Bill " + expense.ExpenseNbr + " failed Validation", "E", "APBILL");
                }
                // The expense is "P" only when validation and every attempted group succeeded.
                if (clean)
                {
                    UpdateExpenseStatus(expense, "P");
                }
                else
                {
                    UpdateExpenseStatus(expense, "E");
                    anyFailed = true;
                }
            }

            if (anyFailed)
            {
                CWCCLogEntry.AddLog("CreateBills", "At least one Concur Bill failed to create an APBill", "E", "APBILL");
            }

            return created;
        }

        // create an APInvoice data entry record for expense
        public static APInvoice CreateBill(CWCCExpense expense, int group, ref bool clean)
        {
            // Returns the saved bill for one group, or null. The ref flag is false after any line
            // error or exception.
            APInvoice _invoice = null;
            try
            {
                APInvoiceEntry apEntry = PXGraph.CreateInstance<APInvoiceEntry>();

                // Setup for bills is read from a CWCCProcessBills instance rather than from this
                // graph.
                CWCCProcessBills graph = PXGraph.CreateInstance<CWCCProcessBills>();
                string vendorname = "";
                decimal? totalamount = 0;
                decimal amt;

                bool toadd;
                if ((graph != null) && (graph.Setup != null) && (graph.Setup.Current != null))
                {
                    toadd = graph.Setup.Current.EnableProjectFields == true;
                }
                else
                {
                    toadd = false;
                };
                // ValidateGroup runs the same line query; without at least one line that has a
                // vendor name, no bill is attempted.
                if (ValidateGroup(expense, group, apEntry))
                {
                    // Only lines of this group whose status is NotProcessed or Updated are billed,
                    // ordered by vendor name.
                    foreach (CWCCExpenseLines expenseLine in SelectFrom<CWCCExpenseLines>
                                                                      .Where<CWCCExpenseLines.expenseNbr.IsEqual<P.AsString>
                                                                            .And<CWCCExpenseLines.groupNbr.IsEqual<P.AsInt>>
                                                                                .And<Brackets<CWCCExpenseLines.status.IsEqual<CWCCImportStatus.notProcessed>.Or<CWCCExpenseLines.status.IsEqual<CWCCImportStatus.updated>>>>>
                                                                      .OrderBy<CWCCExpenseLines.vendorName.Asc>.View.Select(apEntry, expense.ExpenseNbr, group))
                    {
                        // A group holds one vendor, so its first line adds the bill header.
                        if (vendorname != expenseLine.VendorName)
                        {
                            vendorname = expenseLine.VendorName;

                            //add the header
                            _invoice = new APInvoice();
                            _invoice.DocDesc = "Concur Expense # " + expenseLine.ReportID;
                            // Vendor lookup is by vendor name. A failed lookup is logged and the
                            // header is still inserted, but the false flag then skips every later
                            // check and ends the loop, so nothing is saved.
                            _invoice.VendorID = Common.GetVendorID(apEntry, expenseLine.VendorName, ref clean);
                            _invoice.InvoiceNbr = expenseLine.ReportID;
                            // The bill's payment method comes from the PaymentMethodID setup
                            // value.
                            _invoice.PayTypeID = graph.Setup.Current.PaymentMethodID;

                            if (!clean)
                            {  // not processed - bad vendor
                                CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " VendorCD '" + expenseLine.VendorName + "' not valid", "E", "EXPENSE");
                            }

                            _invoice = apEntry.Document.Insert(_invoice);

                            totalamount = 0;
                        }


                        amt = 0;

                        APTran tran = new APTran();
                        tran.TranDesc = expenseLine.TranDescription;

                        // Every amount goes to CuryLineAmt as it stands; unlike CreateBatch, there
                        // is no debit or credit split. For example, lines of 40.00 and 60.00 add
                        // up to a totalamount of 100.00.
                        if (decimal.TryParse(expenseLine.JournalAmount, out amt))
                        {
                            tran.CuryLineAmt = amt;
                            totalamount += amt;

                        }
                        else
                        {
                            clean = false;
                            
                            // not processed - bad decimal
                            CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " Line Total Amount not valid", "E", "EXPENSE");
                        }

                        if (clean)
                        {
                            tran.AccountID = Common.GetAccountID(apEntry, expenseLine.JournalAccountCode, ref clean);
                            if (!clean)
                            {  // not processed - bad account
                                CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " AcctCD '" + expenseLine.JournalAccountCode  +  "' not valid", "E", "EXPENSE");                            }
                        }
                        if (clean)
                        {
                            tran.SubID = Common.GetSubID(apEntry, expenseLine.SubAccount, ref clean);
                            if (!clean)
                            {  // not processed - bad subaccount
                                CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " SubCD '" + expenseLine.SubAccount +  "' not valid", "E", "EXPENSE");
                        }   }
                        if (clean)
                        {
                            // The account-based project set here is replaced in the branch below,
                            // either by the line's project or by the same account-based lookup.
                            tran.ProjectID = Common.GetProjectIDIfNeeded(apEntry, tran.AccountID);
                        }


                        if (clean)
                        {
                            if (toadd)
                            {
                                tran.ProjectID = Common.GetProjectID(apEntry, expenseLine.Project, ref clean);
                                if (clean)
                                {
                                    tran.TaskID = Common.GetProjectTaskID(apEntry, tran.ProjectID, expenseLine.ProjectTask, ref clean);
                                    if (!clean)
                                    {  // not processed - bad project task
                                        CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " TaskCD '" + expenseLine.ProjectTask + "' not valid for ProjectCD " + expenseLine.Project, "E", "EXPENSE");
                                    }
                                }
                                else
                                {  // not processed - bad project
                                    CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " ProjectCD '" + expenseLine.Project + "' not valid", "E", "EXPENSE");
                                }
                            }
                            else
                            {
                                tran.ProjectID = Common.GetProjectIDIfNeeded(apEntry, tran.AccountID);
                            }
                        }

                        // A failing line ends the loop, and the bill is then neither saved nor
                        // returned.
                        if (clean)
                            tran = apEntry.Transactions.Insert(tran);
                        else
                        {
                            break;
                        }
                    }

                    // Saving needs a clean run and a current header.
                    if (clean && apEntry.Document.Current != null)
                    {
                        // When AP preferences require a control total, the document amount is set
                        // to the sum of its lines before the save.
                        if (apEntry.apsetup.Current.RequireControlTotal == true)
                        {
                            apEntry.Document.Current.CuryOrigDocAmt = totalamount;
                            apEntry.Document.Current = apEntry.Document.Update(apEntry.Document.Current);
                        }

                        apEntry.Actions.PressSave();

                        // After the save, Current holds the stored bill, whose RefNbr
                        // UpdateExpenseGroupStatus later writes to the group's lines.
                        _invoice = apEntry.Document.Current;

                        // Status on hold in case manual review is needed before release
                        if (graph.Setup.Current.CreateBillsOnHold == true)
                        {
                            _invoice.Status = "H";
                            _invoice.Hold = true;
                        }
                        else
                        {
                            _invoice.Status = "B";
                            _invoice.Hold = false;
                        }
                        // The hold flag and status change are saved with a second PressSave.
                        apEntry.Document.Update(_invoice);
                        apEntry.Actions.PressSave();
                    }
                    else
                    {
                        CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " AP Bill Creation Failed", "E", "EXPENSE");
                        _invoice = null;
                    }
                }
                else
                {
                    CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " Validation Failure  - AP Bill Creation Failed", "E", "EXPENSE");
                    _invoice = null;
                }

            }
            catch (Exception ex)
            {
                string _exc = "";
                if (ex.GetType().FullName == "PX.Data.PXOuterException")
                {
                    PXOuterException ex2 = (PXOuterException)ex;

                    foreach (string errmsg in ex2.InnerMessages)
                    {
                        _exc += errmsg + " ";
                    }
                }
                CWCCLogEntry.AddLog("CreateBill", "Expense " + expense.ExpenseNbr + " AP Bill Exception - Create Failed " + ex.Message + _exc, "E", "EXPENSE");
                _invoice = null;
                // The caller sees the exception as a failed group through this ref flag.
                clean = false;
            }
            return _invoice;
        }
        /// <summary>
        /// Gives every line of the expense a group number, one per distinct ReportID and vendor, and
        /// returns the highest. For example, lines with reports B, A, B of one vendor get A as group
        /// 1 and both B lines as group 2, and 2 is returned.
        /// </summary>
        public static int GroupBill(CWCCExpense expense, ref bool clean)
        {
            CWCCExpenseMaint lineGraph = PXGraph.CreateInstance<CWCCExpenseMaint>();
            lineGraph.Expense.Current = expense;

            // All lines of the expense are regrouped whatever their status, and any group numbers
            // they already had are overwritten.
            List<CWCCExpenseLines> list = lineGraph.Lines.Select().RowCast<CWCCExpenseLines>().ToList();
            int group = 0;
            string reportid = "", vendorname = "";
            // Sorting by ReportID, then vendor, makes each report's lines of one vendor
            // contiguous, so each change of report or vendor starts a new group.
            foreach (CWCCExpenseLines item in list.OrderBy(a => a.ReportID).ThenBy(a => a.VendorName))
            {
                if (reportid != item.ReportID || vendorname != item.VendorName)
                {
                    reportid = item.ReportID;
                    vendorname = item.VendorName;
                    group++;
                }
                item.GroupNbr = group;
                lineGraph.Lines.Update(item);
            }
            // The new group numbers are saved together once all lines are numbered.
            lineGraph.Actions.PressSave();
            return group;
        }
        /// <summary>
        /// Numbers only lines that are not "P" and have no group yet, continuing after the highest
        /// existing group, and returns the new highest number. For example, with groups 1 and 2
        /// already set and two new lines for one report and vendor, both new lines get 3 and 3 is
        /// returned.
        /// </summary>
        public static int GroupUnprocessed(CWCCExpense expense)
        {
            CWCCExpenseMaint lineGraph = PXGraph.CreateInstance<CWCCExpenseMaint>();
            lineGraph.Expense.Current = expense;

            List<CWCCExpenseLines> list = lineGraph.Lines.Select().RowCast<CWCCExpenseLines>().ToList();
            // Max over nullable values is null when there are no lines or none has a group, and
            // numbering then starts from 0.
            int? group = list.Max(a => a.GroupNbr);
            if (!group.HasValue) group = 0;
            string reportid = "", vendorname = "";
            foreach (CWCCExpenseLines item in list.Where(a => a.Status != "P" && !a.GroupNbr.HasValue).OrderBy(a => a.ReportID).ThenBy(a => a.VendorName))
            {
                if (reportid != item.ReportID || vendorname != item.VendorName)
                {
                    reportid = item.ReportID;
                    vendorname = item.VendorName;
                    group = group + 1;
                }
                item.GroupNbr = group;
                lineGraph.Lines.Update(item);
            }
            lineGraph.Actions.PressSave();
            // The highest number covers old groups too, so CreateBills also walks them and relies
            // on IsGroupAlreadyProcessed to skip the ones already billed.
            return group.Value;
        }

        //we always need to redo failed and unprocessed
        public static bool IsGroupAlreadyProcessed(CWCCExpense cuexp, int group)
        {
            CWCCExpenseMaint lineGraph = PXGraph.CreateInstance<CWCCExpenseMaint>();
            lineGraph.Expense.Current = cuexp;

            bool retval = false;

            List<CWCCExpenseLines> list = lineGraph.Lines.Select().RowCast<CWCCExpenseLines>().ToList();
            // One "P" line is enough for the group to count as done; a group holding only "E" or
            // "NP" lines is billed again.
            foreach (CWCCExpenseLines item in list.Where(a =>  a.GroupNbr == group && a.Status == "P"))
            {
                retval = true;
                break;
            }
            return retval;
        }
        protected static void UpdateExpenseStatus(CWCCExpense expense, string status)
        {
            CWCCExpenseMaint expenseGraph = PXGraph.CreateInstance<CWCCExpenseMaint>();
            // The status is set on the caller's object itself, and only update operations of the
            // expense cache are persisted.
            expense.Status = status;
            expenseGraph.Expense.Update(expense);
            expenseGraph.Expense.Cache.Persist(PXDBOperation.Update);
        }
        /// <summary>
        /// Sets the status and RefNbr on every line of the group; a null bill writes an empty
        /// RefNbr.
        /// </summary>
        protected static void UpdateExpenseGroupStatus(CWCCExpense expense, string status, int group, APInvoice apbill)
        {
            CWCCExpenseMaint lineGraph = PXGraph.CreateInstance<CWCCExpenseMaint>();
            lineGraph.Expense.Current = expense;
            lineGraph.Lines.Select();

            foreach (CWCCExpenseLines jname in lineGraph.Lines.Select())
            {
                if (jname.GroupNbr == group)
                {
                    jname.Status = status;
                    jname.RefNbr = apbill?.RefNbr ?? "";
                    lineGraph.Lines.Update(jname);
                }
            }

            lineGraph.Lines.Cache.Persist(PXDBOperation.Update);
        }

        // Validate that payee is consistent so that only one
        // AP bill is created using the expenses in a group
        protected static bool ValidateGroup(CWCCExpense expense, int group, PXGraph graph)
        {
            bool retval = false;
            // problemfound remains null when no line matches, and that case also returns false.
            bool? problemfound = null;

            foreach (CWCCExpenseLines expenseLine in SelectFrom<CWCCExpenseLines>
                                                              .Where<CWCCExpenseLines.expenseNbr.IsEqual<P.AsString>
                                                                  .And<CWCCExpenseLines.groupNbr.IsEqual<P.AsInt>>
                                                                      .And<Brackets<CWCCExpenseLines.status.IsEqual<CWCCImportStatus.notProcessed>.Or<CWCCExpenseLines.status.IsEqual<CWCCImportStatus.updated>>>>>
                                                               .OrderBy<CWCCExpenseLines.vendorName.Asc>.View.Select(graph, expense.ExpenseNbr, group))
            {
                // The check is only that each line has a vendor name; the first line without one
                // fails the group and ends the loop.
                if (string.IsNullOrEmpty(expenseLine.VendorName))
                {
                    problemfound = true;
                    CWCCLogEntry.AddLog("ValidateGroup", "Validation Failed - Expense " + expense.ExpenseNbr + " Line " + expenseLine.LineNbr + " Vendor Name field is empty", "E", "EXPENSE");
                    break;
                }

                problemfound = false;
            }
            // For example, a group of two lines that both have vendor names returns true, and a
            // group with no NotProcessed or Updated lines returns false.
            if (problemfound == false)
                retval = true;
            else
                retval = false;

            return retval;
        }

        // Mark the expense status
        protected static void UpdateExpenseStatus(CWCCExpense expense, string status, string batchnbr)
        {
            CWCCExpenseMaint expenseGraph = PXGraph.CreateInstance<CWCCExpenseMaint>();
            expense.Status = status;
            // CreateBatches passes an empty string here when the batch could not be created.
            expense.BatchNbr = batchnbr;
            expenseGraph.Expense.Update(expense);
            expenseGraph.Expense.Cache.Persist(PXDBOperation.Update);
        }
        /// <summary>
        /// The line object passed in is changed and saved at once through a fresh graph, apart from
        /// the journal batch and before that batch is saved.
        /// </summary>
        protected static void UpdateExpenseLineStatus(CWCCExpense expense, CWCCExpenseLines line, string status)
        {
            CWCCExpenseMaint lineGraph = PXGraph.CreateInstance<CWCCExpenseMaint>();
            lineGraph.Expense.Current = expense;
            lineGraph.Lines.Select();
            line.Status = status;
            lineGraph.Lines.Update(line);
            lineGraph.Lines.Cache.Persist(PXDBOperation.Update);
        }
        /// <summary>
        /// Every line of the expense whose status differs is set to the given status, not only the
        /// processed ones. For example, lines "P", "P", "NP" all become "NP", and only the two
        /// changed rows are updated.
        /// </summary>
        protected static void SetAllProcessedLinesStatus(CWCCExpense expense, string status)
        {
            CWCCExpenseMaint lineGraph = PXGraph.CreateInstance<CWCCExpenseMaint>();
            lineGraph.Expense.Current = expense;
            lineGraph.Lines.Select();

            foreach (CWCCExpenseLines line in lineGraph.Lines.Select())
            {
                if (line.Status != status)
                {
                    line.Status = status;
                    lineGraph.Lines.Update(line);
                }
            }
            lineGraph.Lines.Cache.Persist(PXDBOperation.Update);
        }

        /// <summary>
        /// Counts distinct ReportIDs within each expense and adds the counts up. For example, one
        /// expense with reports A and B and another with report A give 3.
        /// </summary>
        protected static int GetUniqueReports(PXGraph graph, List<CWCCExpense> expenses)
        {
            int num = 0;

            foreach (CWCCExpense expense in expenses)
            {
                List<CWCCExpenseLines> expenseLines = PXSelectGroupBy<CWCCExpenseLines, Where<CWCCExpenseLines.expenseNbr, Equal<Required<CWCCExpenseLines.expenseNbr>>>,
                                                        Aggregate<GroupBy<CWCCExpenseLines.reportID>>
                                                        >.Select(graph, expense.ExpenseNbr).RowCast<CWCCExpenseLines>().ToList();

                num += expenseLines.Count;
            }
            return num;
        }
        protected static List<CWCCExpense> GetExpensesToReprocess(PXGraph graph)
        {
            List<CWCCExpense> expenses = new List<CWCCExpense>();
            // Expenses with status "P" or "E" are not returned, so they are not written again in
            // this run.
            expenses = PXSelect<CWCCExpense, Where<CWCCExpense.status, Equal<CWCCImportStatus.updated>,
                                                Or<CWCCExpense.status, Equal<CWCCImportStatus.notProcessed>>>>.Select(graph).RowCast<CWCCExpense>().ToList();
            return expenses;
        }
    }
}
