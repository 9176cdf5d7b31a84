/*
 * Maps vendor fields from the external service to fields on the ERP side, one row per external
 * field name. Each row names either an Acu field or a constant value. The Acu field is chosen from
 * CWCCFieldNames rows whose synchObject equals the VENDSYNCH constant. The file also defines that
 * constant and a string list of three synchronization objects whose stored codes double as display
 * text.
 */
using System;
using PX.Data;
using PX.SM;

namespace bridaZo
{
	[Serializable]
	[PXCacheName("CWCCVendorMap")]
	public class CWCCVendorMap : IBqlTable
	{
		#region Active
		/// <summary>
		/// New mappings start active. PersistingCheck.Nothing still lets a null value be saved.
		/// </summary>
		public abstract class active : PX.Data.BQL.BqlBool.Field<active> { }
		[PXDBBool()]
		[PXUIField(DisplayName = "Active")]
		[PXDefault(true, PersistingCheck = PXPersistingCheck.Nothing)]
		public virtual Boolean? Active { get; set; }
		#endregion
		#region ConcurField
		/// <summary>
		/// ConcurField is the only key, so each external field name can map to one row at most.
		/// Inserting the same name again targets the existing row.
		/// </summary>
		[PXDBString(30, IsUnicode = true, InputMask = "", IsKey = true)]
		[PXUIField(DisplayName = "Concur Field")]
		public virtual string ConcurField { get; set; }
		public abstract class concurField : PX.Data.BQL.BqlString.Field<concurField> { }
		#endregion
		#region AcuField
		/// <summary>
		/// Only CWCCFieldNames entries marked for vendor synchronization appear in the selector, so
		/// field names for other objects are excluded.
		/// </summary>
		[PXDBString(50, IsUnicode = true, InputMask = "")]
		[PXSelector(typeof(Search<CWCCFieldNames.acuFieldName, Where<CWCCFieldNames.synchObject, Equal<VendorSynch>>>))]
		[PXUIField(DisplayName="Acu Field")]
		public virtual String AcuField { get; set; }
		public abstract class acuField : PX.Data.BQL.BqlString.Field<acuField> { }
		#endregion
		#region ConstantValue
		/// <summary>
		/// Holds up to 50 characters of fixed text, stored alongside AcuField.
		/// </summary>
		[PXDBString(50, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Constant Value")]
		public virtual string ConstantValue { get; set; }
		public abstract class constantValue : PX.Data.BQL.BqlString.Field<constantValue> { }
		#endregion
		#region CreatedByID
		/// <summary>
		/// Audit fields are filled by the framework on insert and update.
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
		public abstract class noteid : PX.Data.BQL.BqlGuid.Field<noteid> { }
		[PXNote()]
		public virtual Guid? Noteid { get; set; }
		#endregion
		#region tstamp
		/// <summary>
		/// The row version lets a save fail when another process has already changed the row.
		/// </summary>
		public abstract class tstamp : PX.Data.BQL.BqlByteArray.Field<tstamp> { }
		[PXDBTimestamp()]
		[PXUIField(DisplayName = "Tstamp")]
		public virtual Byte[] Tstamp { get; set; }
		#endregion
	}

	/// <summary>
	/// Turns the string "VENDSYNCH" into a BQL constant so queries such as the AcuField selector
	/// can compare against it.
	/// </summary>
	public class VendorSynch : PX.Data.BQL.BqlString.Constant<VendorSynch>
	{
		public VendorSynch() : base("VENDSYNCH") { }
	}

	/// <summary>
	/// Each value is passed as both the stored code and the label, so the form shows "EXPENSE",
	/// "APBILL" or "CHECK" exactly as stored.
	/// </summary>
	public class CWCCSynchObject : PXStringListAttribute
	{
		public const string Expense = "EXPENSE";
		public const string APBill = "APBILL";
		public const string Check = "CHECK";

		public CWCCSynchObject() 
			: base(new string[]
				{ Expense, APBill, Check },
				new string[]
				{ Expense, APBill, Check })
		{ }

		/// <summary>
		/// These BQL constants wrap the same three strings so queries can filter on a
		/// synchronization object.
		/// </summary>
		public class expense : PX.Data.BQL.BqlString.Constant<expense>
		{
			public expense() : base(Expense) { }
		}
		public class aPBill : PX.Data.BQL.BqlString.Constant<aPBill>
		{
			public aPBill() : base(APBill) { }
		}
		public class check : PX.Data.BQL.BqlString.Constant<check>
		{
			public check() : base(Check) { }
		}
	}
}
