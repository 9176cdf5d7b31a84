/*
 * Defines one detail line of a CWCCBill. Each line holds vendor, remit-to, invoice, line-item,
 * journal, employee and project data, keyed by the header's bill number plus a line number. When a
 * line is inserted, the framework fills the key and two other fields from the current CWCCBill,
 * and PXParent ties each line to its header. Nearly every value is kept as Unicode text, including
 * amounts, quantities and dates of period. Status, group and error fields are shown but can't be
 * edited on screen.
 */
using System;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;

namespace bridaZo
{
   /// <summary>
   /// Serializable lets the framework keep row instances in session state between requests;
   /// PXCacheName supplies the name shown for this cache in messages and generic screens.
   /// </summary>
   [Serializable]
    [PXCacheName("CWCCBillLines")]
    public class CWCCBillLines : IBqlTable
    {
        #region BillNbr
        /// <summary>
        /// Each nested abstract class is the BQL handle of the property that follows it, used in
        /// queries and attribute arguments such as the parent select below; the handle must stay
        /// paired with its property, differing only in the case of the first letter.
        /// </summary>
        public abstract class billNbr : PX.Data.BQL.BqlString.Field<billNbr> { }
        /// <summary>
        /// PXDBDefault copies CWCCBill.BillNbr into this field when the line is inserted and again
        /// when the header is saved, so a header number assigned only at save time still reaches
        /// its lines. The PXParent select matches headers on this field from the current line,
        /// which lets deleting a header remove its lines too.
        /// </summary>
        [PXDBString(15, IsKey = true, InputMask = "", IsUnicode = true)]
        [PXDBDefault(typeof(CWCCBill.billNbr))]
        [PXParent(typeof(SelectFrom<CWCCBill>.Where<CWCCBill.billNbr.IsEqual<CWCCBillLines.billNbr.FromCurrent>>))]
        [PXUIField(DisplayName = "Bill Nbr")]
        public virtual string BillNbr { get; set; }
        #endregion
        #region LineNbr
        /// <summary>
        /// LineNbr is a nullable int key; with BillNbr it must identify exactly one row.
        /// </summary>
        public abstract class lineNbr : PX.Data.BQL.BqlInt.Field<lineNbr> { }
        /// <summary>
        /// PXLineNbr fills this number when a line is inserted, tied to the CWCCBill header, so
        /// code that creates lines does not set it itself.
        /// </summary>
        [PXDBInt(IsKey = true)]
        [PXLineNbr(typeof(CWCCBill))]
        [PXUIField(DisplayName = "Line Nbr")]
        public virtual int? LineNbr { get; set; }
        #endregion
        #region ExtractID
        /// <summary>
        /// ExtractID is copied from the header rather than entered per line.
        /// </summary>
        public abstract class extractID : PX.Data.BQL.BqlString.Field<extractID> { }
        /// <summary>
        /// PXDefault takes ExtractID from the CWCCBill current in its cache at the moment the line
        /// is inserted. Unlike BillNbr, it is not refreshed later, so changing the header's value
        /// afterwards leaves existing lines as they were. PXDefault also rejects a null value on
        /// save, so a line whose header has no ExtractID can't be saved.
        /// </summary>
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXDefault(typeof(CWCCBill.extractID))]
        [PXUIField(DisplayName = "Extract ID")]
        public virtual string ExtractID { get; set; }
        #endregion
        #region Jobid
        /// <summary>
        /// The property is spelled Jobid while the header field is jobID; BQL on this table must
        /// use jobid.
        /// </summary>
        public abstract class jobid : PX.Data.BQL.BqlString.Field<jobid> { }
        /// <summary>
        /// Same defaulting and save-time null check as ExtractID, but the value comes from
        /// CWCCBill.jobID when the line is inserted.
        /// </summary>
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXDefault(typeof(CWCCBill.jobID))]
        [PXUIField(DisplayName = "Jobid")]
        public virtual string Jobid { get; set; }
        #endregion
        #region Status
        /// <summary>
        /// Status holds a code of up to ten characters.
        /// </summary>
        public abstract class status : PX.Data.BQL.BqlString.Field<status> { }
        /// <summary>
        /// CWCCImportStatus governs the allowed values. Enabled = false only disables the field on
        /// screen, so code can still change it.
        /// </summary>
        [PXDBString(10, InputMask = "", IsUnicode = true)]
        [CWCCImportStatus()]
        [PXUIField(DisplayName = "Status", Enabled = false)]
        public virtual string Status { get; set; }
        #endregion
        #region BatchDate
        public abstract class batchDate : PX.Data.BQL.BqlDateTime.Field<batchDate> { }
        /// <summary>
        /// PXDBDate with its default settings keeps only the date part. For example, a value of
        /// 14:30 on some day is saved as midnight of that day; the same holds for the other date
        /// fields below.
        /// </summary>
        [PXDBDate()]
        [PXUIField(DisplayName = "Batch Date")]
        public virtual DateTime? BatchDate { get; set; }
        #endregion
        #region VendorName
        /// <summary>
        /// Vendor name and code are plain text on each line, with no selector or lookup against
        /// vendor records. Two lines of the same bill may therefore carry different vendors.
        /// </summary>
        public abstract class vendorName : PX.Data.BQL.BqlString.Field<vendorName> { }
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Name")]
        public virtual string VendorName { get; set; }
        #endregion
        #region VendorCode
        public abstract class vendorCode : PX.Data.BQL.BqlString.Field<vendorCode> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Code")]
        public virtual string VendorCode { get; set; }
        #endregion
        #region VendorRemitAddrCode
        /// <summary>
        /// The remit-to code and the address, city, state, zip, country and tax ID fields that
        /// follow are free text. Nothing here checks them, and their limits differ: 100 for address
        /// lines and city, 10 for state, 20 for zip, country and tax ID.
        /// </summary>
        public abstract class vendorRemitAddrCode : PX.Data.BQL.BqlString.Field<vendorRemitAddrCode> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit Addr Code")]
        public virtual string VendorRemitAddrCode { get; set; }
        #endregion
        #region VendorRemitAddr1
        public abstract class vendorRemitAddr1 : PX.Data.BQL.BqlString.Field<vendorRemitAddr1> { }
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit Addr1")]
        public virtual string VendorRemitAddr1 { get; set; }
        #endregion
        #region VendorRemitAddr2
        public abstract class vendorRemitAddr2 : PX.Data.BQL.BqlString.Field<vendorRemitAddr2> { }
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit Addr2")]
        public virtual string VendorRemitAddr2 { get; set; }
        #endregion
        #region VendorRemitAddr3
        public abstract class vendorRemitAddr3 : PX.Data.BQL.BqlString.Field<vendorRemitAddr3> { }
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit Addr3")]
        public virtual string VendorRemitAddr3 { get; set; }
        #endregion
        #region VendorRemitToCity
        public abstract class vendorRemitToCity : PX.Data.BQL.BqlString.Field<vendorRemitToCity> { }
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit To City")]
        public virtual string VendorRemitToCity { get; set; }
        #endregion
        #region VendorRemitToState
        public abstract class vendorRemitToState : PX.Data.BQL.BqlString.Field<vendorRemitToState> { }
        [PXDBString(10, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit To State")]
        public virtual string VendorRemitToState { get; set; }
        #endregion
        #region VendorRemitToZip
        public abstract class vendorRemitToZip : PX.Data.BQL.BqlString.Field<vendorRemitToZip> { }
        [PXDBString(20, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit To Zip")]
        public virtual string VendorRemitToZip { get; set; }
        #endregion
        #region VendorRemitToCountry
        public abstract class vendorRemitToCountry : PX.Data.BQL.BqlString.Field<vendorRemitToCountry> { }
        [PXDBString(20, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit To Country")]
        public virtual string VendorRemitToCountry { get; set; }
        #endregion
        #region VendorRemitToTaxID
        public abstract class vendorRemitToTaxID : PX.Data.BQL.BqlString.Field<vendorRemitToTaxID> { }
        [PXDBString(20, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Remit To Tax ID")]
        public virtual string VendorRemitToTaxID { get; set; }
        #endregion
        #region RequestKey
        /// <summary>
        /// RequestKey and RequestID are separate columns with separate limits of 10 and 50
        /// characters; neither is part of the key, so several lines may share them.
        /// </summary>
        public abstract class requestKey : PX.Data.BQL.BqlString.Field<requestKey> { }
        [PXDBString(10, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Request Key")]
        public virtual string RequestKey { get; set; }
        #endregion
        #region PaymentMethodType
        /// <summary>
        /// PaymentMethodType is text with no list of allowed values, so any string up to 50
        /// characters is accepted.
        /// </summary>
        public abstract class paymentMethodType : PX.Data.BQL.BqlString.Field<paymentMethodType> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Payment Method Type")]
        public virtual string PaymentMethodType { get; set; }
        #endregion
        #region InvoiceReceivedDate
        public abstract class invoiceReceivedDate : PX.Data.BQL.BqlDateTime.Field<invoiceReceivedDate> { }
        [PXDBDate()]
        [PXUIField(DisplayName = "Invoice Received Date")]
        public virtual DateTime? InvoiceReceivedDate { get; set; }
        #endregion
        #region RequestID
        public abstract class requestID : PX.Data.BQL.BqlString.Field<requestID> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Request ID")]
        public virtual string RequestID { get; set; }
        #endregion
        #region Title
        public abstract class title : PX.Data.BQL.BqlString.Field<title> { }
        [PXDBString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Title")]
        public virtual string Title { get; set; }
        #endregion
        #region VendorInvoiceNbr
        public abstract class vendorInvoiceNbr : PX.Data.BQL.BqlString.Field<vendorInvoiceNbr> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Vendor Invoice Nbr")]
        public virtual string VendorInvoiceNbr { get; set; }
        #endregion
        #region InvoiceDate
        public abstract class invoiceDate : PX.Data.BQL.BqlDateTime.Field<invoiceDate> { }
        [PXDBDate()]
        [PXUIField(DisplayName = "Invoice Date")]
        public virtual DateTime? InvoiceDate { get; set; }
        #endregion
        #region Period
        /// <summary>
        /// Period is text of at most six characters, with no format check here; ordering by it is
        /// by characters, not by date.
        /// </summary>
        public abstract class period : PX.Data.BQL.BqlString.Field<period> { }
        [PXDBString(6, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Period")]
        public virtual string Period { get; set; }
        #endregion
        #region SubmitDate
        public abstract class submitDate : PX.Data.BQL.BqlDateTime.Field<submitDate> { }
        [PXDBDate()]
        [PXUIField(DisplayName = "Submit Date")]
        public virtual DateTime? SubmitDate { get; set; }
        #endregion
        #region InvoiceAmount
        /// <summary>
        /// InvoiceAmount and the other amount, quantity, price and tax fields below are strings,
        /// not decimals. Nothing here checks that they hold numbers, and any sum must parse them
        /// first. Sorting by them compares characters, so "100.00" comes before "20.00".
        /// </summary>
        public abstract class invoiceAmount : PX.Data.BQL.BqlString.Field<invoiceAmount> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Invoice Amount")]
        public virtual string InvoiceAmount { get; set; }
        #endregion
        #region TotalAmount
        public abstract class totalAmount : PX.Data.BQL.BqlString.Field<totalAmount> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Total Amount")]
        public virtual string TotalAmount { get; set; }
        #endregion
        #region TotalApprovedAmount
        public abstract class totalApprovedAmount : PX.Data.BQL.BqlString.Field<totalApprovedAmount> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Total Approved Amount")]
        public virtual string TotalApprovedAmount { get; set; }
        #endregion
        #region RequestShippingAmount
        public abstract class requestShippingAmount : PX.Data.BQL.BqlString.Field<requestShippingAmount> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Request Shipping Amount")]
        public virtual string RequestShippingAmount { get; set; }
        #endregion
        #region RequestTaxAmount
        public abstract class requestTaxAmount : PX.Data.BQL.BqlString.Field<requestTaxAmount> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Request Tax Amount")]
        public virtual string RequestTaxAmount { get; set; }
        #endregion
        #region PaymentDueDate
        public abstract class paymentDueDate : PX.Data.BQL.BqlDateTime.Field<paymentDueDate> { }
        [PXDBDate()]
        [PXUIField(DisplayName = "Payment Due Date")]
        public virtual DateTime? PaymentDueDate { get; set; }
        #endregion
        #region RequestedCurrency
        /// <summary>
        /// RequestedCurrency is free text of up to ten characters, not linked to a currency record.
        /// </summary>
        public abstract class requestedCurrency : PX.Data.BQL.BqlString.Field<requestedCurrency> { }
        [PXDBString(10, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Requested Currency")]
        public virtual string RequestedCurrency { get; set; }
        #endregion
        #region LineExpenseTypeCode
        public abstract class lineExpenseTypeCode : PX.Data.BQL.BqlString.Field<lineExpenseTypeCode> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Line Expense Type Code")]
        public virtual string LineExpenseTypeCode { get; set; }
        #endregion
        #region LineItemSequenceOrder
        /// <summary>
        /// LineItemSequenceOrder is text and is separate from LineNbr, which alone fixes the key.
        /// Sorting by it compares characters, so "10" comes before "9".
        /// </summary>
        public abstract class lineItemSequenceOrder : PX.Data.BQL.BqlString.Field<lineItemSequenceOrder> { }
        [PXDBString(10, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Line Item Sequence Order")]
        public virtual string LineItemSequenceOrder { get; set; }
        #endregion
        #region LineItemQuantity
        public abstract class lineItemQuantity : PX.Data.BQL.BqlString.Field<lineItemQuantity> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Line Item Quantity")]
        public virtual string LineItemQuantity { get; set; }
        #endregion
        #region LineItemDescription
        public abstract class lineItemDescription : PX.Data.BQL.BqlString.Field<lineItemDescription> { }
        [PXDBString(200, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Line Item Description")]
        public virtual string LineItemDescription { get; set; }
        #endregion
        #region LineItemUnitPrice
        public abstract class lineItemUnitPrice : PX.Data.BQL.BqlString.Field<lineItemUnitPrice> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Line Item Unit Price")]
        public virtual string LineItemUnitPrice { get; set; }
        #endregion
        #region LineItemTotal
        public abstract class lineItemTotal : PX.Data.BQL.BqlString.Field<lineItemTotal> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Line Item Total")]
        public virtual string LineItemTotal { get; set; }
        #endregion
        #region LineItemTax
        public abstract class lineItemTax : PX.Data.BQL.BqlString.Field<lineItemTax> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Line Item Tax")]
        public virtual string LineItemTax { get; set; }
        #endregion
        #region JournalAccountCode
        /// <summary>
        /// JournalAccountCode and SubAccount are text codes with no selector, so they are not
        /// checked against account records when a line is saved.
        /// </summary>
        public abstract class journalAccountCode : PX.Data.BQL.BqlString.Field<journalAccountCode> { }
        [PXDBString(20, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Journal Account Code")]
        public virtual string JournalAccountCode { get; set; }
        #endregion
        #region JournalAmount
        public abstract class journalAmount : PX.Data.BQL.BqlString.Field<journalAmount> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Journal Amount")]
        public virtual string JournalAmount { get; set; }
        #endregion
        #region JournalGrossAmount
        public abstract class journalGrossAmount : PX.Data.BQL.BqlString.Field<journalGrossAmount> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Journal Gross Amount")]
        public virtual string JournalGrossAmount { get; set; }
        #endregion
        #region Drcr
        /// <summary>
        /// Drcr is text of up to ten characters; no list of allowed values is declared here.
        /// </summary>
        public abstract class drcr : PX.Data.BQL.BqlString.Field<drcr> { }
        [PXDBString(10, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Drcr")]
        public virtual string Drcr { get; set; }
        #endregion
        #region EmployeeID
        /// <summary>
        /// The employee ID and names are text copied onto each line and not looked up against
        /// employee records.
        /// </summary>
        public abstract class employeeID : PX.Data.BQL.BqlString.Field<employeeID> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Employee ID")]
        public virtual string EmployeeID { get; set; }
        #endregion
        #region EmployeeFirstName
        public abstract class employeeFirstName : PX.Data.BQL.BqlString.Field<employeeFirstName> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Employee First Name")]
        public virtual string EmployeeFirstName { get; set; }
        #endregion
        #region EmployeeLastName
        public abstract class employeeLastName : PX.Data.BQL.BqlString.Field<employeeLastName> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Employee Last Name")]
        public virtual string EmployeeLastName { get; set; }
        #endregion
        #region SubAccount
        public abstract class subAccount : PX.Data.BQL.BqlString.Field<subAccount> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Sub Account")]
        public virtual string SubAccount { get; set; }
        #endregion
        #region CustomApproval
        /// <summary>
        /// CustomApproval is free text of up to 50 characters.
        /// </summary>
        public abstract class customApproval : PX.Data.BQL.BqlString.Field<customApproval> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Custom Approval")]
        public virtual string CustomApproval { get; set; }
        #endregion
        #region GroupNbr
        /// <summary>
        /// GroupNbr is an integer with no default, disabled on screen, so it stays null until code
        /// assigns it.
        /// </summary>
        public abstract class groupNbr : PX.Data.BQL.BqlInt.Field<groupNbr> { }
        [PXDBInt()]
        [PXUIField(DisplayName = "Group", Enabled = false)]
        public virtual int? GroupNbr { get; set; }
        #endregion
        #region RefNbr
        public abstract class refNbr : PX.Data.BQL.BqlString.Field<refNbr> { }
        /// <summary>
        /// The label calls this the AP bill number. It shares BillNbr's 15-character length but is
        /// not part of the key, and nothing here links it to another record, so it can be null or
        /// repeated across lines.
        /// </summary>
        [PXDBString(15, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "AP Bill Nbr")]
        public virtual string RefNbr { get; set; }
        #endregion
        #region Branch
        /// <summary>
        /// Branch, Project and ProjectTask are text codes without selectors, so their values are
        /// not checked against existing records.
        /// </summary>
        public abstract class branch : PX.Data.BQL.BqlString.Field<branch> { }
        [PXDBString(50, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Branch")]
        public virtual string Branch { get; set; }
        #endregion
        #region Project
        public abstract class project : PX.Data.BQL.BqlString.Field<project> { }
        [PXDBString(30, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Project")]
        public virtual string Project { get; set; }
        #endregion
        #region ProjectTask
        public abstract class projectTask : PX.Data.BQL.BqlString.Field<projectTask> { }
        [PXDBString(30, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Task")]
        public virtual string ProjectTask { get; set; }
        #endregion
        #region ErrorMsg
        public abstract class errorMsg : PX.Data.BQL.BqlString.Field<errorMsg> { }
        /// <summary>
        /// PXString, unlike the other string fields, is not bound to a column. The message lives
        /// only in the cache and is gone once the row is read back from the database. It is
        /// disabled on screen.
        /// </summary>
        [PXString(100, InputMask = "", IsUnicode = true)]
        [PXUIField(DisplayName = "Error Msg", Enabled = false)]
        public virtual string ErrorMsg { get; set; }
        #endregion
        #region CreatedDateTime
        /// <summary>
        /// The framework fills the created fields on insert and the last-modified fields on every
        /// update. Code should not set them, and they carry no UI attribute.
        /// </summary>
        public abstract class createdDateTime : PX.Data.BQL.BqlDateTime.Field<createdDateTime> { }
        [PXDBCreatedDateTime()]
        public virtual DateTime? CreatedDateTime { get; set; }
        #endregion
        #region CreatedByID
        public abstract class createdByID : PX.Data.BQL.BqlGuid.Field<createdByID> { }
        [PXDBCreatedByID()]
        public virtual Guid? CreatedByID { get; set; }
        #endregion
        #region CreatedByScreenID
        public abstract class createdByScreenID : PX.Data.BQL.BqlString.Field<createdByScreenID> { }
        [PXDBCreatedByScreenID()]
        public virtual string CreatedByScreenID { get; set; }
        #endregion
        #region LastModifiedDateTime
        public abstract class lastModifiedDateTime : PX.Data.BQL.BqlDateTime.Field<lastModifiedDateTime> { }
        [PXDBLastModifiedDateTime()]
        public virtual DateTime? LastModifiedDateTime { get; set; }
        #endregion
        #region LastModifiedByID
        public abstract class lastModifiedByID : PX.Data.BQL.BqlGuid.Field<lastModifiedByID> { }
        [PXDBLastModifiedByID()]
        public virtual Guid? LastModifiedByID { get; set; }
        #endregion
        #region LastModifiedByScreenID
        public abstract class lastModifiedByScreenID : PX.Data.BQL.BqlString.Field<lastModifiedByScreenID> { }
        [PXDBLastModifiedByScreenID()]
        public virtual string LastModifiedByScreenID { get; set; }
        #endregion
        #region Noteid
        public abstract class noteid : PX.Data.BQL.BqlGuid.Field<noteid>
        {
        }
        /// <summary>
        /// PXNote gives each line a note ID, so notes and attached files can be linked to the row.
        /// </summary>
        [PXNote()]
        public virtual System.Guid? Noteid { get; set; }
        #endregion
        #region tstamp
        public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp>
        {
        }
        /// <summary>
        /// PXDBTimestamp holds the database row version. When a save finds the row changed since it
        /// was read, the framework rejects the update instead of overwriting the other change.
        /// </summary>
        [PXDBTimestamp()]
        [PXUIField(DisplayName = "Tstamp")]
        public virtual byte[] Tstamp
        {
            get;
            set;
        }
        #endregion
    }
}
