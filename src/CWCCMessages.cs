/*
 * Holds the fixed strings used across the integration: option values for settings, mapping and
 * synchronization kinds, import and log status values, description prefixes and user-facing result
 * and error messages. Every member is a public compile-time constant, so callers need no instance,
 * and C# copies each value into any assembly that uses it when that assembly is built. The
 * PXLocalizable attribute exposes these strings to the Acumatica localization layer for
 * translation. Some values repeat across groups, such as "Off" and "E", yet each stays a separate
 * constant.
 */
using System;
using PX.Common;

namespace bridaZo
{
    [Serializable]
    [PXLocalizable("Messages")]
    public static class CWCCMessages
    {
        /// <summary>
        /// Each setting group has its own Off value; they are equal strings, so a comparison
        /// against any one of them gives the same result.
        /// </summary>
        public const string DERIVEPERIOD_OFF = "Off";
        public const string DERIVEPERIOD_BILLSCREEN = "AP Bill Screen";
        public const string DERIVEPERIOD_DATE = "Date Value";
        /// <summary>
        /// Map kinds are upper-case words, and C# string equality is case-sensitive by default, so
        /// values compared with them must use the same case.
        /// </summary>
        public const string MAPTYPE_BRANCH = "BRANCH";
        public const string MAPTYPE_VENDOR = "VENDOR";
        public const string MAPTYPE_ACCOUNT = "ACCOUNT";
        public const string MAPTYPE_SUBACCOUNT = "SUBACCOUNT";
        public const string EXPTARGET_OFF = "Off";
        public const string EXPTARGET_APBILL = "APBill";
        public const string EXPTARGET_GL = "GL";
        public const string INVTARGET_OFF = "Off";
        public const string INVTARGET_BILLCHECK = "Bills/Checks";
        public const string INVTARGET_QCHECK = "QuickChecks";
        public const string VENDUPDATE_OFF = "Off";
        public const string VENDUPDATE_CONCUR = "Concur";
        public const string VENDUPDATE_LOG = "Log";
        public const string VENDTOUPDATE_ALL = "All";
        public const string VENDTOUPDATE_CLASS = "Class";
        public const string VENDTOUPDATE_NOTCLASS = "Not Class";
        public const string VENDTOUPDATE_FLAGGED = "Flagged";
        public const string SYNCHOBJ_EXPENSE = "EXPENSE";
        public const string SYNCHOBJ_APBILL = "APBILL";
        public const string SYNCHOBJ_CHECK = "CHECK";
        public const string SYNCHOBJ_VEND = "VENDSYNCH";
        /// <summary>
        /// These one- and two-letter status values are separate constants from the spelled-out
        /// words below, and neither set is built from the other.
        /// </summary>
        public const string IMPORTSTATUS_NOTPROCESSED = "NP";
        public const string IMPORTSTATUS_PROCESSED = "P";
        public const string IMPORTSTATUS_ERROR = "E";
        public const string IMPORTSTATUS_FIXED = "F";
        public const string IMPORTSTATUS_NotProcessed = "Not Processed";
        public const string IMPORTSTATUS_Processed = "Processed";
        public const string IMPORTSTATUS_Error = "Error";
        public const string IMPORTSTATUS_Updated = "Updated";
        /// <summary>
        /// The log kind E equals IMPORTSTATUS_ERROR in value but is declared apart, so changing one
        /// leaves the other as it is.
        /// </summary>
        public const string INFOLOGERROR = "E";
        public const string INFOLOGINFO = "I";
        /// <summary>
        /// Each prefix ends with a number sign, ready for an identifier to follow.
        /// </summary>
        public const string BatchDescr = "Concur Expense #";
        public const string InvoiceDescr = "Concur Invoice #";
        public const string PaymentDescr = "Concur Payment #";
        public const string ExtractNotFound = "Could not determine ExtractID from CWCCExtractMap.";
        public const string GetExpenseFileFailed = "Error occurred - could not retrieve extract files.";
        public const string GetPaymentsFailed = "Error occurred - could not retrieve Payments,";
        public const string GetBillsFailed = "Error occurred - could not retrieve AP Bills,";
        public const string UpdateVendorsFailed = "Error occurred - could not update vendors.";
        public const string LoginFailed = "A successful login could not be completed using the current configuration.";
        public const string LoginSuccess = "A successful login was completed using the current configuration.";
        public const string GettingExtractIDsFailed = "Error occurred - could not retreive ExtractIDs.";
        public const string RefreshTokenAcquired = "Refresh Token was obtained from Concur.";
        public const string RefreshTokenFailed = "Refresh Token was not obtained from Concur.";
    }
}
