using System;
using PX.Common;

namespace bridaZo
{


    [Serializable]
    [PXLocalizable("Messages")]
    public static class Messages
    {
        #region ExportTarget
        /// <summary>
        /// Export, import and vendor-update options each have their own "Off" value, so each
        /// setting can be turned off on its own.
        /// </summary>
        public const string EXPTARGET_OFF = "Off";
        public const string EXPTARGET_APBILL = "APBill";
        public const string EXPTARGET_GL = "GL";
        #endregion
        #region ImportTarget
        public const string INVTARGET_OFF = "Off";
        public const string INVTARGET_BILLCHECK = "Bills/Checks";
        public const string INVTARGET_QCHECK = "QuickChecks";
        #endregion
        #region VendorUpdateType
        public const string VENDUPDATE_OFF = "Off";
        public const string VENDUPDATE_CONCUR = "Concur";
        public const string VENDUPDATE_LOG = "Log";
        public const string VENDTOUPDATE_ALL = "All";
        public const string VENDTOUPDATE_CLASS = "Class";
        public const string VENDTOUPDATE_NOTCLASS = "Not Class";
        public const string VENDTOUPDATE_FLAGGED = "Flagged";
        #endregion
        #region SynchObject
        /// <summary>
        /// These codes tell the kinds of sync objects apart, so they should not be renamed once
        /// records store them.
        /// </summary>
        public const string SYNCHOBJ_EXPENSE = "EXPENSE";
        public const string SYNCHOBJ_APBILL = "APBILL";
        public const string SYNCHOBJ_CHECK = "CHECK";
        public const string SYNCHOBJ_VEND = "VENDSYNCH";
        #endregion
        #region StatusCd
        /// <summary>
        /// The short codes are stored values and the longer strings below are display labels; "F"
        /// is paired with the "Updated" label.
        /// </summary>
        public const string IMPORTSTATUS_NOTPROCESSED = "NP";
        public const string IMPORTSTATUS_PROCESSED = "P";
        public const string IMPORTSTATUS_ERROR = "E";
        public const string IMPORTSTATUS_FIXED = "F";
        public const string IMPORTSTATUS_NotProcessed = "Not Processed";
        public const string IMPORTSTATUS_Processed = "Processed";
        public const string IMPORTSTATUS_Error = "Error";
        public const string IMPORTSTATUS_Updated = "Updated";
        #endregion
        #region InfoLog
        /// <summary>
        /// One-letter codes mark each info log entry as an error or as information.
        /// </summary>
        public const string INFOLOGERROR = "E";
        public const string INFOLOGINFO = "I";
        #endregion
        #region Descriptions
        /// <summary>
        /// A document number is appended after "#" to build each description.
        /// </summary>
        public const string BatchDescr = "Concur Expense #";
        public const string InvoiceDescr = "Concur Invoice #";
        public const string PaymentDescr = "Concur Payment #";
        #endregion

        #region Errors
        public const string ExtractNotFound = "Could not determine ExtractID from CWCCExtractMap.";
        public const string GetExpenseFileFailed = "Error occurred - could not retrieve extract files.";
        /// <summary>
        /// These two messages end in a comma because more detail follows them.
        /// </summary>
        public const string GetPaymentsFailed = "Error occurred - could not retrieve Payments,";
        public const string GetBillsFailed = "Error occurred - could not retrieve AP Bills,";
        public const string UpdateVendorsFailed = "Error occurred - could not update vendors.";
        public const string LoginFailed = "A successful login could not be completed using the current configuration.";
        public const string LoginSuccess="A successful login was completed using the current configuration.";
        public const string GettingExtractIDsFailed = "Error occurred - could not retreive ExtractIDs.";
        #endregion
    }
}
