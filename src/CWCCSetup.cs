/*
 * Holds one table row of settings for the link to the external expense service. It stores the
 * connection values: user, password, URLs, client ID and secret, company UUID, and the refresh and
 * access tokens. It also stores the numbering sequences, the default AP payment method, the GL
 * account and subaccount for expenses, and flags and option strings that switch each download and
 * write step on or off. Graphs read and write these values through the nested BQL field classes.
 * Sensitive values use encrypted string attributes, so they are stored in the database in
 * encrypted form.
 */
using System;
using PX.Data;
using PX.Data.BQL.Fluent;
using PX.Data.BQL;
using PX.Objects.CS;
using Autofac;
using RestSharp;
using PX.Objects.GL;
using PX.Objects.AP;
using PX.Objects.CA;
using PX.Objects.CR;
using PX.Objects.EP;
using PX.Objects.PM;
using PX.SM;

namespace bridaZo
{
	/// <summary>
	/// No field in this table is marked IsKey, so no key value tells one row apart from another.
	/// </summary>
	[Serializable]
	[PXCacheName("CWCCSetup")]
	public class CWCCSetup : IBqlTable
	{
		#region ConcurUser
		/// <summary>
		/// This field is hidden on the form (Visible = false). The empty InputMask allows any text
		/// up to 100 characters.
		/// </summary>
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Concur User", Visible = false)]
		public virtual string ConcurUser { get; set; }
		public abstract class concurUser : PX.Data.BQL.BqlString.Field<concurUser> { }
		#endregion
		#region ConcurPassword
		/// <summary>
		/// PXRSACryptString keeps the value RSA-encrypted in the database column. The field is also
		/// hidden on the form, like ConcurUser.
		/// </summary>
		[PXRSACryptString(100, IsUnicode = true)]
		[PXUIField(DisplayName = "Concur Password", Visible = false)]
		public virtual string ConcurPassword { get; set; }
		public abstract class concurPassword : PX.Data.BQL.BqlString.Field<concurPassword> { }
		#endregion
		#region ConcurUrl
		/// <summary>
		/// Limited to 50 characters. DataCenterURI allows up to 500, so longer addresses fit only
		/// in that field.
		/// </summary>
		[PXDBString(50, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Concur Url")]
		public virtual string ConcurUrl { get; set; }
		public abstract class concurUrl : PX.Data.BQL.BqlString.Field<concurUrl> { }
		#endregion
		#region ConcurToken
		/// <summary>
		/// Encrypted like the password, with room for 200 characters.
		/// </summary>
		[PXRSACryptString(200, IsUnicode = true)]
		[PXUIField(DisplayName = "Request Token")]
		public virtual string ConcurToken { get; set; }
		public abstract class concurToken : PX.Data.BQL.BqlString.Field<concurToken> { }
		#endregion
#region InvoiceNumberingID
		/// <summary>
		/// Each of the three numbering fields holds a Numbering.numberingID. The selector lists
		/// every numbering sequence without a filter, so one sequence can be chosen for invoices,
		/// expenses and payments alike. Here the BQL class comes before the attributes; the order
		/// of members does not matter to the framework.
		/// </summary>
		public abstract class invoiceNumberingID : PX.Data.BQL.BqlString.Field<invoiceNumberingID> { }
		[PXDBString(15, IsUnicode = true, InputMask = "")]
		[PXSelector(typeof(Numbering.numberingID))]
		[PXUIField(DisplayName = "Invoice Num Seq")]
		public virtual String InvoiceNumberingID { get; set; }
#endregion
#region ExpenseNumberingID
		public abstract class expenseNumberingID : PX.Data.BQL.BqlString.Field<expenseNumberingID> { }
		[PXDBString(15, IsUnicode = true, InputMask = "")]
		[PXSelector(typeof(Numbering.numberingID))]
		[PXUIField(DisplayName = "Expense Num Seq")]
		public virtual String ExpenseNumberingID { get; set; }
#endregion
#region PaymentNumberingID
		public abstract class paymentNumberingID : PX.Data.BQL.BqlString.Field<paymentNumberingID> { }
		[PXDBString(15, IsUnicode = true, InputMask = "")]
		[PXSelector(typeof(Numbering.numberingID))]
		[PXUIField(DisplayName = "Payment Num Seq")]
		public virtual String PaymentNumberingID { get; set; }
#endregion
		#region DataCenterURI
		/// <summary>
		/// Stored as plain text, with room for up to 500 characters.
		/// </summary>
		[PXDBString(500, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Data Center URI")]
		public virtual string DataCenterURI { get; set; }
		public abstract class dataCenterURI : PX.Data.BQL.BqlString.Field<dataCenterURI> { }
		#endregion

		#region ClientID
		/// <summary>
		/// The client ID is stored as plain text, while its paired ClientSecret below is encrypted.
		/// </summary>
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Client ID")]
		public virtual string ClientID { get; set; }
		public abstract class clientID : PX.Data.BQL.BqlString.Field<clientID> { }
		#endregion

		#region ClientSecret
		[PXRSACryptString(100, IsUnicode = true)]
		[PXUIField(DisplayName = "Client Secret")]
		public virtual string ClientSecret { get; set; }
		public abstract class clientSecret : PX.Data.BQL.BqlString.Field<clientSecret> { }
		#endregion

		#region CompanyUUID
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Company UUID")]
		public virtual string CompanyUUID { get; set; }
		public abstract class companyUUID : PX.Data.BQL.BqlString.Field<companyUUID> { }
		#endregion

		#region RefreshToken
		/// <summary>
		/// Encrypted like the other credentials. The 4000-character column gives this token far
		/// more room than ConcurToken's 200.
		/// </summary>
		[PXRSACryptString(4000, IsUnicode = true)]
		[PXUIField(DisplayName = "Refresh Token")]
		public virtual string RefreshToken { get; set; }
		public abstract class refreshToken : PX.Data.BQL.BqlString.Field<refreshToken> { }
		#endregion

		#region RefreshTokenStatus
		/// <summary>
		/// PXString, unlike PXDBString, has no database column, so this value is never saved. It is
		/// null on every freshly read row until code sets it in the cache. Enabled = false makes it
		/// read-only on the form.
		/// </summary>
		[PXString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Refresh Token Status", Enabled = false)]
		public virtual string RefreshTokenStatus { get; set; }
		public abstract class refreshTokenStatus : PX.Data.BQL.BqlString.Field<refreshTokenStatus> { }
		#endregion

		#region AccessToken
		/// <summary>
		/// Encrypted and sized like RefreshToken.
		/// </summary>
		[PXRSACryptString(4000, IsUnicode = true)]
		[PXUIField(DisplayName = "Request Token")]
		public virtual string AccessToken { get; set; }
		public abstract class accessToken : PX.Data.BQL.BqlString.Field<accessToken> { }
		#endregion

		#region ConcurEntity
		/// <summary>
		/// Hidden on the form, like ConcurUser.
		/// </summary>
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Concur Entity", Visible = false)]
		public virtual string ConcurEntity { get; set; }
		public abstract class concurEntity : PX.Data.BQL.BqlString.Field<concurEntity> { }
		#endregion
		#region PaymentMethodID
		/// <summary>
		/// The selector lists only payment methods that have both useForAP and isActive set to
		/// true, and shows their descr as the description. For example, an active method that is
		/// not marked for AP use does not appear in the list.
		/// </summary>
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Payment Method ID")]
		[PXSelector(typeof(Search<PaymentMethod.paymentMethodID,
			Where<PaymentMethod.useForAP, Equal<True>,
				And<PaymentMethod.isActive, Equal<True>>>>), DescriptionField = typeof(PaymentMethod.descr))]
		public virtual string PaymentMethodID { get; set; }
		public abstract class paymentMethodID : PX.Data.BQL.BqlString.Field<paymentMethodID> { }
		#endregion
		#region UseCashPurchase
		/// <summary>
		/// This field has no PXDefault, so on a new row it stays null until set. Code that reads it
		/// must treat null as distinct from true.
		/// </summary>
		[PXDBBool]
		[PXUIField(DisplayName = "Use Cash Purchase")]
		public virtual bool? UseCashPurchase { get; set; }
		public abstract class useCashPurchase : PX.Data.BQL.BqlBool.Field<useCashPurchase> { }
		#endregion
		#region VerboseLogging
		/// <summary>
		/// This flag and the flags below that use PXDefault(true) start as true on a new row.
		/// PersistingCheck.Nothing lets a row save even when the value is null.
		/// </summary>
		[PXDBBool()]
		[PXUIField(DisplayName = "Verbose Logging")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? VerboseLogging { get; set; }
		public abstract class verboseLogging : PX.Data.BQL.BqlBool.Field<verboseLogging> { };
		#endregion

		#region EnableExpenseDownload
		[PXDBBool()]
		[PXUIField(DisplayName = "Enable Expense Download")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? EnableExpenseDownload { get; set; }
		public abstract class enableExpenseDownload : PX.Data.BQL.BqlBool.Field<enableExpenseDownload> { };
		#endregion

		#region EnableBillDownload
		[PXDBBool()]
		[PXUIField(DisplayName = "Enable Bill Download")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? EnableBillDownload { get; set; }
		public abstract class enableBillDownload : PX.Data.BQL.BqlBool.Field<enableBillDownload> { };
		#endregion

		#region EnableCheckDownload
		[PXDBBool()]
		[PXUIField(DisplayName = "Enable Check Download")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? EnableCheckDownload { get; set; }
		public abstract class enableCheckDownload : PX.Data.BQL.BqlBool.Field<enableCheckDownload> { };
		#endregion

		#region EnableExpenseWriteToAcu
		[PXDBBool()]
		[PXUIField(DisplayName = "Enable Expense Write To Acu")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? EnableExpenseWriteToAcu { get; set; }
		public abstract class enableExpenseWriteToAcu : PX.Data.BQL.BqlBool.Field<enableExpenseWriteToAcu> { };
		#endregion

		#region EnableCheckWriteToAP
		[PXDBBool()]
		[PXUIField(DisplayName = "Enable Check Write To AP")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? EnableCheckWriteToAP { get; set; }
		public abstract class enableCheckWriteToAP : PX.Data.BQL.BqlBool.Field<enableCheckWriteToAP> { };
		#endregion

		#region EnableBillWriteToAP
		[PXDBBool()]
		[PXUIField(DisplayName = "Enable Bill Write To AP")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? EnableBillWriteToAP { get; set; }
		public abstract class enableBillWriteToAP : PX.Data.BQL.BqlBool.Field<enableBillWriteToAP> { };
		#endregion
		#region EnableDirectStatusUpdate
		/// <summary>
		/// The only download or write flag that defaults to false, so direct status updates stay
		/// off until someone turns them on.
		/// </summary>
		[PXDBBool()]
		[PXUIField(DisplayName = "Enable Direct Status Update")]
		[PXDefault(false, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? EnableDirectStatusUpdate { get; set; }
		public abstract class enableDirectStatusUpdate : PX.Data.BQL.BqlBool.Field<enableDirectStatusUpdate> { };
		#endregion

		#region VendorsToUpdate
		/// <summary>
		/// New rows get "All", which fits the 10-character column. The CWCCVendorsToUpdate
		/// attribute is applied next to the string attributes.
		/// </summary>
		[CWCCVendorsToUpdate()]
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Vendors To Update")]
		[PXDefault("All", PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual string VendorsToUpdate { get; set; }
		public abstract class vendorsToUpdate : PX.Data.BQL.BqlString.Field<vendorsToUpdate> { }
		#endregion
		#region VendorClassID
		/// <summary>
		/// The selector left-joins EPEmployeeClass on vendorClassID and keeps only rows where no
		/// employee class matched. As a result, a vendor class that an employee class points to is
		/// left out of the list. CacheGlobal = true lets the selector results be cached globally.
		/// </summary>
		[PXDBString(10, IsUnicode = true)]
		[PXSelector(typeof(Search2<VendorClass.vendorClassID,
				LeftJoin<EPEmployeeClass,
					On<EPEmployeeClass.vendorClassID, Equal<VendorClass.vendorClassID>>>,
				Where<EPEmployeeClass.vendorClassID, IsNull>>), CacheGlobal = true)]
		[PXUIField(DisplayName = "Class ID", Visibility = PXUIVisibility.SelectorVisible)]
		public virtual String VendorClassID { get; set; }
		public abstract class vendorClassID : PX.Data.BQL.BqlString.Field<vendorClassID> { }
		#endregion

		#region VendorUpdateOption
		/// <summary>
		/// Defaults to "Off" on new rows.
		/// </summary>
		[CWCCVendorUpdateOption()]
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Vendor Update Option")]
		[PXDefault("Off", PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual string VendorUpdateOption { get; set; }
		public abstract class vendorUpdateOption : PX.Data.BQL.BqlString.Field<vendorUpdateOption> { }
		#endregion

		#region PurgeLog6Months
		/// <summary>
		/// Defaults to true, like the other flags.
		/// </summary>
		[PXDBBool()]
		[PXUIField(DisplayName = "Purge Log Entries Over 6 months")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? PurgeLog6Months { get; set; }
		public abstract class purgeLog6Months : PX.Data.BQL.BqlBool.Field<purgeLog6Months> { };
		#endregion

		#region CreateExpensesOnHold
		/// <summary>
		/// Use this field to create expenses on Hold Status.
		/// </summary>
		[PXDBBool()]
		[PXUIField(DisplayName = "Create Expense Batches On Hold")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? CreateExpensesOnHold { get; set; }
		public abstract class createExpensesOnHold : PX.Data.BQL.BqlBool.Field<createExpensesOnHold> { };
		#endregion
		#region CreateChecksOnHold
		/// <summary>
		/// Use this field to create checks on Hold Status.
		/// </summary>
		[PXDBBool()]
		[PXUIField(DisplayName = "Create Checks On Hold")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? CreateChecksOnHold { get; set; }
		public abstract class createChecksOnHold : PX.Data.BQL.BqlBool.Field<createChecksOnHold> { };
		#endregion
		#region CreateBillsOnHold
		/// <summary>
		/// Use this field to create bills on Hold Status.
		/// </summary>
		[PXDBBool()]
		[PXUIField(DisplayName = "Create Bills On Hold")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? CreateBillsOnHold { get; set; }
		public abstract class createBillsOnHold : PX.Data.BQL.BqlBool.Field<createBillsOnHold> { };
		#endregion

		#region UseAddressFromConcur
		/// <summary>
		/// Like UseCashPurchase, this has no default and stays null on a new row.
		/// </summary>
		[PXDBBool()]
		[PXUIField(DisplayName = "Use Address From Concur")]
		public virtual Boolean? UseAddressFromConcur { get; set; }
		public abstract class useAddressFromConcur : PX.Data.BQL.BqlBool.Field<useAddressFromConcur> { };
		#endregion

		#region ExpenseAccountID
		/// <summary>
		/// Match&lt;Current&lt;AccessInfo.userName&gt;&gt; limits the selector to accounts that the
		/// current user's restriction groups allow. The account description is shown next to each
		/// entry.
		/// </summary>
		[Account(null, typeof(Search<Account.accountID, Where<Match<Current<AccessInfo.userName>>>>),
			DisplayName = "Expense (CR) Account", DescriptionField = typeof(Account.description),
			Visibility = PXUIVisibility.SelectorVisible)]
		public virtual Int32? ExpenseAccountID { get; set; }
		public abstract class expenseAccountID : PX.Data.BQL.BqlInt.Field<expenseAccountID> { }
		#endregion

		#region ExpenseSubID
		/// <summary>
		/// Uses the same user-based Match filter as ExpenseAccountID, this time on subaccounts.
		/// </summary>
		[SubAccount(null, typeof(Search<Sub.subID, Where<Match<Current<AccessInfo.userName>>>>), false,
			DisplayName = "Expense (CR) SubAccount", DescriptionField = typeof(Sub.description), Visibility = PXUIVisibility.SelectorVisible)]
		public virtual Int32? ExpenseSubID { get; set; }
		public abstract class expenseSubID : PX.Data.BQL.BqlInt.Field<expenseSubID> { }
		#endregion
		#region ExpenseTarget
		/// <summary>
		/// Stored as the exact string "Off" when a row is created.
		/// </summary>
		[CWCCExpenseTarget()]
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Expense Target")]
		[PXDefault("Off", PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual string ExpenseTarget { get; set; }
		public abstract class expenseTarget : PX.Data.BQL.BqlString.Field<expenseTarget> { }
		#endregion

		#region InvoiceTarget
		/// <summary>
		/// Stored as the exact string "OFF" when a row is created. String comparisons on this field
		/// must use that spelling.
		/// </summary>
		[CWCCInvoiceTarget()]
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Invoice Target")]
		[PXDefault("OFF", PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual string InvoiceTarget { get; set; }
		public abstract class invoiceTarget : PX.Data.BQL.BqlString.Field<invoiceTarget> { }
		#endregion

		#region GetPeriodFrom
		/// <summary>
		/// Also defaults to the exact string "OFF".
		/// </summary>
		[CWCCDerivePeriodFrom()]
		[PXDBString(10, IsUnicode = true, InputMask = "")]
		[PXDefault("OFF", PersistingCheck = PXPersistingCheck.Nothing)]
		[PXUIField(DisplayName = "Get Period From")]
		public virtual string GetPeriodFrom { get; set; }
		public abstract class getPeriodFrom : PX.Data.BQL.BqlString.Field<getPeriodFrom> { }
		#endregion

		#region EnableProjectFields
		/// <summary>
		/// Defaults to true, like the other flags.
		/// </summary>
		[PXDBBool()]
		[PXUIField(DisplayName = "Enable Project Fields")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? EnableProjectFields { get; set; }
		public abstract class enableProjectFields : PX.Data.BQL.BqlBool.Field<enableProjectFields> { };
		#endregion
		#region CreatedByID
		/// <summary>
		/// The framework fills the created and last-modified fields on insert and update. Nothing
		/// in this table sets them.
		/// </summary>
		public abstract class createdByID : PX.Data.BQL.BqlGuid.Field<createdByID> { }
		[PXDBCreatedByID()]
		public virtual Guid? CreatedByID { get; set; }
		#endregion
		#region CreatedByScreenID
		public abstract class createdByScreenID : PX.Data.BQL.BqlString.Field<createdByScreenID> { }
		[PXDBCreatedByScreenID()]
		public virtual String CreatedByScreenID { get; set; }
		#endregion
		#region CreatedDateTime
		public abstract class createdDateTime : PX.Data.BQL.BqlDateTime.Field<createdDateTime> { }
		[PXDBCreatedDateTime()]
		public virtual DateTime? CreatedDateTime { get; set; }
		#endregion
		#region LastModifiedByID
		public abstract class lastModifiedByID : PX.Data.BQL.BqlGuid.Field<lastModifiedByID> { }
		[PXDBLastModifiedByID()]
		public virtual Guid? LastModifiedByID { get; set; }
		#endregion
		#region LastModifiedByScreenID
		public abstract class lastModifiedByScreenID : PX.Data.BQL.BqlString.Field<lastModifiedByScreenID> { }
		[PXDBLastModifiedByScreenID()]
		public virtual String LastModifiedByScreenID { get; set; }
		#endregion
		#region LastModifiedDateTime
		public abstract class lastModifiedDateTime : PX.Data.BQL.BqlDateTime.Field<lastModifiedDateTime> { }
		[PXDBLastModifiedDateTime()]
		public virtual DateTime? LastModifiedDateTime { get; set; }
		#endregion
		#region Noteid
		/// <summary>
		/// PXNote gives each row a note ID, which notes and attachments link to.
		/// </summary>
		public abstract class noteid : PX.Data.BQL.BqlGuid.Field<noteid> { }
		[PXNote()]
		public virtual Guid? Noteid { get; set; }
		#endregion
		#region tstamp
		/// <summary>
		/// PXDBTimestamp lets the framework detect concurrent edits. A save fails if another
		/// process changed the row after it was read.
		/// </summary>
		public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp> { }
		[PXDBTimestamp()]
		[PXUIField(DisplayName = "Tstamp")]
		public virtual byte[] Tstamp { get; set; }
		#endregion
	}
}
