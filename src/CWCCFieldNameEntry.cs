/*
 * Fills the CWCCFieldNames table with default field names for the APBILL, CHECK, EXPENSE and
 * VENDSYNCH synch objects. AddDefaults builds one string list per synch object. Each name becomes
 * a record holding just that name and its synch object, and the record is inserted into the
 * FieldNames cache. Nothing reaches the database until the single save at the end.
 * CWCCExtractMapEntry.LoadDefaults calls it on a freshly created graph right after saving the
 * default extracts.
 */
using System.Collections.Generic;
using PX.Data;

namespace bridaZo {
  /// <summary>
  /// Serves both as a screen over CWCCFieldNames and, through AddDefaults, as a helper created by
  /// CWCCExtractMapEntry.
  /// </summary>
  public class CWCCFieldNameEntry : PXGraph<CWCCFieldNameEntry, CWCCFieldNames> {
    public
      PXSelect<CWCCSetup> CWSetup;

    /// <summary>
    /// Every insert in AddDefaults goes through this view's cache, so the records sit there until
    /// the final save.
    /// </summary>
    public PXSelect<CWCCFieldNames> FieldNames;

    /// <summary>
    /// Inserts the default field-name lists for APBILL, CHECK, EXPENSE and VENDSYNCH and saves
    /// once at the end. Running it again inserts them again; any duplicate handling depends on the
    /// record's keys.
    /// </summary>
    public void AddDefaults()
    {
      // The lists are filled and inserted in turn. APBILL gets 45 names, CHECK 32, EXPENSE 29 and
      // VENDSYNCH 27 entries, counting the repeated one.
      List<string> apBill = new List<string>();
      List<string> check = new List<string>();
      List<string> expense = new List<string>();
      List<string> AcuFieldNames = new List<string>();

      // Several bill names, such as RequestID, RequestKey, VendorCode and VendorInvoiceNbr, appear
      // again in the CHECK list; there they are stored under the CHECK synch object instead.
      apBill.Add("BatchDate");
      apBill.Add("CustomApproval");
      apBill.Add("DRCR");
      apBill.Add("EmployeeFirstName");
      apBill.Add("EmployeeID");
      apBill.Add("EmployeeLastName");
      apBill.Add("InvoiceAmount");
      apBill.Add("InvoiceDate");
      apBill.Add("InvoiceReceivedDate");
      apBill.Add("JournalAccountCode");
      apBill.Add("JournalAmount");
      apBill.Add("JournalGrossAmount");
      apBill.Add("LineExpenseTypeCode");
      apBill.Add("LineItemDescription");
      apBill.Add("LineItemQuantity");
      apBill.Add("LineItemSequenceOrder");
      apBill.Add("LineItemTax");
      apBill.Add("LineItemTotal");
      apBill.Add("LineItemUnitPrice");
      apBill.Add("PaymentDueDate");
      apBill.Add("PaymentMethodType");
      apBill.Add("Project");
      apBill.Add("ProjectTask");
      apBill.Add("RequestedCurrency");
      apBill.Add("RequestID");
      apBill.Add("RequestKey");
      apBill.Add("RequestShippingAmount");
      apBill.Add("RequestTaxAmount");
      apBill.Add("SubAccount");
      apBill.Add("SubmitDate");
      apBill.Add("Title");
      apBill.Add("TotalAmount");
      apBill.Add("TotalApprovedAmount");
      apBill.Add("VendorCode");
      apBill.Add("VendorInvoiceNbr");
      apBill.Add("VendorName");
      apBill.Add("VendorRemitAddr1");
      apBill.Add("VendorRemitAddr2");
      apBill.Add("VendorRemitAddr3");
      apBill.Add("VendorRemitAddrCode");
      apBill.Add("VendorRemitToCity");
      apBill.Add("VendorRemitToCountry");
      apBill.Add("VendorRemitToState");
      apBill.Add("VendorRemitToTaxID");
      apBill.Add("VendorRemitToZip");

      // Only the name and synch object are set; any other field takes the default the record type
      // gives on insert.
      foreach (string field in apBill) {
        CWCCFieldNames rec = new CWCCFieldNames();
        rec.AcuFieldName = field;
        rec.SynchObject = "APBILL";
        FieldNames.Insert(rec);
      }

      // Payment-side names, stored under the CHECK synch object.
      check.Add("AdjustmentNotes");
      check.Add("BatchID");
      check.Add("CashAccountCode");
      check.Add("CheckNumber");
      check.Add("ForeignExchangeRate");
      check.Add("FundingCurrency");
      check.Add("FundingInitiationDate");
      check.Add("FundingRequestReference");
      check.Add("FundingSettlementDate");
      check.Add("FundingSourceRef");
      check.Add("InvoiceCurrency");
      check.Add("LiabilityAccountCode");
      check.Add("PaymentAmount");
      check.Add("PaymentCurrency");
      check.Add("PaymentDemandID");
      check.Add("PaymentInitiationDate");
      check.Add("PaymentMethod");
      check.Add("PaymentProviderMethod");
      check.Add("PaymentSettlementDate");
      check.Add("PaymentStatus");
      check.Add("PaymentStatusDate");
      check.Add("PONumber");
      check.Add("RequestID");
      check.Add("RequestKey");
      check.Add("RequestName");
      check.Add("ReturnInitiationDate");
      check.Add("ReturnSettlementDate");
      check.Add("ThirdPartyRef");
      check.Add("VendorAddressCode");
      check.Add("VendorCode");
      check.Add("VendorInvoiceNbr");
      check.Add("VendorName");

      foreach (string field in check) {
        CWCCFieldNames rec = new CWCCFieldNames();
        rec.AcuFieldName = field;
        rec.SynchObject = "CHECK";
        FieldNames.Insert(rec);
      }

      // Expense-report names; CustomApproval, EmployeeID, Project, ProjectTask and SubAccount also
      // appear in the APBILL list under that synch object.
      expense.Add("BilledCCAccountNumber");
      expense.Add("Currency");
      expense.Add("CustomApproval");
      expense.Add("EmployeeFirstName");
      expense.Add("EmployeeID");
      expense.Add("EmployeeLastName");
      expense.Add("EstPaymentDate");
      expense.Add("ExpenseType");
      expense.Add("IsPersonal");
      expense.Add("JournalAccountCode");
      expense.Add("JournalAmount");
      expense.Add("JournalDRCR");
      expense.Add("JournalPayeePayTypeName");
      expense.Add("JournalPayorPayCodeName");
      expense.Add("PayDemandCompanyCashAccount");
      expense.Add("PayDemandCompanyLiabilityAccount");
      expense.Add("PaymentCode");
      expense.Add("PaymentReimbursementType");
      expense.Add("Project");
      expense.Add("ProjectTask");
      expense.Add("ReportID");
      expense.Add("ReportName");
      expense.Add("ReportPaymentDate");
      expense.Add("ReportSubmitDate");
      expense.Add("SubAccount");
      expense.Add("TranDescription");
      expense.Add("TransactionDate");
      expense.Add("VendorDescription");
      expense.Add("VendorName");

      // The same insert pattern as the lists above, tagged EXPENSE.
      foreach (string field in expense) {
        CWCCFieldNames rec = new CWCCFieldNames();
        rec.AcuFieldName = field;
        rec.SynchObject = "EXPENSE";
        FieldNames.Insert(rec);
      }

      // The vendor field names, stored under VENDSYNCH. "EMail" is listed twice; the record's
      // keys keep it once.
      AcuFieldNames.Add("AcctReferenceNbr");
      AcuFieldNames.Add("AddressLine1");
      AcuFieldNames.Add("AddressLine2");
      AcuFieldNames.Add("City");
      AcuFieldNames.Add("EMail");
      AcuFieldNames.Add("FirstName");
      AcuFieldNames.Add("LastName");
      AcuFieldNames.Add("Phone1");
      AcuFieldNames.Add("CountryID");
      AcuFieldNames.Add("Currency");
      AcuFieldNames.Add("TermsIDDays");
      AcuFieldNames.Add("TermsIDPct");
      AcuFieldNames.Add("VendorCD");
      AcuFieldNames.Add("PaymentMethodType");
      AcuFieldNames.Add("TermsDueDate");
      AcuFieldNames.Add("PostalCode");
      AcuFieldNames.Add("TaxRegistrationID");
      AcuFieldNames.Add("EMail");
      AcuFieldNames.Add("VCarrierID");
      AcuFieldNames.Add("VShipTermsID");
      AcuFieldNames.Add("State");
      AcuFieldNames.Add("AcctName");
      AcuFieldNames.Add("Notes");
      // The bracketed entries are inserted as literal names like every other entry.
      AcuFieldNames.Add("<Not Mapped>");
      AcuFieldNames.Add("<BAccountField>");
      AcuFieldNames.Add("<AddressField>");
      AcuFieldNames.Add("<LocationField>");

      // VENDSYNCH is the fourth and last list, and its records go into the same cache as the three
      // before.
      foreach (string field in AcuFieldNames) {
        CWCCFieldNames rec = new CWCCFieldNames();
        rec.AcuFieldName = field;
        rec.SynchObject = "VENDSYNCH";
        FieldNames.Insert(rec);
      }

      // One PressSave persists every record from all four lists. Because the caller uses a fresh
      // graph, this save carries nothing but these inserts.
      Actions.PressSave();
    }
  }
}
