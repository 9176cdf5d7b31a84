/*
 * Runs a processing screen that turns Concur bills into AP bills. The screen shows one virtual
 * row, and running it calls ProcBills. ProcBills may download bills through the Concur service,
 * logs how many were downloaded, and then rebuilds its list from stored bills with status F or NP.
 * For each of those bills, the lines are split into groups by request ID and vendor code. Each
 * group becomes one APInvoice, saved through APInvoiceEntry. Group and bill statuses (P or E) are
 * then written back through CWCCBillMaint graphs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PX.Data;
using PX.Objects.AP;

namespace bridaZo
{

/// <summary>
/// Graph for the screen; it is also instantiated inside ProcBills and CreateBill, so its
/// constructor runs there too.
/// </summary>
public class CWCCProcessBills : PXGraph<CWCCProcessBills>
{
	public PXCancel<CWCCProcessDummy> Cancel;
	public PXSetup<CWCCSetup> Setup;
	/// <summary>
	/// The rows of this view come from the recordsToProcess delegate below, not from the database.
	/// </summary>
	[PXVirtualDAC]
	public PXProcessing<CWCCProcessDummy> RecordsToProcess;

	/// <summary>
	/// Used only by ProcBills to download bills.
	/// </summary>
	[InjectDependency]
	private protected IConcurService ConcurService { get; set; }

	/// <summary>
	/// Turns off row insert and delete and hides the per-row process button, leaving only the
	/// Process All action. It then checks the license, and throwing here stops every instance of
	/// this graph, including those created inside ProcBills and CreateBill.
	/// </summary>
	public CWCCProcessBills()
    {
        var setup = Setup.Current;
        RecordsToProcess.Cache.AllowInsert = false;
		RecordsToProcess.Cache.AllowDelete = false;
        RecordsToProcess.SetSelected<CWCCProcessDummy.selected>();
        // The delegate receives the selected rows and hands them to the static ProcBills.
        RecordsToProcess.SetProcessDelegate(delegate (List<CWCCProcessDummy> list)
        {
            ProcBills(list);
        });
        RecordsToProcess.SetProcessEnabled(false);
        RecordsToProcess.SetProcessVisible(false);
        RecordsToProcess.SetProcessAllCaption("Process Concur AP Bills");
        if (!CWCCLicenseInfo.IsTheLicenseValid(this))
        {
            throw new PXException("No valid ConCurrent license key was found, please correct.");
        }

    }
    /// <summary>
    /// Returns one row that is already selected, so Process All runs the delegate once; ProcBills
    /// does not read the row's contents.
    /// </summary>
    protected virtual IEnumerable recordsToProcess()
    {
        List<CWCCProcessDummy> resultset = new List<CWCCProcessDummy>();
        CWCCProcessDummy dummy = new CWCCProcessDummy();
        dummy.Selected = true;
        dummy.Msg = "Retrieve AP Bills";
        resultset.Add(dummy);
        return resultset;
	}

	#region ProcBill Methods
	/// <summary>
	/// Works on a fresh graph instance, so it reads setup from the database rather than from the
	/// screen. It purges logs against the business date before writing new entries.
	/// </summary>
	public static void ProcBills(List<CWCCProcessDummy> processRecord)
	{
		CWCCProcessBills graph = CreateInstance<CWCCProcessBills>();

		CWCCLogEntry.PurgeLogs(graph.Accessinfo.BusinessDate, graph.Setup.Current);

		List<CWCCBill> bills = new List<CWCCBill>();

		// Bills are downloaded only when InvoiceTarget is BILLCHECK and EnableBillDownload is set;
		// otherwise the count logged below is 0.
		if (graph.Setup.Current.InvoiceTarget == "BILLCHECK" && graph.Setup.Current.EnableBillDownload == true)
        {
            bills = graph.ConcurService.GetBills();
        }
		else
		{
			CWCCLogEntry.AddLog("ProcBills", "Concur Invoice Files not downloaded due to preferences", "I", "APBILL");

		}

		CWCCLogEntry.AddLog("ProcBills", bills.Count.ToString() + " Concur Invoice Files downloaded", "I", "APBILL");

		// The downloaded list feeds only the count above; the list that goes on to CreateBills is
		// read from stored bills.
		bills.Clear();

		GetBillsToReprocess(graph).ForEach(billtoreprocess => bills.Add(billtoreprocess));

		List<PX.Objects.AP.APInvoice> crBills1 = new List<PX.Objects.AP.APInvoice>();
		// isReprocess is false here, so every line of each bill is regrouped by GroupBill.
		if (graph.Setup.Current.InvoiceTarget == "BILLCHECK" && graph.Setup.Current.EnableBillWriteToAP == true)
			crBills1 = CreateBills(bills, false);
		else
			CWCCLogEntry.AddLog("ProcBills", "Concur Invoices not written to AP due to preferences", "I", "APBILL");

		CWCCLogEntry.AddLog("ProcBills", crBills1.Count.ToString() + " AP Bills created.", "I", "APBILL");
	}
	/// <summary>
	/// Each bill gets its own clean flag, and cleanAll records whether any bill failed. The method
	/// returns only the AP bills that were saved cleanly.
	/// </summary>
	public static List<APInvoice> CreateBills(List<CWCCBill> bills, bool isReprocess)
	{
		bool clean = true;
		bool cleanAll = true;
		List<APInvoice> apBills = new List<APInvoice>();
		foreach (CWCCBill bill in bills)
		{
			clean = true;

			ValidateBill(bill, ref clean);

			int group_count = 0;
			// Both grouping paths save group numbers to the lines before any AP bill is built, and
			// CreateBill selects lines by those numbers.
			if (!isReprocess)
				group_count = GroupBill(bill, ref clean);
			else // Only group unprocessed
				group_count = GroupUnprocessed(bill);

			if (clean)
			{
				// Group numbers run from 1 to the highest number returned by the grouping step.
				for (int i = 1; i <= group_count; i++)
				{
					bool bill_clean = true;
					// just make sure its not already processed
					if (!isReprocess || (isReprocess && !IsGroupAlreadyProcessed(bill, i)))
					{
						// bill_clean starts true for each group, so one group's failure does not
						// stop the groups after it. The bill-level clean flag is still set to
						// false.
						var apbill = CreateBill(bill, i, ref bill_clean);
						if (apbill != null && bill_clean)
						{
							apBills.Add(apbill);
							UpdateBillGroupStatus(bill, "P", i, apbill);
						}
						else
						{
							UpdateBillGroupStatus(bill, "E", i, null);
							clean = false;
						}

					}
				}
			}
			else
			{
				CWCCLogEntry.AddLog("CreateBills", "Concur Bill " + bill.BillNbr + " failed Validation", "E", "APBILL");
			}
			// A bill is marked P only if validation passed and every group it attempted succeeded;
			// a single failed group marks the whole bill E.
			if (clean)
			{
				UpdateBillStatus(bill, "P");
			}
			else
			{
				UpdateBillStatus(bill, "E");
				cleanAll = false;
			}
		}

		if (!cleanAll)
		{
			CWCCLogEntry.AddLog("CreateBills", "At least one Concur Bill failed to create an APBill", "E", "APBILL");
		}
		return apBills;
	}
	/// <summary>
	/// Builds one APInvoice from the bill's lines in the given group that are not yet processed or
	/// are marked updated, ordered by vendor code. The caller's clean flag is set to false on any
	/// lookup failure, parse failure or exception, and the method then returns null.
	/// </summary>
	public static APInvoice CreateBill(CWCCBill bill, int group, ref bool clean)
	{
		APInvoice crBill = null;

		try
		{
			APInvoiceEntry igraph = PXGraph.CreateInstance<APInvoiceEntry>();
			// This second instance is used only to read setup values.
			CWCCProcessBills graph = PXGraph.CreateInstance<CWCCProcessBills>();

			CWCCExtractMap eMapHeader = (CWCCExtractMap)PXSelect<CWCCExtractMap,
					Where<CWCCExtractMap.synchObject, Equal<Required<CWCCExtractMap.synchObject>>>>.Select(igraph, "APBILL");

			// Branch lookup happens only when the APBILL extract map has EnableMultiBranch set.
			bool EnableMultiBranch = eMapHeader?.EnableMultiBranch == true;

			bool EnableProjectFields = graph.Setup?.Current?.EnableProjectFields ?? false;

			string vendor_code = "";
			decimal orig_doc_amt = 0.0m;

			foreach (PXResult<CWCCBillLines> rSource in PXSelectJoin<CWCCBillLines, Where<CWCCBillLines.billNbr, Equal<Required<CWCCBillLines.billNbr>>,
				And<CWCCBillLines.groupNbr, Equal<Required<CWCCBillLines.groupNbr>>,
				And<Where<CWCCBillLines.status, Equal<CWCCImportStatus.notProcessed>,
					Or<CWCCBillLines.status, Equal<CWCCImportStatus.updated>>>>>>, OrderBy<Asc<CWCCBillLines.vendorCode>>>.Select(igraph, bill.BillNbr, group))
			{
				CWCCBillLines billLine = (CWCCBillLines)rSource;
				// A group holds one vendor, so its first line starts the AP document.
				if (vendor_code != billLine.VendorCode)
				{
					vendor_code = billLine.VendorCode;
					crBill = new APInvoice();
					crBill.DocDesc = $"Concur Invoice # {billLine.RequestKey}";
					crBill.VendorID = Common.GetVendorID(igraph, billLine.VendorCode, ref clean);
					if (!clean)
					{
						CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " Line " + billLine.LineNbr + " VendorCD '" + billLine.VendorCode + "' not valid", "E", "APBILL");
					}

					crBill.InvoiceNbr = billLine.VendorInvoiceNbr;
					crBill.DocDate = billLine.InvoiceDate;
					crBill.PayTypeID = graph.Setup.Current.PaymentMethodID;

					if (EnableMultiBranch)
					{
						crBill.BranchID = Common.GetBranchID(igraph, billLine.Branch, ref clean);
						if (!clean)
						{
							CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " Line " + billLine.LineNbr + " Branch '" + billLine.Branch + "' not valid", "E", "APBILL");
						}
					}
					crBill = igraph.Document.Insert(crBill);
					// The line's Period overrides the financial period defaulted on insert, but
					// only when it is given and differs.
					if (!string.IsNullOrEmpty(billLine.Period) && billLine.Period != crBill.FinPeriodID)
					{
						crBill.FinPeriodID = billLine.Period;
						crBill = igraph.Document.Update(crBill);
					}

					// Resets the control total whenever a new document is started.
					orig_doc_amt = 0.0m;
				}

				decimal decline_amt;

				APTran crBillDetail = new APTran();
				crBillDetail.TranDesc = billLine.LineItemDescription;
				// JournalGrossAmount is text; lines marked CR are negated, so "125.50" with CR
				// adds -125.50 to the document total.
				if (decimal.TryParse(billLine.JournalGrossAmount, out decline_amt))
				{
					if (billLine.Drcr == "CR")
						decline_amt *= -1;

					crBillDetail.CuryLineAmt = decline_amt;
					orig_doc_amt += decline_amt;
				}
				else
				{
					// Once clean is false, the later lookups are skipped and the loop breaks
					// before this line is inserted.
					clean = false;
					CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " Line " + billLine.LineNbr + " Line Total Amount not valid", "E", "APBILL");

				}
				if (clean)
				{
					crBillDetail.AccountID = Common.GetAccountID(igraph, billLine.JournalAccountCode, ref clean);
					if (!clean)
					{
						CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " Line " + billLine.LineNbr + " AcctCD '" + billLine.JournalAccountCode + "' not valid", "E", "APBILL");
					}
				}
				if (clean)
				{
					crBillDetail.SubID = Common.GetSubID(igraph, billLine.SubAccount, ref clean);
					if (!clean)
					{
						CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " Line " + billLine.LineNbr + " SubCD '" + billLine.SubAccount + "' not valid", "E", "APBILL");
					}
				}
				if (clean)
				{
					if (EnableProjectFields)
					{
						// If the line's project code gives no ID, the project is derived from the
						// account.
						crBillDetail.ProjectID = Common.GetProjectID(igraph, billLine.Project, ref clean) ?? Common.GetProjectIDIfNeeded(igraph, crBillDetail.AccountID);
						if (clean)
						{
							crBillDetail.TaskID = Common.GetProjectTaskID(igraph, crBillDetail.ProjectID, billLine.ProjectTask, ref clean);
							if (!clean)
							{
								CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " Line " + billLine.LineNbr + " TaskCD '" + billLine.ProjectTask + "' not valid for ProjectCD " + billLine.Project, "E", "APBILL");
							}
						}
						else
						{
							CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " Line " + billLine.LineNbr + " ProjectCD '" + billLine.Project + "' not valid", "E", "APBILL");
						}

					}
					else
					{
						crBillDetail.ProjectID = Common.GetProjectIDIfNeeded(igraph, crBillDetail.AccountID);
					}
				}
				if (clean)
				{
					crBillDetail = igraph.Transactions.Insert(crBillDetail);
				}
				else
				{
					// Leaving the loop with clean false goes to the failure branch below. The
					// unsaved document in igraph is not persisted.
					break;
				}
			}

			// Document.Current is null when no lines matched the group, which also counts as a
			// failure.
			if (clean && igraph.Document.Current != null)
			{
				// When AP setup requires a control total, it is set to the signed sum of the line
				// amounts.
				if (igraph.apsetup.Current.RequireControlTotal == true)
				{

					igraph.Document.Current.CuryOrigDocAmt = orig_doc_amt;
					igraph.Document.Current = igraph.Document.Update(igraph.Document.Current);
				}

				// The document is saved first, then its hold and status are set from
				// CreateBillsOnHold and saved again.
				igraph.Actions.PressSave();
				crBill = igraph.Document.Current;
				if (graph.Setup.Current.CreateBillsOnHold == true)
				{
					crBill.Status = "H";
					crBill.Hold = true;
				}
				else
				{
					crBill.Status = "B";
					crBill.Hold = false;
				}
				igraph.Document.Update(crBill);
				igraph.Actions.PressSave();
			}
			else
			{
				CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " AP Bill Creation Failed", "E", "APBILL");
				crBill = null;
			}

		}
		catch (Exception e)
		{
			string innerMessages = "";
			// For PXOuterException, the inner messages are appended to the log text, separated by
			// spaces.
			if (e.GetType().FullName == "PX.Data.PXOuterException")
			{
				PXOuterException innerOE = (PXOuterException)e;
				foreach (string innerMsg in innerOE.InnerMessages)
				{
					innerMessages = innerMessages + innerMsg + " ";
				}
			}
			CWCCLogEntry.AddLog("CreateBill", "Bill " + bill.BillNbr + " AP Bill Exception - Create Failed " + e.Message + innerMessages, "E", "APBILL");
			crBill = null;
			clean = false;
		}
		return crBill;
	}

	public static void ValidateBill(CWCCBill bill, ref bool clean)
    {
	}
	/// <summary>
	/// Numbers every line of the bill, overwriting any earlier group numbers, and saves them. It
	/// returns the highest group number, and it does not change clean.
	/// </summary>
	public static int GroupBill(CWCCBill bill, ref bool clean)
	{
		CWCCBillMaint grphBill = PXGraph.CreateInstance<CWCCBillMaint>();
		grphBill.Bill.Current = bill;
		var billLines = grphBill.Lines.Select().RowCast<CWCCBillLines>().ToList();

		int group = 0;
		string requestID = "", vendorCode = "";
		foreach (CWCCBillLines line in billLines.OrderBy(a => a.RequestID).ThenBy(a => a.VendorCode))
        {
			// Each distinct RequestID and vendor code in sorted order gets the next group number,
			// starting at 1. For example, R1/V1, R1/V1, R1/V2, R2/V1 gives 1, 1, 2, 3. A bill
			// with no lines returns 0.
			if (requestID != line.RequestID || vendorCode != line.VendorCode)
            {
				requestID = line.RequestID;
				vendorCode = line.VendorCode;
				group++;
            }
            line.GroupNbr = group;
			grphBill.Lines.Update(line);
        }

		grphBill.Actions.PressSave();

		return group;
	}
	/// <summary>
	/// Numbers only lines that are not P and have no group yet, continuing after the bill's highest
	/// existing group. For example, with a max of 3 and two new request/vendor pairs, the lines get
	/// 4 and 5, and 5 is returned.
	/// </summary>
	public static int GroupUnprocessed(CWCCBill bill)
	{
		CWCCBillMaint grphBill = PXGraph.CreateInstance<CWCCBillMaint>();
		grphBill.Bill.Current = bill;
		var billLines = grphBill.Lines.Select().RowCast<CWCCBillLines>().ToList();

		// Max over nullable values returns null when no line has a group, or when the bill has no
		// lines; numbering then starts at 1.
		int? group = billLines.Max(a => a.GroupNbr);
		if (group == null) group = 0;
			string requestID = "", vendorCode = "";
		foreach (CWCCBillLines line in billLines.Where(a => a.Status != "P" && !a.GroupNbr.HasValue).OrderBy(a => a.RequestID).ThenBy(a => a.VendorCode))
		{
			if (requestID != line.RequestID || vendorCode != line.VendorCode)
			{
				requestID = line.RequestID;
				vendorCode = line.VendorCode;
				group = group + 1;
			}
			line.GroupNbr = group;
			grphBill.Lines.Update(line);
		}

		grphBill.Actions.PressSave();

		// With no new lines, this returns the existing max, so CreateBills walks every group and
		// relies on IsGroupAlreadyProcessed to skip finished ones.
		return group.Value;
	}

	/// <summary>
	/// Returns true if any line in the group has status P.
	/// </summary>
	public static bool IsGroupAlreadyProcessed(CWCCBill cubill, int group)
	{
		CWCCBillMaint grphBill = PXGraph.CreateInstance<CWCCBillMaint>();
		grphBill.Bill.Current = cubill;
		var processed = false;
		foreach (CWCCBillLines row in grphBill.Lines.Select().RowCast<CWCCBillLines>().ToList().Where(a => a.GroupNbr == group && a.Status == "P"))
		{
			processed = true;
			break;
		}
		return processed;
	}
	/// <summary>
	/// Persists only updates to the bill header cache.
	/// </summary>
	protected static void UpdateBillStatus(CWCCBill bill, string status)
	{
		CWCCBillMaint grphBill = PXGraph.CreateInstance<CWCCBillMaint>();
		bill.Status = status;
		grphBill.Bill.Update(bill);
		grphBill.Bill.Cache.Persist(PXDBOperation.Update);
	}
	/// <summary>
	/// Sets the status on every line of the group and stores the AP RefNbr, or an empty string when
	/// no AP bill was created, then persists the line updates.
	/// </summary>
	protected static void UpdateBillGroupStatus(CWCCBill bill, string status, int group, APInvoice apbill)
	{
		CWCCBillMaint grphBill = PXGraph.CreateInstance<CWCCBillMaint>();
		grphBill.Bill.Current = bill;
		grphBill.Lines.Select();
		foreach (PXResult<CWCCBillLines> result in grphBill.Lines.Select())
		{
			CWCCBillLines line = (CWCCBillLines)result;
			if (line.GroupNbr == group)
			{
				line.Status = status;
				line.RefNbr = apbill?.RefNbr ?? "";
				grphBill.Lines.Update(line);
			}
		}
		grphBill.Lines.Cache.Persist(PXDBOperation.Update);
	}
	/// <summary>
	/// Collects bills whose status is F or NP.
	/// </summary>
	protected static List<CWCCBill> GetBillsToReprocess(PXGraph graph)
    {
		List<CWCCBill> bills = new List<CWCCBill>();
		foreach (PXResult<CWCCBill> src in PXSelect<CWCCBill,
		Where<CWCCBill.status, Equal<Required<CWCCBill.status>>, Or<CWCCBill.status, Equal<Required<CWCCBill.status>>>>>.Select(graph, "F", "NP"))
        {
			CWCCBill bill = src;
			bills.Add(bill);
        }
		return bills;
	}

	#endregion

	#region DAC
	/// <summary>
	/// In-memory row for the screen. Msg is its key, and Selected drives the processing selection.
	/// </summary>
	[PXHidden]
	public class CWCCProcessDummy : IBqlTable
	{
		#region Selected
		[PXBool()]
		[PXUIField(DisplayName = "Selected")]
		public virtual bool? Selected { get; set; }
		public abstract class selected : PX.Data.BQL.BqlBool.Field<selected> { }
		#endregion
		#region Message
		[PXString(50, IsKey = true)]
		[PXUIField(DisplayName = "Message")]
		public virtual string Msg { get; set; }
		public abstract class msg : PX.Data.BQL.BqlString.Field<msg> { }

		#endregion
	}
	#endregion
}

}
