/*
 * Shows one imported expense header with the lines that share its ExpenseNbr. It lets a user mark
 * the expense for reprocessing, post it again to a GL batch or an AP bill, or open its GL batch.
 * Setup flags in CWCCSetup decide which buttons and fields are enabled or visible, and the
 * row-selected handlers re-check them on every refresh. The graph cannot be built unless the
 * license check passes. An error line's message is read on demand from the info log by matching
 * the expense and line numbers in the log text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PX.Common;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using PX.Objects.AP;
using PX.Objects.GL;
using PX.SM;

namespace bridaZo {
  public class CWCCExpenseMaint : PXGraph<CWCCExpenseMaint, CWCCExpense> {
    public CWCCExpenseMaint() {
      // The setup record is read before the license check; a failed check throws, so no action on
      // this screen can run without a valid license.
      CWCCSetup setuprec = SetupRecord.Current;
      if (!CWCCLicenseInfo.IsTheLicenseValid(this)) {
        throw new PXException("No valid ConCurrent license key was found, please correct.");
      }
    }

    public
      PXSelect<CWCCExpense> Expense;

    /// <summary>
    /// Lines follows whichever header is current, so the loops in SetReprocess and Reprocess only
    /// touch lines of the displayed expense.
    /// </summary>
    public
      PXSelect<CWCCExpenseLines, Where<CWCCExpenseLines.expenseNbr, Equal<Current<CWCCExpense.expenseNbr>>>> Lines;

    public
      PXSelect<CWCCExtractFieldMaps, Where<CWCCExtractFieldMaps.synchObject, Equal<CWCCSynchObject.expense>>>
        FieldMaps;

    public PXSelect<CWCCExtractMap, Where<CWCCExtractMap.synchObject, Equal<CWCCSynchObject.expense>>>
      ExtractMap;

    public
      PXSetup<CWCCSetup> SetupRecord;

    public
      PXAction<CWCCExpense> EditDoc;

    [PXButton]
    [PXUIField(DisplayName = "Edit Doc")]
    public virtual void editDoc() {
      // With no current expense there is nothing to open, so the method returns quietly.
      CWCCExpense record = Expense.Current;
      if (record == null) {
        return;
      }

      JournalEntry graph = CreateInstance<JournalEntry>();
      // Looks up the batch by module "GL" and the header's BatchNbr, then opens the journal screen
      // on it in a new window.
      graph.BatchModule.Current = graph.BatchModule.Search<Batch.module, Batch.batchNbr>("GL", record.BatchNbr);
      PXRedirectHelper.TryRedirect(graph, PXRedirectHelper.WindowMode.NewWindow);
    }

    public PXAction<CWCCExpense> setReprocess;

    [PXButton(Tooltip = "Sets this expense to be reprocessed")]
    [PXUIField(DisplayName = "Set Reprocess",
      MapEnableRights = PXCacheRights.Update,
      MapViewRights = PXCacheRights.Update)]
    protected virtual IEnumerable SetReprocess(PXAdapter adapter) {
      // The header is set to "F" whatever its status, but only lines in "E" move to "F"; all other
      // lines keep their status. This method does not check for "P" itself; only RowSelected
      // disables the button then.
      Expense.Current.Status = "F";
      Expense.Current = Expense.Update(Expense.Current);
      foreach (CWCCExpenseLines row in Lines.Select()) {
        if (row.Status == "E") {
          row.Status = "F";
          Lines.Update(row);
        }
      }

      // Save writes header and lines together, then Cancel drops the cache so the form re-reads
      // the saved rows.
      Actions.PressSave();
      Actions.PressCancel();
      return adapter.Get();
    }

    public PXAction<CWCCExpense> reprocess;

    [PXButton(Tooltip = "Reprocess these Expenses")]
    [PXUIField(DisplayName = "Reprocess",
      MapEnableRights = PXCacheRights.Update,
      MapViewRights = PXCacheRights.Update)]
    protected virtual IEnumerable Reprocess(PXAdapter adapter) {
      // A "P" expense skips all of this and is only refreshed below.
      if (Expense.Current.Status != "P") {
        Expense.Current.Status = "F";
        Expense.Current = Expense.Update(Expense.Current);
        foreach (CWCCExpenseLines row in Lines.Select()) {
          if (row.Status == "E") {
            row.Status = "F";
            Lines.Update(row);
          }
        }

        // Saving first persists the reset statuses before the header is passed to the processing
        // helper.
        Actions.PressSave();
        List<CWCCExpense> documents = new List<CWCCExpense> { Expense.Current };
        // Target picks the helper: "GL" builds batches and "APBill" builds bills. Any other value,
        // including null, skips processing, and the returned lists are not used here.
        switch (Expense.Current.Target) {
          case "GL":
            List<Batch> batches = CWCCProcessExpense.CreateBatches(documents);
            break;
          case "APBill":
            List<APInvoice> bills = CWCCProcessExpense.CreateBills(documents, true);
            break;
        }
      }

      // Re-selects header and lines, and Cancel clears cached changes so the screen shows what the
      // processing saved.
      Expense.Select();
      Lines.Select();
      Actions.PressCancel();
      return adapter.Get();
    }

    protected virtual void _(Events.RowSelected<CWCCExpense> e) {
      if (e.Row == null) {
        return;
      }
// Both reprocess buttons need a non-"P" status and the expense-write flag. A null flag counts as
// off because of the == true comparison.
setReprocess.SetEnabled(e.Row.Status != "P" && SetupRecord.Current.EnableExpenseWriteToAcu == true);
reprocess.SetEnabled(e.Row.Status != "P" && SetupRecord.Current.EnableExpenseWriteToAcu == true);
// Status, target, job, extract and download date can be edited only when the direct-status-update
// flag is true.
PXUIFieldAttribute.SetEnabled<CWCCExpense.status>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
PXUIFieldAttribute.SetEnabled<CWCCExpense.target>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
PXUIFieldAttribute.SetEnabled<CWCCExpense.jobID>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
PXUIFieldAttribute.SetEnabled<CWCCExpense.extractID>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
PXUIFieldAttribute.SetEnabled<CWCCExpense.downloadDate>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
			// BatchNbr visibility follows the setup's ExpenseTarget, not this row's Target.
			PXUIFieldAttribute.SetVisible<CWCCExpense.batchNbr>(e.Cache, e.Row, SetupRecord.Current.ExpenseTarget=="GL");
    }

    protected virtual void _(Events.RowSelected<CWCCExpenseLines> e) {
      if (e.Row == null) {
        return;
      }

      // RefNbr is shown only when the setup target is "APBill".
      PXUIFieldAttribute.SetVisible<CWCCExpenseLines.refNbr>(e.Cache, e.Row, SetupRecord.Current.ExpenseTarget == "APBill");
			PXUIFieldAttribute.SetEnabled<CWCCExpenseLines.status>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
		}

    protected virtual void _(Events.FieldSelecting<CWCCExpenseLines.errorMsg> e) {
      if (e.Row == null) {
        return;
      }

      // The found message is also written into the cached row's ErrorMsg. A line not in "E", or
      // one with no matching log entry, keeps the value the field already had.
      CWCCExpenseLines expenseLine = (CWCCExpenseLines)e.Row;
      // Only lines in error status look up a message. The search finds error-type log entries that
      // contain both "Expense <nbr> " and "Line <nbr> ", newest first, and uses the first match.
      if (expenseLine.Status == "E") {
        PXResultset<CWCCInfoLog> rs =
          SelectFrom<CWCCInfoLog>.Where<CWCCInfoLog.logType.IsEqual<P.AsString>
            .And<CWCCInfoLog.logMessage.Contains<P.AsString>>
            .And<CWCCInfoLog.logMessage.Contains<P.AsString>>>
            .OrderBy<CWCCInfoLog.createdDateTime.Desc>.View.Select(
            this, "E", "Expense " + expenseLine.ExpenseNbr + " ", "Line " + expenseLine.LineNbr + " ");
        foreach (CWCCInfoLog infoLog in rs) {
          expenseLine.ErrorMsg = infoLog.LogMessage;
          e.ReturnValue = infoLog.LogMessage;
          break;
        }
      }
    }
  }
}
