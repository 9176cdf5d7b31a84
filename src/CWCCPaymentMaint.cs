/*
 * Maintains CWCCPayment records and their lines, and resets or reruns payments whose status is not
 * "P". The constructor reads the setup record and refuses to build the graph when the license
 * check fails. Row-selected handlers enable the two reprocess actions and several header fields
 * according to two setup flags. For lines with status "E", the error message is read from the info
 * log. Reprocess resets statuses and saves like Set Status Updated, then builds AP payments or
 * quick checks through CWCCProcessPayments, depending on the setup's InvoiceTarget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PX.Objects.GL;
using PX.Objects.AP;
using PX.Objects.CR;
using PX.Objects.CT;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using PX.Objects.PM;

namespace bridaZo
{
  //the APCheck specific graph
  public class CWCCPaymentMaint : PXGraph<CWCCPaymentMaint,CWCCPayment>
	{
      public PXSelect<CWCCPayment> Payment;
      /// <summary>
      /// Line rows follow the current header through its PaymentNbr, so Lines.Select in the actions
      /// touches only lines of the displayed payment.
      /// </summary>
      public PXSelect<CWCCPaymentLines, Where<CWCCPaymentLines.paymentNbr, Equal<Current<CWCCPayment.paymentNbr>>>> Lines;
      public PXSelect<CWCCExtractFieldMaps, Where<CWCCExtractFieldMaps.synchObject, Equal<CWCCSynchObject.check>>> FieldMaps;
      public PXSelect<CWCCExtractMap, Where<CWCCExtractMap.synchObject, Equal<CWCCSynchObject.check>>> ExtractMap;
      //setup
      public PXSetup<CWCCSetup> SetupRecord; 
      public PXAction<CWCCPayment> EditDoc;
      public PXAction<CWCCPayment> setReprocess;
      public PXAction<CWCCPayment> reprocess;

    public CWCCPaymentMaint()
    {
      var settings = SetupRecord.Current;
      if (!CWCCLicenseInfo.IsTheLicenseValid(this))
      {
        throw new PXException("No valid ConCurrent license key was found, please correct.");
      }
    }

    protected virtual void _(Events.RowSelected<CWCCPayment> e)
    {
      if (e.Row == null) return;
      // The comparison with true treats a null setup flag as false, so both actions stay disabled
      // unless check writing to AP is switched on and the payment status is not "P".
      reprocess.SetEnabled((e.Row.Status != "P") && SetupRecord.Current.EnableCheckWriteToAP == true);
      setReprocess.SetEnabled((e.Row.Status != "P") && SetupRecord.Current.EnableCheckWriteToAP == true);
      // These header fields can be edited only when direct status updates are enabled in setup;
      // with a null flag they stay read-only.
      PXUIFieldAttribute.SetEnabled<CWCCPayment.status>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate==true);
      PXUIFieldAttribute.SetEnabled<CWCCPayment.jobID>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate==true);
      PXUIFieldAttribute.SetEnabled<CWCCPayment.extractID>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
      PXUIFieldAttribute.SetEnabled<CWCCPayment.jobDate>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
      PXUIFieldAttribute.SetEnabled<CWCCPayment.pulledFromConcurDate>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
      PXUIFieldAttribute.SetEnabled<CWCCPayment.paymentCount>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
    }

    protected virtual void _(Events.RowSelected<CWCCPaymentLines> e)
    {
      if (e.Row == null) return;
      PXUIFieldAttribute.SetEnabled<CWCCPayment.status>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
    }
    
    protected virtual void _(Events.FieldSelecting<CWCCPaymentLines.errorMsg> e)
    {
      if (e.Row == null) return;
      CWCCPaymentLines payLine = (CWCCPaymentLines)e.Row;
      if (payLine.Status == "E")
      {
        // Shows the newest error log whose message holds both "PmtNbr <payment> " and "Line <line>"
        // for this line, the line number not followed by another digit, so "Line 1" skips messages
        // about "Line 10". The break keeps only the first such row, which is the latest because of
        // the descending order.
        foreach (CWCCInfoLog infoLog in SelectFrom<CWCCInfoLog>.
          Where<CWCCInfoLog.logType.IsEqual<P.AsString>.
            And<CWCCInfoLog.logMessage.Contains<P.AsString>>.
            And<CWCCInfoLog.logMessage.Contains<P.AsString>>>.
          OrderBy<CWCCInfoLog.createdDateTime.Desc>.View.Select(this, "E", "PmtNbr " + payLine.PaymentNbr + " ", "Line " + payLine.LineNbr.ToString()))
          {
              if (System.Text.RegularExpressions.Regex.IsMatch(infoLog.LogMessage, "Line " + payLine.LineNbr + @"\d")) continue;
              // The message is also stored on the row itself, so the cached line carries the text
              // as well as the displayed value.
              payLine.ErrorMsg = infoLog.LogMessage;
              e.ReturnValue = infoLog.LogMessage;
              break;
          }
      }
    }
         
    [PXUIField(DisplayName = "Edit Doc")]
    [PXButton]
    public virtual void editDoc()
    {
      // With no line selected the button does nothing.
      if (Lines.Current == null) return;

      APPaymentEntry graph = PXGraph.CreateInstance <APPaymentEntry>();
      // The AP document is looked up with doc type "CHK" and the line's RefNbr, then opened in a
      // new window through the redirect helper.
      graph.Document.Current = graph.Document.Search<APPayment.docType, APPayment.refNbr>("CHK", Lines.Current.RefNbr);
      PXRedirectHelper.TryRedirect(graph, PXRedirectHelper.WindowMode.NewWindow);
    }

    [PXUIField(DisplayName = "Set Status Updated", MapEnableRights = PXCacheRights.Insert, MapViewRights = PXCacheRights.Insert)]
    [PXButton(Tooltip = "Sets this payment synch to be reprocessed")]
    protected virtual IEnumerable SetReprocess(PXAdapter adapter)
    {
      if (Payment.Current.Status != "P")
      {
        // Only the header and the lines in status "E" move to "F"; lines in any other status keep
        // theirs.
        Payment.Current.Status = "F";
        Payment.Current = Payment.Update(Payment.Current);
        foreach (CWCCPaymentLines payLine in Lines.Select())
        {
          if (payLine.Status == "E")
          {
            payLine.Status = "F";
            Lines.Update(payLine);
          }
        }
        // One save persists the header and line changes together.
        Actions.PressSave();
      }
      return adapter.Get();
    }

    [PXUIField(DisplayName = "Reprocess", MapEnableRights = PXCacheRights.Insert, MapViewRights = PXCacheRights.Insert)]
    [PXButton(Tooltip = "Reprocess this payment sync now")]
    protected virtual IEnumerable Reprocess(PXAdapter adapter)
    {
      if (Payment.Current.Status != "P")
      {
        Payment.Current.Status = "F";
        Payment.Current = Payment.Update(Payment.Current);
        foreach (CWCCPaymentLines payLine in Lines.Select())
        {
          if (payLine.Status == "E")
          {
            payLine.Status = "F";
            Lines.Update(payLine);
          }
        }
        // Saving comes before document creation, so the reset statuses are stored even if creation
        // later fails or nothing is created.
        Actions.PressSave();

        // The creation methods take a list, so the single current payment is wrapped in one.
        List<CWCCPayment> pmts = new List<CWCCPayment> {
        Payment.Current
         };

        CWCCProcessPayments pmtGraph = PXGraph.CreateInstance<CWCCProcessPayments>();

        // InvoiceTarget is read from the new processing graph's own setup. "BILLCHECK" creates AP
        // payments and "QCHECK" creates quick checks.
        switch (pmtGraph.Setup.Current.InvoiceTarget) 
        { 
          
         case "BILLCHECK":
           List<APPayment> newAp = CWCCProcessPayments.CreatePmts(pmts, pmtGraph);
           break;

          case "QCHECK":
            List<APQuickCheck> newPmt = CWCCProcessPayments.CreateQChecks(pmts, pmtGraph);
            break;

          default:
           // Any other target, null included, only writes an info log entry, and the payment stays
           // in status "F" from the earlier save.
           CWCCLogEntry.AddLog("ReProcess", " No Expense docs created - check PaymentTarget settings.", "I", "CHECK");
          break;
        }
      }
      // Returning the adapter's records keeps the current payment shown after the action.
      return adapter.Get();
    }

  }
}
