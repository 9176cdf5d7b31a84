/*
 * Declares a stored detail row under CWCCExtractMap, keyed by the parent's SynchObject plus an
 * AcuFieldName picked from the CWCCFieldNames entries of that same SynchObject. Each row pairs
 * that field name with a FileFieldNbr, a Constant and a DefaultIfNotFoundInFile value; the code
 * that reads the rows decides how these are applied. The parent key is copied in at save, and the
 * framework maintains the audit, note and timestamp columns.
 */
using System;
using PX.Data;
using PX.Data.BQL;

namespace bridaZo
{
	[Serializable]
	[PXCacheName("CWCCExtractFieldMaps")]
	public class CWCCExtractFieldMaps : PX.Data.IBqlTable
	{
		#region SynchObject
		/// <summary>
		/// PXDBDefault copies this value from the parent CWCCExtractMap at save. PXParent makes
		/// these rows children of the map with the same SynchObject, so deleting the map through
		/// the framework deletes them too.
		/// </summary>
		[PXDBString(10, IsKey = true, IsUnicode = true, InputMask = "")]
		[PXDBDefault(typeof(CWCCExtractMap.synchObject))]
		[PXParent(typeof(Select<CWCCExtractMap, Where<CWCCExtractMap.synchObject, Equal<Current<CWCCExtractFieldMaps.synchObject>>>>))]
		[PXUIField(DisplayName = "Synch Object")]
		public virtual string SynchObject
		{
			get;
			set;
		}
		public abstract class synchObject : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlString, string>.Field<synchObject>
		{
		}
		#endregion
		#region AcuFieldName
		/// <summary>
		/// Second key column, so a field name can appear at most once per SynchObject. The selector
		/// offers only CWCCFieldNames rows whose synchObject equals this row's, and a typed value
		/// outside that list fails validation. It reads Current, so SynchObject must be set before
		/// the lookup is used.
		/// </summary>
		[PXDBString(100, IsKey = true, IsUnicode = true, InputMask = "")]
		[PXSelector(typeof(Search<CWCCFieldNames.acuFieldName, Where<CWCCFieldNames.synchObject, Equal<Current<CWCCExtractFieldMaps.synchObject>>>>))]
		[PXUIField(DisplayName = "Acu Field Name")]
		public virtual string AcuFieldName
		{
			get;
			set;
		}
		public abstract class acuFieldName : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlString, string>.Field<acuFieldName>
		{
		}
		#endregion
		#region FileFieldNbr
		/// <summary>
		/// Nullable integer with no range check, so null, zero or negative positions are all
		/// accepted here.
		/// </summary>
		[PXDBInt()]
		[PXUIField(DisplayName = "File Field Nbr")]
		public virtual int? FileFieldNbr
		{
			get;
			set;
		}
		public abstract class fileFieldNbr : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlInt, int>.Field<fileFieldNbr>
		{
		}
		#endregion
		#region Constant
		[PXDBString(100, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Constant")]
		public virtual string Constant
		{
			get;
			set;
		}
		public abstract class constant : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlString, string>.Field<constant>
		{
		}
		#endregion
		#region DefaultIfNotFoundInFile
		/// <summary>
		/// IsFixed marks this as a fixed-length column, unlike the other strings in this table, so
		/// stored values may come back padded with spaces up to 100 characters.
		/// </summary>
		[PXDBString(100, IsFixed = true, IsUnicode = true, InputMask = "")]
		[PXUIField(DisplayName = "Default If Not Found In File")]
		public virtual string DefaultIfNotFoundInFile
		{
			get;
			set;
		}
		public abstract class defaultIfNotFoundInFile : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlString, string>.Field<defaultIfNotFoundInFile>
		{
		}
		#endregion
		#region CreatedDateTime
		/// <summary>
		/// The framework fills this and the other Created and LastModified columns on insert and
		/// update; code should not set them.
		/// </summary>
		[PXDBCreatedDateTime()]
		public virtual DateTime? CreatedDateTime
		{
			get;
			set;
		}
		public abstract class createdDateTime : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlDateTime, System.DateTime>.Field<createdDateTime>
		{
		}
		#endregion
		#region CreatedByID
		[PXDBCreatedByID()]
		public virtual Guid? CreatedByID
		{
			get;
			set;
		}
		public abstract class createdByID : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlGuid, System.Guid>.Field<createdByID>
		{
		}
		#endregion
		#region CreatedByScreenID
		[PXDBCreatedByScreenID()]
		public virtual string CreatedByScreenID
		{
			get;
			set;
		}
		public abstract class createdByScreenID : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlString, string>.Field<createdByScreenID>
		{
		}
		#endregion
		#region LastModifiedDateTime
		[PXDBLastModifiedDateTime()]
		public virtual DateTime? LastModifiedDateTime
		{
			get;
			set;
		}
		public abstract class lastModifiedDateTime : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlDateTime, System.DateTime>.Field<lastModifiedDateTime>
		{
		}
		#endregion
		#region LastModifiedByID
		[PXDBLastModifiedByID()]
		public virtual Guid? LastModifiedByID
		{
			get;
			set;
		}
		public abstract class lastModifiedByID : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlGuid, System.Guid>.Field<lastModifiedByID>
		{
		}
		#endregion
		#region LastModifiedByScreenID
		[PXDBLastModifiedByScreenID()]
		public virtual string LastModifiedByScreenID
		{
			get;
			set;
		}
		public abstract class lastModifiedByScreenID : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlString, string>.Field<lastModifiedByScreenID>
		{
		}
		#endregion
		#region Noteid
		[PXNote()]
		public virtual Guid? Noteid
		{
			get;
			set;
		}
		public abstract class noteid : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlGuid, System.Guid>.Field<noteid>
		{
		}
		#endregion
		#region Tstamp
		/// <summary>
		/// Row version the framework compares on update to detect changes made after the row was
		/// read.
		/// </summary>
		[PXDBTimestamp()]
		[PXUIField(DisplayName = "Tstamp")]
		public virtual byte[] Tstamp
		{
			get;
			set;
		}
		public abstract class tstamp : PX.Data.BQL.BqlType<PX.Data.BQL.IBqlByteArray, byte[]>.Field<tstamp>
		{
		}
		#endregion
	}
}
