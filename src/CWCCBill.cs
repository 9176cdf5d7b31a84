/*
 * Stored header record of an imported bill. It is keyed by a bill number generated from a
 * numbering sequence and holds the extract and job identifiers, a download date, an import status,
 * attached notes, and the usual audit and concurrency columns. Other code refers to its columns
 * through the nested BQL field classes.
 */
using System;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using PX.Objects.GL;
using PX.Objects.CS;
namespace bridaZo
{
    [Serializable]
    [PXCacheName("CWCCBill")]
    public class CWCCBill : IBqlTable
    {
        #region BillNbr
        /// <summary>
        /// AutoNumber assigns the key from the sequence set in the setup record's invoice numbering
        /// field, dated by the user's business date. The selector lists existing bills with their
        /// extract ID, job ID and download date.
        /// </summary>
        [PXDBString(15, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Bill Number")]
        [PXSelector(typeof(Search<CWCCBill.billNbr>), new Type[4]
        {
           typeof(CWCCBill.billNbr),
          typeof(CWCCBill.extractID),
          typeof(CWCCBill.jobID),
          typeof(CWCCBill.downloadDate)
        })]
        [AutoNumber(typeof(CWCCSetup.invoiceNumberingID), typeof(AccessInfo.businessDate))]
        public virtual string BillNbr { get; set; }
        public abstract class billNbr : BqlString.Field<billNbr> { }
        #endregion

        #region ExtractID
        /// <summary>
        /// PXDefault with no value makes this field required, so the record cannot be saved while
        /// it is empty.
        /// </summary>
        [PXDBString(100, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Extract ID")]
        [PXDefault()]
        public virtual string ExtractID { get; set; }
        public abstract class extractID : BqlString.Field<extractID> { }
        #endregion

        #region JobID
        /// <summary>
        /// Like the extract ID, this must be filled before the record can be saved.
        /// </summary>
        [PXDBString(100, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Job ID")]
        [PXDefault()]
        public virtual string JobID { get; set; }
        public abstract class jobID : BqlString.Field<jobID> { }
        #endregion

        #region Noteid
        /// <summary>
        /// Links the record to the framework's notes and attachments storage.
        /// </summary>
        [PXNote]
        public virtual Guid? Noteid { get; set; }
        public abstract class noteid : BqlGuid.Field<noteid>
        {
        }
        #endregion

        #region DownloadDate
        [PXDBDate()]
        [PXUIField(DisplayName = "Download Date")]
        public virtual DateTime? DownloadDate { get; set; }
        public abstract class downloadDate : BqlDateTime.Field<downloadDate> { }
        #endregion
        #region Status
        /// <summary>
        /// The status attribute supplies the allowed values. The field is read-only on screens, so
        /// only code sets it.
        /// </summary>
        [CWCCImportStatus]
        [PXDBString(10, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Status", Enabled = false)]
        public virtual string Status { get; set; }
        public abstract class status : BqlString.Field<status> { }
        #endregion
        #region CreatedDateTime
        /// <summary>
        /// The framework fills these audit columns on insert and update.
        /// </summary>
        [PXDBCreatedDateTime()]
        public virtual DateTime? CreatedDateTime { get; set; }
        public abstract class createdDateTime : BqlDateTime.Field<createdDateTime> { }

        #endregion
        #region CreatedByID
        [PXDBCreatedByID()]
        public virtual Guid? CreatedByID { get; set; }
        public abstract class createdByID : BqlGuid.Field<createdByID> { }
        #endregion
        #region CreatedByScreenID
        [PXDBCreatedByScreenID()]
        public virtual string CreatedByScreenID { get; set; }
        public abstract class createdByScreenID : BqlString.Field<createdByScreenID> { }

        #endregion
        #region LastModifiedDateTime
        [PXDBLastModifiedDateTime()]
        public virtual DateTime? LastModifiedDateTime { get; set; }
        public abstract class lastModifiedDateTime : BqlDateTime.Field<lastModifiedDateTime> { }

        #endregion
        #region LastModifiedByID
        [PXDBLastModifiedByID()]
        public virtual Guid? LastModifiedByID { get; set; }
        public abstract class lastModifiedByID : BqlGuid.Field<lastModifiedByID> { }

        #endregion
        #region LastModifiedByScreenID
        [PXDBLastModifiedByScreenID()]
        public virtual string LastModifiedByScreenID { get; set; }
        public abstract class lastModifiedByScreenID : BqlString.Field<lastModifiedByScreenID> { }

        #endregion
        #region Tstamp

        /// <summary>
        /// The database timestamp lets the framework detect that the row changed since it was read,
        /// and it rejects the stale update.
        /// </summary>
        [PXDBTimestamp()]
        [PXUIField(DisplayName = "Tstamp")]
        public virtual byte[] Tstamp { get; set; }
        public abstract class tstamp : BqlByteArray.Field<tstamp> { }

        #endregion
    }
}
