/*
 * Declares the stored detail line that sits under a CWCCExpense header, keyed by the header's
 * ExpenseNbr plus a LineNbr counted per header. When a line is inserted, PXLineNbr picks its
 * number from the parent and PXDefault copies ExtractID and JobID from the current header. When
 * the line is saved, PXDBDefault writes the header's ExpenseNbr into it. Most other columns hold
 * imported values as plain text, amounts and flags included. ErrorMsg lives only in memory, and
 * the framework fills the audit, note and timestamp columns.
 */
using System;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;

namespace bridaZo
{
	/// <summary>
	/// PXCacheName sets the name the framework shows for this row type in its messages and screens;
	/// IBqlTable makes it a data access class that the framework maps to a table.
	/// </summary>
	[Serializable]
	[PXCacheName("CWCCExpenseLines")]
	public class CWCCExpenseLines : PX.Data.IBqlTable
	{
		#region ExpenseNbr
		/// <summary>
		/// First half of the composite key, at most 15 Unicode characters. PXDBDefault takes the
		/// value from the parent CWCCExpense when the line is saved, not when it is inserted, so a
		/// header whose number is only assigned during save still hands its final number to its
		/// lines. PXParent links each line to the header with the same ExpenseNbr, so deleting the
		/// header through the framework also deletes its lines.
		/// </summary>
		[PXDBString(15, IsKey = true, IsUnicode = true, InputMask = "")]
		[PXDBDefault(typeof(CWCCExpense.expenseNbr))]
		[PXParent(typeof(Select<CWCCExpense,
			Where<CWCCExpense.expenseNbr,
			Equal<Current<CWCCExpenseLines.expenseNbr>>>>))]
		[PXUIField(DisplayName = "Expense Nbr")]
		public virtual string ExpenseNbr
		{
			get;
			set;
		}
		/// <summary>
		/// BQL field class used in queries and attributes, such as the Current&lt;&gt; reference in
		/// the PXParent select just above.
		/// </summary>
		public abstract class expenseNbr : BqlType<IBqlString, string>.Field<expenseNbr> { }
		#endregion



		#region LineNbr
		[PXDBInt(IsKey = true)]
		[PXUIField(DisplayName = "Line Nbr")]
		[PXLineNbr(typeof(CWCCExpense))]
		public virtual int? LineNbr
		{
			get;
			set;
		}
		public abstract class lineNbr : BqlType<IBqlInt, int>.Field<lineNbr> { }
		#endregion

		#region ExtractID
		/// <summary>
		/// Copied from the current header's extractID when the line is inserted, not when it is
		/// saved. A PXDefault with no PersistingCheck setting also blocks the save while the value
		/// is null, so a line inserted with no current header must have this set some other way.
		/// </summary>
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXDefault(typeof(CWCCExpense.extractID))]
		[PXUIField(DisplayName = "Extract ID")]
		public virtual string ExtractID
		{
			get;
			set;
		}
		public abstract class extractID : BqlType<IBqlString, string>.Field<extractID> { }
		#endregion
		#region Jobid
		/// <summary>
		/// Same default-then-required rule as ExtractID, taken from the header's jobID field; the
		/// property here is spelled Jobid.
		/// </summary>
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXDefault(typeof(CWCCExpense.jobID))]
		[PXUIField(DisplayName = "Jobid")]
		public virtual string Jobid
		{
			get;
			set;
		}
		public abstract class jobid : BqlType<IBqlString, string>.Field<jobid> { }
		#endregion
		#region Status
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Status")]
		[CWCCImportStatus()]
		public virtual string Status
		{
			get;
			set;
		}
		public abstract class status : BqlType<IBqlString, string>.Field<status> { }
		#endregion
		#region EmployeeID
		/// <summary>
		/// Employee values are plain text up to 100 characters with no selector, so nothing on this
		/// row checks that they match an existing employee.
		/// </summary>
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Employee ID")]
		public virtual string EmployeeID
		{
			get;
			set;
		}
		public abstract class employeeID : BqlType<IBqlString, string>.Field<employeeID> { }
		#endregion
		#region EmployeeLastName
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Employee Last Name")]
		public virtual string EmployeeLastName
		{
			get;
			set;
		}
		public abstract class employeeLastName : BqlType<IBqlString, string>.Field<employeeLastName> { }
		#endregion
		#region EmployeeFirstName
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Employee First Name")]
		public virtual string EmployeeFirstName
		{
			get;
			set;
		}
		public abstract class employeeFirstName : BqlType<IBqlString, string>.Field<employeeFirstName> { }
		#endregion
		#region ReportID
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Report ID")]
		public virtual string ReportID
		{
			get;
			set;
		}
		public abstract class reportID : BqlType<IBqlString, string>.Field<reportID> { }
		#endregion
		#region Currency
		/// <summary>
		/// Free text of at most 10 characters; no lookup checks it against a currency list.
		/// </summary>
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Currency")]
		public virtual string Currency
		{
			get;
			set;
		}
		public abstract class currency : BqlType<IBqlString, string>.Field<currency> { }
		#endregion
		#region ReportSubmitDate
		/// <summary>
		/// PXDBDate without PreserveTime drops the time of day, so any time part in the imported
		/// value is lost on save.
		/// </summary>
		[PXDBDate()]
		[PXUIField(DisplayName = "Submit Date")]
		public virtual DateTime? ReportSubmitDate
		{
			get;
			set;
		}
		public abstract class reportSubmitDate : BqlType<IBqlDateTime, DateTime>.Field<reportSubmitDate> { }
		#endregion

		#region ReportPaymentDate
		[PXDBDate()]
		[PXUIField(DisplayName = "Payment Date")]
		public virtual DateTime? ReportPaymentDate
		{
			get;
			set;
		}
		public abstract class reportPaymentDate : BqlType<IBqlDateTime, DateTime>.Field<reportPaymentDate> { }
		#endregion

		#region ReportName
		/// <summary>
		/// The name allows 150 characters, more than most text columns here; values longer than the
		/// column limits do not fit the database column.
		/// </summary>
		[PXDBString(150, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Report Name")]
		public virtual string ReportName
		{
			get;
			set;
		}
		public abstract class reportName : BqlType<IBqlString, string>.Field<reportName> { }
		#endregion
		#region ExpenseType
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Expense Type")]
		public virtual string ExpenseType
		{
			get;
			set;
		}
		public abstract class expenseType : BqlType<IBqlString, string>.Field<expenseType> { }
		#endregion

		#region TransactionDate
		[PXDBDate()]
		[PXUIField(DisplayName = "Expense Date")]
		public virtual DateTime? TransactionDate
		{
			get;
			set;
		}
		public abstract class transactionDate : BqlType<IBqlDateTime, DateTime>.Field<transactionDate> { }
		#endregion
		#region IsPersonal
		/// <summary>
		/// Kept as text of up to 10 characters, not as a boolean, so any test on it compares
		/// strings and depends on the exact spelling stored.
		/// </summary>
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Is Personal")]
		public virtual string IsPersonal
		{
			get;
			set;
		}
		public abstract class isPersonal : BqlType<IBqlString, string>.Field<isPersonal> { }
		#endregion

		#region TranDescription
		/// <summary>
		/// At 200 characters, the longest text column on the line.
		/// </summary>
		[PXDBString(200, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Tran Description")]
		public virtual string TranDescription
		{
			get;
			set;
		}
		public abstract class tranDescription : BqlType<IBqlString, string>.Field<tranDescription> { }
		#endregion

		#region VendorName
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Vendor Name")]
		public virtual string VendorName
		{
			get;
			set;
		}
		public abstract class vendorName : BqlType<IBqlString, string>.Field<vendorName> { }
		#endregion
		#region VendorDescription
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Vendor Description")]
		public virtual string VendorDescription
		{
			get;
			set;
		}
		public abstract class vendorDescription : BqlType<IBqlString, string>.Field<vendorDescription> { }
		#endregion



		#region PaymentCode
		[PXDBString(50, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Payment Code")]
		public virtual string PaymentCode
		{
			get;
			set;
		}
		public abstract class paymentCode : BqlType<IBqlString, string>.Field<paymentCode> { }
		#endregion
		#region PaymentReimbursementType
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Payment Reimbursement Type")]
		public virtual string PaymentReimbursementType
		{
			get;
			set;
		}
		public abstract class paymentReimbursementType : BqlType<IBqlString, string>.Field<paymentReimbursementType> { }
		#endregion

		#region BilledCCAccountNumber
		[PXDBString(50, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Billed CCAccount Number")]
		public virtual string BilledCCAccountNumber
		{
			get;
			set;
		}
		public abstract class billedCCAccountNumber : BqlType<IBqlString, string>.Field<billedCCAccountNumber> { }
		#endregion

		#region JournalPayorPayCodeName
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Journal Payor Pay Code Name")]
		public virtual string JournalPayorPayCodeName
		{
			get;
			set;
		}
		public abstract class journalPayorPayCodeName : BqlType<IBqlString, string>.Field<journalPayorPayCodeName> { }
		#endregion
		#region JournalPayeePayTypeName


		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Journal Payee Pay Type Name")]
		public virtual string JournalPayeePayTypeName
		{
			get;
			set;
		}
		public abstract class journalPayeePayTypeName : BqlType<IBqlString, string>.Field<journalPayeePayTypeName> { }
		#endregion

		#region JournalAmount
		/// <summary>
		/// The amount is stored as text of up to 50 characters. Totals or comparisons need the
		/// reader to parse it and to handle blank or non-numeric values. Sorting on this column is
		/// by text, so "100" comes before "20".
		/// </summary>
		[PXDBString(50, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Journal Amount")]
		public virtual string JournalAmount
		{
			get;
			set;
		}
		public abstract class journalAmount : BqlType<IBqlString, string>.Field<journalAmount> { }
		#endregion

		#region JournalAccountCode
		/// <summary>
		/// Shown as Account on screen; plain text with no selector, so the value is not checked
		/// against any account list here.
		/// </summary>
		[PXDBString(50, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Account")]
		public virtual string JournalAccountCode
		{
			get;
			set;
		}
		public abstract class journalAccountCode : BqlType<IBqlString, string>.Field<journalAccountCode> { }
		#endregion

		#region JournalDRCR
		/// <summary>
		/// The column holds at most two characters.
		/// </summary>
		[PXDBString(2, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "DRCR")]
		public virtual string JournalDRCR
		{
			get;
			set;
		}
		public abstract class journalDRCR : BqlType<IBqlString, string>.Field<journalDRCR> { }
		#endregion

		#region PayDemandCompanyCashAccount
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Pay Demand Company Cash Account")]
		public virtual string PayDemandCompanyCashAccount
		{
			get;
			set;
		}
		public abstract class payDemandCompanyCashAccount : BqlType<IBqlString, string>.Field<payDemandCompanyCashAccount> { }
		#endregion
		#region PayDemandCompanyLiabilityAccount
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Pay Demand Company Liability Account")]
		public virtual string PayDemandCompanyLiabilityAccount
		{
			get;
			set;
		}
		public abstract class payDemandCompanyLiabilityAccount : BqlType<IBqlString, string>.Field<payDemandCompanyLiabilityAccount> { }
		#endregion

		#region EstPaymentDate
		[PXDBDate()]
		[PXUIField(DisplayName = "Est Payment Date")]
		public virtual DateTime? EstPaymentDate
		{
			get;
			set;
		}
		public abstract class estPaymentDate : BqlType<IBqlDateTime, DateTime>.Field<estPaymentDate> { }
		#endregion

		#region SubAccount
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Sub Account")]
		public virtual string SubAccount
		{
			get;
			set;
		}
		public abstract class subAccount : BqlType<IBqlString, string>.Field<subAccount> { }
		#endregion

		#region CustomApproval
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Custom Approval")]
		public virtual string CustomApproval
		{
			get;
			set;
		}
		public abstract class customApproval : BqlType<IBqlString, string>.Field<customApproval> { }
		#endregion


		#region GroupNbr
		/// <summary>
		/// Enabled = false makes the field read-only on screen, so only code can change it; it is
		/// nullable, so a line that has not been given a group holds null.
		/// </summary>
		[PXDBInt()]
		[PXUIField(DisplayName = "Group", Enabled = false)]
		public virtual int? GroupNbr
		{
			get;
			set;
		}
		public abstract class groupNbr : BqlType<IBqlInt, int>.Field<groupNbr> { }
		#endregion

		#region RefNbr
		/// <summary>
		/// Shown as AP Bill Nbr. It is stored as text with no selector, so this row does not
		/// enforce any link to an existing bill.
		/// </summary>
		[PXDBString(15, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "AP Bill Nbr")]
		public virtual string RefNbr
		{
			get;
			set;
		}
		public abstract class refNbr : BqlType<IBqlString, string>.Field<refNbr> { }
		#endregion
		
		#region branch
		/// <summary>
		/// Branch, Project and ProjectTask are plain text with no selectors, so nothing on this row
		/// checks the values against existing records.
		/// </summary>
		[PXDBString(50, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Branch")]
		public virtual string Branch
		{
			get;
			set;
		}
		public abstract class branch : BqlType<IBqlString, string>.Field<branch> { }
		#endregion
		#region project
		[PXDBString(30, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Project")]
		public virtual string Project
		{
			get;
			set;
		}
		public abstract class project : BqlType<IBqlString, string>.Field<project> { }
		#endregion
		#region projectTask
		[PXDBString(30, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Task")]
		public virtual string ProjectTask
		{
			get;
			set;
		}
		public abstract class projectTask : BqlType<IBqlString, string>.Field<projectTask> { }
		#endregion

		#region ErrorMsg
		/// <summary>
		/// PXString, not PXDBString, so the message is unbound and never written to the database. A
		/// copy of the line read back from the database has no message. Enabled = false keeps users
		/// from editing it.
		/// </summary>
		[PXString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Error Msg", Enabled = false)]
		public virtual string ErrorMsg
		{
			get;
			set;
		}
		public abstract class errorMsg : BqlType<IBqlString, string>.Field<errorMsg> { }
		#endregion

		#region CreatedDateTime
		/// <summary>
		/// Audit columns the framework sets by itself: the Created fields on insert and the
		/// LastModified fields on each update. Code should not assign them.
		/// </summary>
		[PXDBCreatedDateTime()]
		public virtual DateTime? CreatedDateTime
		{
			get;
			set;
		}
		public abstract class createdDateTime : BqlType<IBqlDateTime, DateTime>.Field<createdDateTime> { }
		#endregion
		#region CreatedByID
		[PXDBCreatedByID()]
		public virtual Guid? CreatedByID
		{
			get;
			set;
		}
		public abstract class createdByID : BqlType<IBqlGuid, Guid>.Field<createdByID> { }
		#endregion
		#region CreatedByScreenID
		[PXDBCreatedByScreenID()]
		public virtual string CreatedByScreenID
		{
			get;
			set;
		}
		public abstract class createdByScreenID : BqlType<IBqlString, string>.Field<createdByScreenID> { }
		#endregion
		#region LastModifiedDateTime
		[PXDBLastModifiedDateTime()]
		public virtual DateTime? LastModifiedDateTime
		{
			get;
			set;
		}
		public abstract class lastModifiedDateTime : BqlType<IBqlDateTime, DateTime>.Field<lastModifiedDateTime> { }
		#endregion
		#region LastModifiedByID
		[PXDBLastModifiedByID()]
		public virtual Guid? LastModifiedByID
		{
			get;
			set;
		}
		public abstract class lastModifiedByID : BqlType<IBqlGuid, Guid>.Field<lastModifiedByID> { }
		#endregion
		#region LastModifiedByScreenID
		[PXDBLastModifiedByScreenID()]
		public virtual string LastModifiedByScreenID
		{
			get;
			set;
		}
		public abstract class lastModifiedByScreenID : BqlType<IBqlString, string>.Field<lastModifiedByScreenID> { }
		#endregion
		#region Noteid
		/// <summary>
		/// PXNote holds the identifier the framework uses to attach notes and files to this line.
		/// </summary>
		[PXNote()]
		public virtual Guid? Noteid
		{
			get;
			set;
		}
		public abstract class noteid : BqlType<IBqlGuid, Guid>.Field<noteid> { }
		#endregion
		#region Tstamp
		/// <summary>
		/// Row version read from the database; the framework checks it on update to detect that
		/// someone else changed the row after it was read.
		/// </summary>
		[PXDBTimestamp()]
		[PXUIField(DisplayName = "Tstamp")]
		public virtual byte[] Tstamp
		{
			get;
			set;
		}
		public abstract class tstamp : BqlType<IBqlByteArray, byte[]>.Field<tstamp> { }
		#endregion

	}

}
