/*
 * Backs a screen for imported bills: the header comes through Bill and its lines through Lines,
 * and SetupRecord supplies the flags that decide which buttons and status fields can be edited.
 * The constructor stops the graph from opening when the license check fails. Reprocess and Set
 * Status Updated follow one path. For a bill not yet Processed, each marks the header and every
 * Error line as Updated and saves. Reprocess then also hands the bill to
 * CWCCProcessBills.CreateBills, and both actions end by re-selecting and pressing Cancel so the
 * screen shows stored data. Messages for Error lines are filled from the newest matching info-log
 * entry each time the field is read.
 */
using System.Collections;
using System.Collections.Generic;
using PX.Data;
using PX.Objects.AP;
using PX.Objects.CS;
using PX.Objects.EP;
using PX.Objects.CR;

namespace bridaZo
{  
    public partial class CWCCBillMaint : PXGraph<CWCCBillMaint, CWCCBill>
	{
        #region Ctor
        public CWCCBillMaint()
        {
			CWCCSetup cWSetup = SetupRecord.Current;
			// Throws before any data is shown when CWCCLicenseInfo reports no valid license, so
			// the screen cannot be used at all in that case.
			if (!CWCCLicenseInfo.IsTheLicenseValid(this))
            {
                throw new PXException("No valid ConCurrent license key was found, please correct.");
            }
        }

        #endregion

        #region Protected Methods
        #region Event Handlers

        protected virtual void _(Events.RowSelected<CWCCBillLines> e)
        {
            if (e.Row == null) return;
            // The == true test treats a null flag as false, so when EnableBillWriteToAP has no
            // value the Reprocess button stays disabled.
            reprocess.SetEnabled(SetupRecord.Current.EnableBillWriteToAP == true);
            // Status can be typed over directly only when EnableDirectStatusUpdate is true;
            // otherwise the field is read-only on the screen.
            PXUIFieldAttribute.SetEnabled<CWCCBillLines.status>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
        }

		/// <summary>
		/// Repeats the line handler for the header, so the button and the status field follow the
		/// same setup flags whether a header row or a line row is being drawn.
		/// </summary>
		protected virtual void _(Events.RowSelected<CWCCBill> e)
        {
            if (e.Row == null) return;
            reprocess.SetEnabled(SetupRecord.Current.EnableBillWriteToAP == true);
            PXUIFieldAttribute.SetEnabled<CWCCBill.status>(e.Cache, e.Row, SetupRecord.Current.EnableDirectStatusUpdate == true);
        }

        protected virtual void _(Events.FieldSelecting<CWCCBillLines.errorMsg> e)
        {
            if (e.Row != null)
            {
                CWCCBillLines billLine = (CWCCBillLines)e.Row;
                // Only Error lines get a message looked up; for any other status the field keeps
                // whatever value the row already holds.
                if (billLine.Status == CWCCImportStatus.Error)
                {
                    // The bill number and line number are each searched with the space that
                    // follows them, so "Line 1" does not match messages about "Line 10".
                    foreach (CWCCInfoLog infoLog in new
                        PXSelect<CWCCInfoLog, Where<CWCCInfoLog.logType, Equal<Required<CWCCInfoLog.logType>>,
                        And<CWCCInfoLog.logMessage, Contains<Required<CWCCInfoLog.logMessage>>,
                        And<CWCCInfoLog.logMessage, Contains<Required<CWCCInfoLog.logMessage>>>>>,
                        OrderBy<Desc<CWCCInfoLog.createdDateTime>>>(this).Select("E", "Bill "+billLine.BillNbr+" ", "Line "+billLine.LineNbr.ToString()+" "))
                    {
                        billLine.ErrorMsg = infoLog.LogMessage;
                        e.ReturnValue = infoLog.LogMessage;
                        break;
                    }
                }
            }
        }

        #endregion
        #endregion

        #region Public Members
        #region Data Members

        public PXSetup<CWCCSetup> SetupRecord;

        public PXSelect<CWCCBill> Bill;
        /// <summary>
        /// Lines are tied to the header through BillNbr, so Lines follows whichever bill is Current
        /// in Bill.
        /// </summary>
        public PXSelect<CWCCBillLines,
            Where<CWCCBillLines.billNbr, Equal<Current<CWCCBill.billNbr>>>> Lines;
        /// <summary>
        /// Both map views are limited to the aPBill constant of CWCCSynchObject, so only AP bill
        /// mappings are loaded.
        /// </summary>
        public PXSelect<CWCCExtractFieldMaps,
            Where<CWCCExtractFieldMaps.synchObject, Equal<CWCCSynchObject.aPBill>>> FieldMaps;
		public PXSelect<CWCCExtractMap,
					Where<CWCCExtractMap.synchObject, Equal<CWCCSynchObject.aPBill>>> ExtractMap;

        #endregion

        #region Actions
        #region Edit Doc
        public PXAction<CWCCBill> EditDoc;

        [PXButton]
        [PXUIField(DisplayName = "Edit Doc")]
        public virtual void editDoc()
        {
            // Works on the line that is current in Lines, and with no current line the button does
            // nothing. Otherwise the line's RefNbr is looked up as an AP invoice of type INV, and
            // that invoice is opened in a new window.
            CWCCBillLines rec = (CWCCBillLines)Lines.Current;

            if (rec != null)
            {
                var invoiceGraph = PXGraph.CreateInstance<APInvoiceEntry>();
                invoiceGraph.Document.Current = (APInvoice)invoiceGraph.Document.Search<APInvoice.docType, APInvoice.refNbr>("INV", rec.RefNbr);
                PXRedirectHelper.TryRedirect((PXGraph)invoiceGraph, PXRedirectHelper.WindowMode.New);
                return;
            }
        }
        #endregion

        #region Reprocess
        public PXAction<CWCCBill> reprocess;
        [PXButton(Tooltip = "Reprocess this bill")]
        [PXUIField(DisplayName = "Reprocess", MapEnableRights = PXCacheRights.Delete, MapViewRights = PXCacheRights.Delete)]
        protected virtual IEnumerable Reprocess(PXAdapter adapter)
        {
            // A Processed bill is left alone; the action then only refreshes the screen.
            if (Bill.Current.Status != CWCCImportStatus.Processed)
            {
                Bill.Current.Status = CWCCImportStatus.Updated;
                Bill.Current = Bill.Update(Bill.Current);

                // update the inbound status on any currently erred lines for this bill
                foreach (PXResult<CWCCBillLines> currLine in Lines.Select())
                {
                    CWCCBillLines billLine = (CWCCBillLines)currLine;
                    if (billLine.Status == CWCCImportStatus.Error)
                    {
                        billLine.Status = CWCCImportStatus.Updated;
                        Lines.Update(billLine);
                    }
                }

                // persist the modified records
                Actions.PressSave();

                // build a list of a single bill
                var billList = new List<CWCCBill> { Bill.Current };

                // process the list of 1 bill
                var createdBills = CWCCProcessBills.CreateBills(billList, true);
            }

            // Re-reads header and lines, and Cancel drops any cached changes, so the screen shows
            // what is stored after processing.
            Bill.Select();
            Lines.Select();
            Actions.PressCancel();
            return adapter.Get();
        }
        #endregion
        #region Set Status Updated
        public PXAction<CWCCBill> setStatusUpdated;
        [PXButton(Tooltip = "Set status of header and lines to Updated for this bill",
            OnClosingPopup = PXSpecialButtonType.Refresh)]
        [PXUIField(DisplayName = "Set Status Updated", MapEnableRights = PXCacheRights.Delete, MapViewRights = PXCacheRights.Delete)]
        protected virtual IEnumerable SetStatusUpdated(PXAdapter adapter)
        {
            // Same status reset as Reprocess but without calling CreateBills, so only the header
            // and former Error lines change, to Updated.
            if (Bill.Current.Status != CWCCImportStatus.Processed)
            {
                Bill.Current.Status = CWCCImportStatus.Updated;
                Bill.Current = Bill.Update(Bill.Current);

                foreach (PXResult<CWCCBillLines> currLine in Lines.Select())
                {
                    CWCCBillLines billLine = currLine;
                    if (billLine.Status == CWCCImportStatus.Error)
                    {
                        billLine.Status = CWCCImportStatus.Updated;
                        Lines.Update(billLine);
                    }
                }

                Actions.PressSave();
            }

            Bill.Select();
            Lines.Select();
            Actions.PressCancel();
            return adapter.Get();
        }
        #endregion

        #endregion
        #endregion
    }
}
