/*
 * Builds a single-row processing screen that can pull payment files from the Concur service and
 * turns stored payment lines into AP documents. ProcPmts downloads when settings allow, then
 * rebuilds its work list from stored payments with status "F" or "NP". It passes that list to
 * CreatePmts (checks applied to open bills) or CreateQChecks (quick checks with expense lines),
 * depending on InvoiceTarget. Each payment is split by check number, and each check is built in
 * its own entry graph by CreatePmt or CreateQCheck. Results go back to the payment lines and
 * header through separate maintenance graphs. Errors are logged rather than thrown and reported
 * upward through clean flags passed by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using PX.Objects.CS;
using PX.Objects.AP;
using System.ComponentModel;
using PX.Common;
using PX.Objects.GL;
using PX.Objects.EP;

namespace bridaZo
{
	/// <summary>
	/// Graph behind the screen; the static methods also create instances of it only to read Setup
	/// and reach ConcurService.
	/// </summary>
	public class CWCCProcessPayments : PXGraph<CWCCProcessPayments>
	{
		public PXCancel<CWCCProcessDummy> Cancel;
		public PXSetup<CWCCSetup> Setup;

		/// <summary>
		/// Virtual DAC: rows are never read from or written to a table; the recordsToProcess
		/// delegate supplies them.
		/// </summary>
		[PXVirtualDAC]
		public PXProcessing<CWCCProcessDummy> RecordsToProcess;

		[InjectDependency]
		private protected IConcurService ConcurService { get; set; }
		/// <summary>
		/// Always returns exactly one row, already selected, so Process All has a single record and
		/// runs ProcPmts once.
		/// </summary>
		protected virtual IEnumerable recordsToProcess()
		{
			var list = new List<CWCCProcessDummy>();
			var rec = new CWCCProcessDummy();
			rec.Selected = true;
			rec.Msg = "Retrieve Payments";
			list.Add(rec);
			return list;
		}

		/// <summary>
		/// Msg is the only key, so it alone identifies the one row that recordsToProcess returns.
		/// </summary>
		[PXHidden]
        public class CWCCProcessDummy : IBqlTable
        {
            [PXBool]
            [PXUIField(DisplayName = "Selected")]
            public virtual bool? Selected { get; set; }
            public abstract class selected : BqlType<IBqlBool, bool>.Field<selected> { }

            [PXString(50, IsKey = true)]
            [PXUIField(DisplayName = "Message")]
            public virtual string Msg { get; set; }
            public abstract class msg : BqlType<IBqlString, string>.Field<msg> { }
        }

        public CWCCProcessPayments()
		{
            // Reads the setup record when the graph is built; later code uses Setup.Current
            // without null checks.
            CWCCSetup dummySetup = Setup.Current;

            RecordsToProcess.Cache.AllowInsert = false;
			RecordsToProcess.Cache.AllowDelete = false;

			// The per-row Process button is disabled and hidden, so the run starts only from
			// Process All with the caption below.
			RecordsToProcess.SetSelected<CWCCProcessDummy.selected>();
			RecordsToProcess.SetProcessDelegate
			(
				delegate (List<CWCCProcessDummy> list)
				{
					ProcPmts(list);
				}
			);
			RecordsToProcess.SetProcessEnabled(false);
			RecordsToProcess.SetProcessVisible(false);
			RecordsToProcess.SetProcessAllCaption("Process Concur AP Payments");

			// Runs on every CreateInstance of this graph. ProcPmts creates one outside any try
			// block, so an invalid license ends the run there. The instances inside CreatePmt and
			// CreateQCheck are within try blocks, so there the exception is logged as a failed
			// check.
			if (!CWCCLicenseInfo.IsTheLicenseValid(this))
			{
				throw new PXException("No valid ConCurrent license key was found, please correct.");
			}

		}
		/// <summary>
		/// Ignores the contents of processRecord; the work comes from the stored payments. Log
		/// purging uses the business date of the new instance.
		/// </summary>
		public static void ProcPmts(List<CWCCProcessDummy> processRecord)
		{
			CWCCProcessPayments processpmts = PXGraph.CreateInstance<CWCCProcessPayments>();
			CWCCLogEntry.PurgeLogs(processpmts.Accessinfo.BusinessDate, processpmts.Setup.Current);

			List<CWCCPayment> pmts = new List<CWCCPayment>();

			if (processpmts.Setup.Current.InvoiceTarget != "OFF" && processpmts.Setup.Current.EnableCheckDownload == true)
			{
				pmts = processpmts.ConcurService.GetPayments();
			}
			else
			{
				CWCCLogEntry.AddLog("ProcPmts", "Concur Check Files not downloaded due to preferences", "I", "CHECK");
			}

			// The payments processed come from GetPmtsToReprocess below, not from this list.
			CWCCLogEntry.AddLog("ProcPmts", pmts.Count.ToString() + " Concur Payment Files downloaded", "I", "CHECK");
			// Emptied so the list holds only the stored payments with status "F" or "NP" before
			// documents are built.
			pmts.Clear();

			GetPmtsToReprocess(processpmts).ForEach((pmttoreprocess) => pmts.Add(pmttoreprocess));

			// With EnableCheckWriteToAP off, nothing is created, and the downloaded count above is
			// the only outcome besides the log.
			if (processpmts.Setup.Current.EnableCheckWriteToAP == true)
			{

				switch (processpmts.Setup.Current.InvoiceTarget)
				{
					case "BILLCHECK":
						List<APPayment> alldocsbc = new List<APPayment>();
						alldocsbc = CreatePmts(pmts, processpmts);
						CWCCLogEntry.AddLog("ProcPmts", alldocsbc.Count.ToString() + " AP Payments created.", "I", "CHECK");
						break;

					case "QCHECK":
						List<APQuickCheck> alldocsqc = new List<APQuickCheck>();
						alldocsqc = CreateQChecks(pmts, processpmts);
						CWCCLogEntry.AddLog("ProcQChecks", alldocsqc.Count.ToString() + " AP Quick Checks created.", "I", "CHECK");
						break;

					default:
						CWCCLogEntry.AddLog("ProcPmts", " No Payment docs created - check PaymentTarget settings.", "I", "CHECK");
						break;
				}
			}
			else
			{
				CWCCLogEntry.AddLog("ProcPmts", "Concur Checks not written to AP due to preferences", "I", "CHECK");
			}

		}
		/// <summary>
		/// Builds one APPayment per check number of each payment. It marks the lines of that check
		/// "P" with the new RefNbr, or "E". A payment becomes "P" only if none of its checks
		/// reported an error. For example, with checks 100 and 101 where 100 has no lines left to
		/// process, CreatePmt returns null with clean2 still true, so 100 is skipped; if 101
		/// succeeds, the payment becomes "P".
		/// </summary>
		public static List<APPayment> CreatePmts(List<CWCCPayment> pmts, PXGraph graph)
		{
			bool clean = true;
			bool clean2 = true;
			bool cleanAll = true;

			List<APPayment> alldocs = new List<APPayment>();

			foreach (CWCCPayment pmt in pmts)
			{
				clean = true;
				List<string> checks = GetChecksFromPayment(pmt, graph);

				if (clean)
				{
					foreach (var check in checks)
					{
						clean2 = true;

						// clean2 is reset for each check and passed by reference, so one bad check
						// does not mark the next one as failed.
						APPayment docpmt = CreatePmt(pmt, check, ref clean2);
						if (docpmt != null && clean2)
						{
							alldocs.Add(docpmt);
							UpdateCheckStatus(pmt, "P", check, docpmt.RefNbr);
						}
						else
						{
							if (docpmt == null && clean2)
							{
							}
							else
							{
								UpdateCheckStatus(pmt, "E", check, null);
								clean = false;
							}
						}
					}
				}

				if (clean)
				{
					UpdatePmtStatus(pmt, "P");
				}
				else
				{
					UpdatePmtStatus(pmt, "E");
					cleanAll = false;
				}
			}

			// cleanAll records whether any payment of the run failed.
			if (!cleanAll)
			{
				CWCCLogEntry.AddLog("CreatePmts", "At least one Concur Pmt failed to create a Check", "E", "CHECK");
			}

			return alldocs;

		}
		/// <summary>
		/// Reads the lines of one payment and check whose status is notProcessed or updated. Each
		/// change of VendorCode from the previous line starts a new APPayment. For example, lines A
		/// 50, A 25, B 10 give a document for A totalling 75, set at the switch, and one for B
		/// totalling 10, set after the loop. The returned document is the graph's Current, the last
		/// one inserted.
		/// </summary>
		public static APPayment CreatePmt(CWCCPayment pmt, string checknbr, ref bool clean)
		{
			APPayment doc = null;

			try
			{
				APPaymentEntry thisgraph = PXGraph.CreateInstance<APPaymentEntry>();
				// Created only to read Setup; its constructor runs the license check inside this
				// try block.
				CWCCProcessPayments processpmts = PXGraph.CreateInstance<CWCCProcessPayments>();
				string currentVendorCode = "";
				decimal? dtotalchk = 0;
				bool foundlines = false;
				CWCCExtractMap map = PXSelect<CWCCExtractMap, Where<CWCCExtractMap.synchObject, Equal<Required<CWCCExtractMap.synchObject>>>>.Select(thisgraph, "CHECK");

        // Branches come from the lines only when a "CHECK" extract map exists with
        // EnableMultiBranch set.
        bool multibranch = map == null ? false : map.EnableMultiBranch == true;

				foreach (CWCCPaymentLines line in PXSelect<CWCCPaymentLines,
												Where<CWCCPaymentLines.paymentNbr, Equal<Required<CWCCPaymentLines.paymentNbr>>,
												And<CWCCPaymentLines.checkNumber, Equal<Required<CWCCPaymentLines.checkNumber>>,
												And<Where<CWCCPaymentLines.status, Equal<CWCCImportStatus.notProcessed>, Or<CWCCPaymentLines.status, Equal<CWCCImportStatus.updated>>>>>>>.
											Select(thisgraph, pmt.PaymentNbr, checknbr))
				{
					foundlines = true;

					if (currentVendorCode != line.VendorCode)
					{
						// An empty currentVendorCode means no document exists yet, so there is no
						// previous total to store.
						if (currentVendorCode != "")
						{
							doc.CuryOrigDocAmt = dtotalchk;
							thisgraph.Document.Update(doc);
						}


						currentVendorCode = line.VendorCode;
						// Replacing doc only resets the local reference; the earlier document,
						// with its total set above, stays in the graph's cache and is saved with
						// the last one by the PressSave after the loop.
						doc = new APPayment();
						doc.DocDesc = "Concur Payment # " + line.PaymentNbr + " Check: " + line.CheckNumber;
						// clean is passed by reference here and to GetBranchID. Because the branch
						// and vendor messages test the same flag, a failed branch also logs the
						// vendor message.
						doc.VendorID = Common.GetVendorID(thisgraph, line.VendorCode, ref clean);
						if (multibranch)
						{
							doc.BranchID = Common.GetBranchID(thisgraph, line.Branch, ref clean);
							if (!clean)
							{
								CWCCLogEntry.AddLog("CreatePmt", "PmtNbr " + pmt.PaymentNbr + " Line " + line.LineNbr.ToString() + " Branch '" + line.Branch + "' not valid", "E", "CHECK");
							}
						}

						if (!clean) {
							CWCCLogEntry.AddLog("CreatePmt", "PmtNbr " + pmt.PaymentNbr + " Line " + line.LineNbr.ToString() + " VendorCD '" + line.VendorCode + "' not valid", "E", "CHECK");
						}

						doc.DocType = APDocType.Check;
						doc.PaymentMethodID = processpmts.Setup.Current.PaymentMethodID;
						doc.AdjDate = line.PaymentSettlementDate;
						// Insert returns the cached row with defaults; ExtRefNbr is set on that
						// returned row.
						doc = thisgraph.Document.Insert(doc);
						doc.ExtRefNbr = checknbr;
						dtotalchk = 0;
					}

					// Each line applies its amount to the bill found by FindAPBill. If no open
					// bill is found or the amount will not parse, clean is cleared and the loop
					// stops.
					APAdjust adj = new APAdjust();
					adj.AdjdDocType = "INV";
					adj.AdjdRefNbr = FindAPBill(line, thisgraph);
					if (adj.AdjdRefNbr != null)
					{
						Decimal dchk;
						// Decimal.TryParse without a culture argument uses the current culture;
						// "12.50" adds 12.50 to dtotalchk.
						if (Decimal.TryParse(line.PaymentAmount, out dchk))
						{
							adj.CuryAdjgAmt = dchk;
							dtotalchk += dchk;

						} else
						{
							clean = false;
							CWCCLogEntry.AddLog("CreatePmt", "PmtNbr " + line.PaymentNbr + " Line " + line.LineNbr.ToString() + " Payment Amount not valid", "E", "CHECK");
						}
					}
					else
					{
						clean = false;
					}

					if (clean)
					{
						adj = thisgraph.Adjustments.Insert(adj);
					}
					else
					{
						// Leaves the remaining lines unread. PressSave is reached only when clean
						// is true, so nothing from this graph is saved.
						break;
					}
				}

				if (clean)
				{
					if (foundlines)
					{
						// The final total is written to Current, the last document inserted,
						// before the first save.
						thisgraph.Document.Current.CuryOrigDocAmt = dtotalchk;
						thisgraph.Document.Current = thisgraph.Document.Update(thisgraph.Document.Current);
						thisgraph.Actions.PressSave();
						doc = thisgraph.Document.Current;
						// After the first save, Status and Hold are set from CreateChecksOnHold
						// and saved in a second pass.
						if (processpmts.Setup.Current.CreateChecksOnHold == true)
						{
							doc.Status = APDocStatus.Hold;
							doc.Hold = true;
						}
						else
						{
							doc.Status = APDocStatus.Balanced;
							doc.Hold = false;
						}

						thisgraph.Document.Update(doc);
						thisgraph.Actions.PressSave();
					}
					else
					{
						// With no lines, doc stays null and clean stays true, which CreatePmts
						// treats as nothing to do.
						CWCCLogEntry.AddLog("CreatePmt", "PmtNbr " + pmt.PaymentNbr + " AP Check Creation No Lines to Process", "E", "CHECK");
					}
				}
				else
				{
					CWCCLogEntry.AddLog("CreatePmt", "PmtNbr " + pmt.PaymentNbr + " AP Check Creation Failed", "E", "CHECK");
					doc = null;
				}
      }
			catch (Exception e)
			{
				string addlerrs = "";
				// Matches the exact type name, so the field-level InnerMessages are added to the
				// log only for PXOuterException itself, not for subclasses.
				if (e.GetType().FullName == "PX.Data.PXOuterException")
				{
					PXOuterException eo = (PXOuterException)e;
					foreach (string s in eo.InnerMessages)
					{
						addlerrs = addlerrs + s + " ";
					}
				}
				CWCCLogEntry.AddLog("CreatePmt", "PmtNbr " + pmt.PaymentNbr + " AP Check Exception - Create Failed " + e.Message + addlerrs, "E", "CHECK");
				// Returning null with clean false makes the caller mark the check's lines "E".
				doc = null;
				clean = false;
			}
			return doc;
		}
		/// <summary>
		/// Collects distinct check numbers for the payment, including checks whose lines were
		/// already processed. Contains keeps the list free of duplicates.
		/// </summary>
		public static List<string> GetChecksFromPayment(CWCCPayment pmt, PXGraph graph)
		{
			List<string> checks = new List<string>();
			foreach (CWCCPaymentLines line in PXSelect<CWCCPaymentLines, Where<CWCCPaymentLines.paymentNbr, Equal<Required<CWCCPaymentLines.paymentNbr>>>,Aggregate<GroupBy<CWCCPaymentLines.checkNumber>>>.Select(graph, pmt.PaymentNbr))
			{
				if (!checks.Contains(line.CheckNumber)) checks.Add(line.CheckNumber);
			}
			return checks;
		}
		/// <summary>
		/// Same flow as CreatePmts, but builds APQuickCheck documents through CreateQCheck and logs
		/// under CreateQChecks.
		/// </summary>
		public static List<APQuickCheck> CreateQChecks(List<CWCCPayment> pmts, PXGraph graph)
		{
			bool clean = true;
			bool clean2 = true;
			bool cleanAll = true;

			List<APQuickCheck> alldocs = new List<APQuickCheck>();

			foreach (CWCCPayment pmt in pmts)
			{
				clean = true;
				List<string> checks = GetChecksFromPayment(pmt, graph);

				if (clean)
				{
					foreach (var check in checks)
					{
						clean2 = true;

						APQuickCheck docqc = CreateQCheck(pmt, check, ref clean2);
						if (docqc != null && clean2)
						{
							alldocs.Add(docqc);
							UpdateCheckStatus(pmt, "P", check, docqc.RefNbr);
						}
						else
						{
							if(docqc == null && clean2)
							{
							}
							else
							{
								UpdateCheckStatus(pmt, "E", check, null);
								clean = false;
							}
						}
					}
				}

				if (clean)
				{
					UpdatePmtStatus(pmt, "P");
				}
				else
				{
					UpdatePmtStatus(pmt, "E");
					cleanAll = false;
				}
			}

			if (!cleanAll)
			{
				CWCCLogEntry.AddLog("CreateQChecks", "At least one Concur Pmt failed to create a Quick Check", "E", "CHECK");
			}

			return alldocs;

		}
		/// <summary>
		/// Like CreatePmt, but each line becomes an APTran instead of an application to a bill.
		/// This path has no branch lookup and no AdjDate.
		/// </summary>
		public static APQuickCheck CreateQCheck(CWCCPayment pmt, string checknbr, ref bool clean)
		{
			int lineNbr = 1;
			APQuickCheck doc = null;

			try
			{
				APQuickCheckEntry thisgraph = PXGraph.CreateInstance<APQuickCheckEntry>();
				CWCCProcessPayments processpmts = PXGraph.CreateInstance<CWCCProcessPayments>();
				string currentVendorCode = "";
				decimal? dtotalchk = 0;
				bool foundlines = false;

				foreach (CWCCPaymentLines line in PXSelect<CWCCPaymentLines,
												Where<CWCCPaymentLines.paymentNbr, Equal<Required<CWCCPaymentLines.paymentNbr>>,
												And<CWCCPaymentLines.checkNumber, Equal<Required<CWCCPaymentLines.checkNumber>>,
												And<Where<CWCCPaymentLines.status, Equal<CWCCImportStatus.notProcessed>, Or<CWCCPaymentLines.status, Equal<CWCCImportStatus.updated>>>>>>>.
											Select(thisgraph, pmt.PaymentNbr, checknbr))
				{
					foundlines = true;

					if (currentVendorCode != line.VendorCode)
					{

						if (currentVendorCode != "")
						{
							doc.CuryOrigDocAmt = dtotalchk;
							thisgraph.Document.Update(doc);
						}

						currentVendorCode = line.VendorCode;
						doc = new APQuickCheck();
						doc.DocDesc = "Concur Payment # " + line.PaymentNbr + " Check: " + line.CheckNumber;
						doc.VendorID = Common.GetVendorID(thisgraph, line.VendorCode, ref clean);
						if (!clean)
						{
							CWCCLogEntry.AddLog("CreateQCheck", "PmtNbr " + pmt.PaymentNbr + " Line " + line.LineNbr.ToString() + " VendorCD '" + line.VendorCode + "' not valid", "E", "CHECK");
						}

						doc.DocType = APDocType.QuickCheck;
						doc.PaymentMethodID = processpmts.Setup.Current.PaymentMethodID;

						// A missing payment method in setup fails the check before the document is
						// inserted.
						if (doc.PaymentMethodID == null)
						{
							clean = false;
							CWCCLogEntry.AddLog("CreateQCheckl", "PmtNbr " + pmt.PaymentNbr + " Line " + line.LineNbr.ToString() + " Payment Method Empty - check config", "E", "CHECK");
						}

						doc = thisgraph.Document.Insert(doc);
						doc.ExtRefNbr = checknbr;
						// PrintCheck is turned off on every quick check created here.
						doc.PrintCheck = false;
						dtotalchk = 0;
					}


					APTran tran = new APTran();
					tran.TranDesc = line.VendorInvoiceNbr;
					// lineNbr is never changed in the loop, so every transaction gets quantity 1,
					// with unit cost and line amount both equal to the parsed amount.
					tran.Qty = lineNbr;
					Decimal d;
					if (Decimal.TryParse(line.PaymentAmount, out d))
					{
						tran.CuryUnitCost = d;
						tran.CuryLineAmt = d;
						dtotalchk += d;
					}
					else
					{
						clean = false;
						CWCCLogEntry.AddLog("CreateQCheckl", "PmtNbr " + pmt.PaymentNbr + " Line " + line.LineNbr.ToString() + " Line Total Amount not valid", "E", "CHECK");
					}

					if (clean)
					{
						tran = thisgraph.Transactions.Insert(tran);

            // Setup's expense account and subaccount are used only when Insert left them empty.
            // The project is then derived from the resulting account.
            if(!tran.AccountID.HasValue) tran.AccountID = processpmts.Setup.Current.ExpenseAccountID;
            if (!tran.SubID.HasValue) tran.SubID = processpmts.Setup.Current.ExpenseSubID;

            tran.ProjectID = Common.GetProjectIDIfNeeded(thisgraph, tran.AccountID);
					}
					else
					{
						break;
					}
				}

				if (clean)
				{
					if (foundlines)
					{
						thisgraph.Document.Current.CuryOrigDocAmt = dtotalchk;
						thisgraph.Document.Current = thisgraph.Document.Update(thisgraph.Document.Current);
						thisgraph.Actions.PressSave();
						doc = thisgraph.Document.Current;
						if (processpmts.Setup.Current.CreateChecksOnHold == true)
						{
							doc.Status = APDocStatus.Hold;
							doc.Hold = true;
						}
						else
						{
							doc.Status = APDocStatus.Balanced;
							doc.Hold = false;
						}
						thisgraph.Document.Update(doc);
						thisgraph.Actions.PressSave();
					}
					else
					{
						CWCCLogEntry.AddLog("CreateQCheck", "PmtNbr " + pmt.PaymentNbr + " Quick Check Creation No Lines to Process", "E", "CHECK");
					}
				}
				else
				{
					CWCCLogEntry.AddLog("CreateQCheck", "PmtNbr " + pmt.PaymentNbr + " Quick Check Creation Failed", "E", "CHECK");
					doc = null;
				}
			}
			catch (Exception e)
			{
				string addlerrs = "";
				if (e.GetType().FullName == "PX.Data.PXOuterException")
				{
					PXOuterException eo = (PXOuterException)e;
					foreach (string s in eo.InnerMessages)
					{
						addlerrs = addlerrs + s + " ";
					}
				}
				CWCCLogEntry.AddLog("CreateQCheck", "PmtNbr " + pmt.PaymentNbr + " Quick Check Exception - Create Failed " + e.Message + addlerrs, "E", "CHECK");
				doc = null;
				clean = false;
			}

			return doc;
		}
		/// <summary>
		/// Uses a fresh maintenance graph and persists only updates, so the payment row must
		/// already exist.
		/// </summary>
		protected static void UpdatePmtStatus(CWCCPayment pmt, string status)
		{
			CWCCPaymentMaint graph = PXGraph.CreateInstance<CWCCPaymentMaint>();
			pmt.Status = status;
			graph.Payment.Update(pmt);
			graph.Payment.Cache.Persist(PXDBOperation.Update);
		}
		/// <summary>
		/// Sets the status and RefNbr on every line of the check, including lines already
		/// processed. A null checkrefnbr is stored as an empty string.
		/// </summary>
		protected static void UpdateCheckStatus(CWCCPayment pmt, string status, string checknbr, string checkrefnbr)
		{
			CWCCPaymentMaint graph = PXGraph.CreateInstance<CWCCPaymentMaint>();
			graph.Payment.Current = pmt;
			graph.Lines.Select();
			foreach (CWCCPaymentLines line in PXSelect<CWCCPaymentLines, Where<CWCCPaymentLines.paymentNbr, Equal<Required<CWCCPaymentLines.paymentNbr>>, And<CWCCPaymentLines.checkNumber, Equal<Required<CWCCPaymentLines.checkNumber>>>>>.Select(graph, pmt.PaymentNbr, checknbr))
			{
				if (line.CheckNumber == checknbr)
				{
					line.Status = status;
					line.RefNbr = checkrefnbr == null ? "" : checkrefnbr;
					graph.Lines.Update(line);
				}
			}
			graph.Lines.Cache.Persist(PXDBOperation.Update);
		}
		/// <summary>
		/// Finds the bill line by RequestKey and VendorCode. It returns its RefNbr only when an
		/// APInvoice of type Invoice with that number is Open; otherwise it logs and returns null.
		/// </summary>
		protected static string FindAPBill(CWCCPaymentLines line, PXGraph graph)
		{


			CWCCBillLines cwccbill = PXSelect<CWCCBillLines, Where<CWCCBillLines.requestKey, Equal<Required<CWCCPaymentLines.requestKey>>,
																	And<CWCCBillLines.vendorCode, Equal<Required<CWCCBillLines.vendorCode>>>>>
																	.Select(graph, line.RequestKey, line.VendorCode);

			if (cwccbill != null && cwccbill.RefNbr != null)
			{
				APInvoice invbill = PXSelect<APInvoice, Where<APInvoice.docType, Equal<Required<APInvoice.docType>>,
												And<APInvoice.refNbr, Equal<Required<APInvoice.refNbr>>>>>
												.Select(graph, APDocType.Invoice, cwccbill.RefNbr);

				if (invbill != null && invbill.Status == APDocStatus.Open)
				{
					return cwccbill.RefNbr;
				}
				else
				{
					CWCCLogEntry.AddLog("FindAPBill", "Could not find APBill " + cwccbill.RefNbr + " or Status was not Open - please check for PmtNbr " + line.PaymentNbr + " Line " + line.LineNbr.ToString(), "E", "CHECK");
					return null;
				}
			}
			else
			{
				CWCCLogEntry.AddLog("FindAPBill", "Could not find Refnbr of APBill to be paid for PmtNbr " + line.PaymentNbr + " Line " + line.LineNbr.ToString(), "E", "CHECK");
				return null;
			}

		}
		/// <summary>
		/// Returns every stored payment whose status is "F" or "NP"; this list is what ProcPmts
		/// processes.
		/// </summary>
		protected static List<CWCCPayment> GetPmtsToReprocess(PXGraph graph)
		{
			List<CWCCPayment> pmttoreprocess = new List<CWCCPayment>();

			foreach (CWCCPayment pmt in PXSelect<CWCCPayment, Where<CWCCPayment.status, Equal<Required<CWCCPayment.status>>, Or<CWCCPayment.status, Equal<Required<CWCCPayment.status>>>>>.Select(graph, "F", "NP"))
			{
				pmttoreprocess.Add(pmt);
			}
			return pmttoreprocess;

		}
	}
}
