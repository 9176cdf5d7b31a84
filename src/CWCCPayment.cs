using System;
using PX.Data;
using PX.Data.BQL;
using PX.Objects.CS;

namespace bridaZo
{
    /// <summary>
    /// Holds one downloaded payment file, keyed by PaymentNbr.
    /// </summary>
    [Serializable]
    [PXCacheName("CWCCPayment")]
    public class CWCCPayment : IBqlTable
    {
        #region PaymentNbr
        /// <summary>
        /// The number comes from the payment numbering sequence in setup.
        /// </summary>
        [PXDBString(15, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Payment Number")]
        [PXSelector(typeof(Search<CWCCPayment.paymentNbr>), new Type[4]
        {
          typeof(CWCCPayment.paymentNbr),
          typeof(CWCCPayment.extractID),
          typeof(CWCCPayment.jobID),
          typeof(CWCCPayment.jobDate)
        })]
        [AutoNumber(typeof(CWCCSetup.paymentNumberingID), typeof(AccessInfo.businessDate))]
        public virtual string PaymentNbr { get; set; }
        /// <summary>
        /// The lookup on PaymentNbr lists the number, extract ID, job ID and job date, not the date
        /// it was pulled.
        /// </summary>
        public abstract class paymentNbr : BqlString.Field<paymentNbr> { }
        #endregion

        #region ExtractID
        [PXDBString(100, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Extract ID")]
        public virtual string ExtractID { get; set; }
        public abstract class extractID : BqlString.Field<extractID> { }
        #endregion

        #region JobID
        [PXDBString(100, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Job ID")]
        public virtual string JobID { get; set; }
        public abstract class jobID : BqlString.Field<jobID> { }
        #endregion

        #region PulledFromConcurDate
        /// <summary>
        /// Kept apart from JobDate, which is read from the file itself.
        /// </summary>
        [PXDBDate()]
        [PXUIField(DisplayName = "Pulled From Concur")]
        public virtual DateTime? PulledFromConcurDate { get; set; }
        public abstract class pulledFromConcurDate : BqlDateTime.Field<pulledFromConcurDate> { }
        #endregion

        #region JobDate
        /// <summary>
        /// The date on the first line of the payment file.
        /// </summary>
        [PXDBDate()]
        [PXUIField(DisplayName = "Job Date")]
        public virtual DateTime? JobDate { get; set; }
        public abstract class jobDate : BqlDateTime.Field<jobDate> { }
        #endregion

        #region PaymentCount
        /// <summary>
        /// Nullable with no default, so it stays null until set.
        /// </summary>
        [PXDBInt()]
        [PXUIField(DisplayName = "Payment Count")]
        public virtual int? PaymentCount { get; set; }
        public abstract class paymentCount : BqlInt.Field<paymentCount> { }
        #endregion

        #region Status
        /// <summary>
        /// Not editable on the screen; the value is set by code.
        /// </summary>
        [CWCCImportStatus]
        [PXDBString(10, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Status", Enabled = false)]
        public virtual string Status { get; set; }
        public abstract class status : BqlString.Field<status> { }
        #endregion

        #region Noteid
        /// <summary>
        /// The note ID links notes and attached files to the row.
        /// </summary>
        [PXNote]
        public virtual Guid? Noteid { get; set; }
        public abstract class noteid : BqlGuid.Field<noteid> { }
        #endregion
    }
}
