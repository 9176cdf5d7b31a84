/*
 * Defines the stored line record that sits under a CWCCPayment header, each row holding one
 * payment's details plus a status, audit columns and a concurrency stamp. Rows are keyed by
 * PaymentNbr plus LineNbr. PaymentNbr, ExtractID and JobID come from the current CWCCPayment when
 * a line is inserted, and PXParent links each row to that header so the framework treats the lines
 * as its children. Most columns are plain text with no validation, amounts and rates included, so
 * any code doing arithmetic on them must parse them first. ErrorMsg is the one field that is never
 * written to the database.
 */
using PX.Data;
using System;

namespace bridaZo
{
    /// <summary>
    /// Serializable together with IBqlTable makes this a data access class that the framework can
    /// cache and persist. PXCacheName gives the cache the display name it shows in messages.
    /// </summary>
    [Serializable]
    [PXCacheName("CWCCPaymentLines")]
    public class CWCCPaymentLines : PX.Data.IBqlTable
    {
        #region paymentNbr
        /// <summary>
        /// First half of the compound key. PXDBDefault takes the value from the header's paymentNbr
        /// and refreshes it once the header is saved, so a number assigned to the header at persist
        /// time reaches its lines. PXParent's select finds the header whose paymentNbr equals this
        /// row's, which lets the framework reach the header from a line and remove lines together
        /// with their header.
        /// </summary>
        [PXDBString(15, IsKey = true, InputMask = "", IsUnicode = true)]
        [PXDBDefault(typeof(CWCCPayment.paymentNbr))]
        [PXParent(typeof(Select<CWCCPayment,
              Where<CWCCPayment.paymentNbr, Equal<Current<CWCCPaymentLines.paymentNbr>>>>))]
        [PXUIField(DisplayName = "Payment Nbr")]
        public virtual string PaymentNbr { get; set; }
        /// <summary>
        /// BQL field class used in queries such as the PXParent Where above. The framework binds it
        /// to the property by name, so the lowercase class and the PascalCase property must stay
        /// paired when renaming.
        /// </summary>
        public abstract class paymentNbr : PX.Data.BQL.BqlString.Field<paymentNbr> { }
        #endregion
        #region lineNbr
        [PXDBInt(IsKey = true)]
        [PXLineNbr(typeof(CWCCPayment))]
        [PXUIField(DisplayName = "Line Nbr")]
        public virtual int? LineNbr { get; set; }
        public abstract class lineNbr : PX.Data.BQL.BqlInt.Field<lineNbr> { }
        #endregion
        #region RefNbr
        /// <summary>
        /// Enabled = false keeps RefNbr read-only on screen, so its value can only come from code
        /// or import, not user entry. Nothing defaults it, so it stays null until set.
        /// </summary>
        [PXDBString(15, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Ref Nbr", Enabled = false)]
        public virtual string RefNbr { get; set; }
        public abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr> { }
        #endregion
        #region ExtractID
        /// <summary>
        /// PXDefault with another class's field reads ExtractID from the current CWCCPayment at
        /// insert time. Its default persisting check also makes the field required. If the header's
        /// ExtractID is null, the line gets null and cannot be saved.
        /// </summary>
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXDefault(typeof(CWCCPayment.extractID))]
        [PXUIField(DisplayName = "Extract ID")]
        public virtual string ExtractID { get; set; }
        public abstract class extractID : PX.Data.BQL.BqlString.Field<extractID> { }
        #endregion
        #region JobID
        /// <summary>
        /// Copied from the header's jobID only when the line is inserted. Unlike PaymentNbr, later
        /// changes to the header's JobID are not carried down to existing lines, and a null value
        /// blocks saving as with ExtractID.
        /// </summary>
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXDefault(typeof(CWCCPayment.jobID))]
        [PXUIField(DisplayName = "JobID")]
        public virtual string JobID { get; set; }
        public abstract class jobID : PX.Data.BQL.BqlString.Field<jobID> { }
        #endregion
        #region RequestKey
        /// <summary>
        /// RequestKey, RequestID and RequestName are stored as free text of up to 10, 50 and 100
        /// characters. Nothing here checks them or links them to other records.
        /// </summary>
        [PXDBString(10, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Request Key")]
        public virtual string RequestKey { get; set; }
        public abstract class requestKey : PX.Data.BQL.BqlString.Field<requestKey> { }
        #endregion
        #region RequestID
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Request ID")]
        public virtual string RequestID { get; set; }
        public abstract class requestID : PX.Data.BQL.BqlString.Field<requestID> { }
        #endregion
        #region RequestName
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Request Name")]
        public virtual string RequestName { get; set; }
        public abstract class requestName : PX.Data.BQL.BqlString.Field<requestName> { }
        #endregion
        #region VendorInvoiceNbr
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Invoice Nbr")]
        public virtual string VendorInvoiceNbr { get; set; }
        public abstract class vendorInvoiceNbr : PX.Data.BQL.BqlString.Field<vendorInvoiceNbr> { }
        #endregion
        #region PONumber
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "PONumber")]
        public virtual string PONumber { get; set; }
        public abstract class pONumber : PX.Data.BQL.BqlString.Field<pONumber> { }
        #endregion
        #region PaymentStatus
        /// <summary>
        /// PaymentStatus and PaymentMethod each hold at most six characters, and no list attribute
        /// restricts their values. Anything comparing them must match the exact stored text.
        /// </summary>
        [PXDBString(6, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Payment Status")]
        public virtual string PaymentStatus { get; set; }
        public abstract class paymentStatus : PX.Data.BQL.BqlString.Field<paymentStatus> { }
        #endregion
        #region PaymentStatusDate
        /// <summary>
        /// All date columns in this class use PXDBDate and are nullable with no default, so a
        /// missing date is null rather than a placeholder value.
        /// </summary>
        [PXDBDate()]
        [PXUIField(DisplayName = "Payment Status Date")]
        public virtual DateTime? PaymentStatusDate { get; set; }
        public abstract class paymentStatusDate : PX.Data.BQL.BqlDateTime.Field<paymentStatusDate> { }
        #endregion
        #region CheckNumber
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Check Number")]
        public virtual string CheckNumber { get; set; }
        public abstract class checkNumber : PX.Data.BQL.BqlString.Field<checkNumber> { }
        #endregion
        #region PaymentMethod
        [PXDBString(6, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Payment Method")]
        public virtual string PaymentMethod { get; set; }
        public abstract class paymentMethod : PX.Data.BQL.BqlString.Field<paymentMethod> { }
        #endregion
        #region PaymentAmount
        /// <summary>
        /// PaymentAmount is text of up to 50 characters, so sorting and comparing act on strings.
        /// For example, "100.00" sorts before "20.00". Code that totals lines must parse each value
        /// and handle text that is empty or not numeric.
        /// </summary>
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Payment Amount")]
        public virtual string PaymentAmount { get; set; }
        public abstract class paymentAmount : PX.Data.BQL.BqlString.Field<paymentAmount> { }
        #endregion
        #region AdjustmentNotes
        [PXDBString(500, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Adjustment Notes")]
        public virtual string AdjustmentNotes { get; set; }
        public abstract class adjustmentNotes : PX.Data.BQL.BqlString.Field<adjustmentNotes> { }
        #endregion
        #region VendorName
        [PXDBString(255, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Name")]
        public virtual string VendorName { get; set; }
        public abstract class vendorName : PX.Data.BQL.BqlString.Field<vendorName> { }
        #endregion
        #region VendorCode
        [PXDBString(32, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Code")]
        public virtual string VendorCode { get; set; }
        public abstract class vendorCode : PX.Data.BQL.BqlString.Field<vendorCode> { }
        #endregion
        #region VendorAddressCode
        [PXDBString(64, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Address Code")]
        public virtual string VendorAddressCode { get; set; }
        public abstract class vendorAddressCode : PX.Data.BQL.BqlString.Field<vendorAddressCode> { }
        #endregion
        #region PaymentDemandID
        [PXDBString(20, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Payment Demand ID")]
        public virtual string PaymentDemandID { get; set; }
        public abstract class paymentDemandID : PX.Data.BQL.BqlString.Field<paymentDemandID> { }
        #endregion
        #region BatchID
        [PXDBString(20, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Batch ID")]
        public virtual string BatchID { get; set; }
        public abstract class batchID : PX.Data.BQL.BqlString.Field<batchID> { }
        #endregion
        #region FundingInitiationDate
        /// <summary>
        /// The funding, return and payment initiation and settlement dates are independent columns.
        /// Nothing enforces that a settlement date falls on or after its initiation date.
        /// </summary>
        [PXDBDate()]
        [PXUIField(DisplayName = "Funding Initiation Date")]
        public virtual DateTime? FundingInitiationDate { get; set; }
        public abstract class fundingInitiationDate : PX.Data.BQL.BqlDateTime.Field<fundingInitiationDate> { }
        #endregion
        #region FundingSettlementDate
        [PXDBDate()]
        [PXUIField(DisplayName = "Funding Settlement Date")]
        public virtual DateTime? FundingSettlementDate { get; set; }
        public abstract class fundingSettlementDate : PX.Data.BQL.BqlDateTime.Field<fundingSettlementDate> { }
        #endregion
        #region ReturnInitiationDate
        [PXDBDate()]
        [PXUIField(DisplayName = "Return Initiation Date")]
        public virtual DateTime? ReturnInitiationDate { get; set; }
        public abstract class returnInitiationDate : PX.Data.BQL.BqlDateTime.Field<returnInitiationDate> { }
        #endregion
        #region ReturnSettlementDate
        [PXDBDate()]
        [PXUIField(DisplayName = "Return Settlement Date")]
        public virtual DateTime? ReturnSettlementDate { get; set; }
        public abstract class returnSettlementDate : PX.Data.BQL.BqlDateTime.Field<returnSettlementDate> { }
        #endregion
        #region PaymentInitiationDate
        [PXDBDate()]
        [PXUIField(DisplayName = "Payment Initiation Date")]
        public virtual DateTime? PaymentInitiationDate { get; set; }
        public abstract class paymentInitiationDate : PX.Data.BQL.BqlDateTime.Field<paymentInitiationDate> { }
        #endregion
        #region PaymentSettlementDate
        [PXDBDate()]
        [PXUIField(DisplayName = "Payment Settlement Date")]
        public virtual DateTime? PaymentSettlementDate { get; set; }
        public abstract class paymentSettlementDate : PX.Data.BQL.BqlDateTime.Field<paymentSettlementDate> { }
        #endregion
        #region CashAccountCode
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Cash Account Code")]
        public virtual string CashAccountCode { get; set; }
        public abstract class cashAccountCode : PX.Data.BQL.BqlString.Field<cashAccountCode> { }
        #endregion
        #region LiabilityAccountCode
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Liability Account Code")]
        public virtual string LiabilityAccountCode { get; set; }
        public abstract class liabilityAccountCode : PX.Data.BQL.BqlString.Field<liabilityAccountCode> { }
        #endregion
        #region FundingSourceRef
        [PXDBString(200, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Funding Source Ref")]
        public virtual string FundingSourceRef { get; set; }
        public abstract class fundingSourceRef : PX.Data.BQL.BqlString.Field<fundingSourceRef> { }
        #endregion
        #region FundingRequestReference
        [PXDBString(200, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Funding Request Reference")]
        public virtual string FundingRequestReference { get; set; }
        public abstract class fundingRequestReference : PX.Data.BQL.BqlString.Field<fundingRequestReference> { }
        #endregion
        #region PaymentProviderMethod
        [PXDBString(30, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Payment Provider Method")]
        public virtual string PaymentProviderMethod { get; set; }
        public abstract class paymentProviderMethod : PX.Data.BQL.BqlString.Field<paymentProviderMethod> { }
        #endregion
        #region ThirdPartyRef
        [PXDBString(510, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Third Party Ref")]
        public virtual string ThirdPartyRef { get; set; }
        public abstract class thirdPartyRef : PX.Data.BQL.BqlString.Field<thirdPartyRef> { }
        #endregion
        #region InvoiceCurrency
        /// <summary>
        /// The three currency columns hold at most three characters, enough for codes such as USD.
        /// No lookup ties them to a currency table.
        /// </summary>
        [PXDBString(3, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Invoice Currency")]
        public virtual string InvoiceCurrency { get; set; }
        public abstract class invoiceCurrency : PX.Data.BQL.BqlString.Field<invoiceCurrency> { }
        #endregion
        #region FundingCurrency
        [PXDBString(3, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Funding Currency")]
        public virtual string FundingCurrency { get; set; }
        public abstract class fundingCurrency : PX.Data.BQL.BqlString.Field<fundingCurrency> { }
        #endregion
        #region PaymentCurrency
        [PXDBString(3, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Payment Currency")]
        public virtual string PaymentCurrency { get; set; }
        public abstract class paymentCurrency : PX.Data.BQL.BqlString.Field<paymentCurrency> { }
        #endregion
        #region ForeignExchangeRate
        /// <summary>
        /// ForeignExchangeRate is also text, so converting it to a number depends on the separators
        /// used in the stored string. A culture with a different decimal separator can parse "1.25"
        /// differently.
        /// </summary>
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Foreign Exchange Rate")]
        public virtual string ForeignExchangeRate { get; set; }
        public abstract class foreignExchangeRate : PX.Data.BQL.BqlString.Field<foreignExchangeRate> { }
        #endregion
        #region Status
        /// <summary>
        /// Status holds up to ten characters and, unlike RefNbr and ErrorMsg, is left editable on
        /// screen. CWCCImportStatus sits on it alongside the database binding.
        /// </summary>
        [CWCCImportStatus()]
        [PXDBString(10, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Status")]
        public virtual string Status { get; set; }
        public abstract class status : PX.Data.BQL.BqlString.Field<status> { }
        #endregion
        #region Branch
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Branch")]
        public virtual string Branch { get; set; }
        public abstract class branch : PX.Data.BQL.BqlString.Field<branch> { }
        #endregion
        #region ErrorMsg
        /// <summary>
        /// PXString instead of PXDBString makes ErrorMsg unbound. It lives only in the cache and is
        /// gone when the record is read again. Any message it should show must be set during the
        /// current request, and it is never persisted by a save.
        /// </summary>
        [PXString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Error Msg", Enabled = false)]
        public virtual string ErrorMsg { get; set; }
        public abstract class errorMsg : PX.Data.BQL.BqlString.Field<errorMsg> { }
        #endregion
        #region CreatedDateTime
        /// <summary>
        /// The six audit fields are filled by the framework on insert and on each update. Values
        /// assigned by hand are replaced when the row is saved.
        /// </summary>
        [PXDBCreatedDateTime()]
        public virtual DateTime? CreatedDateTime { get; set; }
        public abstract class createdDateTime : PX.Data.BQL.BqlDateTime.Field<createdDateTime> { }
        #endregion
        #region CreatedByID
        [PXDBCreatedByID()]
        public virtual Guid? CreatedByID { get; set; }
        public abstract class createdByID : PX.Data.BQL.BqlGuid.Field<createdByID> { }
        #endregion
        #region CreatedByScreenID
        [PXDBCreatedByScreenID()]
        public virtual string CreatedByScreenID { get; set; }
        public abstract class createdByScreenID : PX.Data.BQL.BqlString.Field<createdByScreenID> { }
        #endregion
        #region LastModifiedDateTime
        [PXDBLastModifiedDateTime()]
        public virtual DateTime? LastModifiedDateTime { get; set; }
        public abstract class lastModifiedDateTime : PX.Data.BQL.BqlDateTime.Field<lastModifiedDateTime> { }
        #endregion
        #region LastModifiedByID
        [PXDBLastModifiedByID()]
        public virtual Guid? LastModifiedByID { get; set; }
        public abstract class lastModifiedByID : PX.Data.BQL.BqlGuid.Field<lastModifiedByID> { }
        #endregion
        #region LastModifiedByScreenID
        [PXDBLastModifiedByScreenID()]
        public virtual string LastModifiedByScreenID { get; set; }
        public abstract class lastModifiedByScreenID : PX.Data.BQL.BqlString.Field<lastModifiedByScreenID> { }
        #endregion
        #region Noteid
        /// <summary>
        /// PXNote gives each record a note identifier that links notes and attached files to it.
        /// The framework assigns the identifier, so code should not set it.
        /// </summary>
        [PXNote()]
        public virtual Guid? Noteid { get; set; }
        public abstract class noteid : PX.Data.BQL.BqlGuid.Field<noteid> { }
        #endregion
        #region Tstamp
        /// <summary>
        /// The framework compares the timestamp on update and rejects the save if another process
        /// changed the row after it was read. This prevents one user's edits from silently
        /// overwriting another's.
        /// </summary>
        [PXDBTimestamp()]
        [PXUIField(DisplayName = "Tstamp")]
        public virtual byte[] Tstamp { get; set; }
        public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp> { }
        #endregion
    }
}
