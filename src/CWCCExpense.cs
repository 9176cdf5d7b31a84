using System;
using PX.Data;
using PX.Data.BQL;
using PX.Objects.CS;

namespace bridaZo
{
    /// <summary>
    /// Holds one downloaded expense job, keyed by ExpenseNbr.
    /// </summary>
    [Serializable]
    [PXCacheName("CWCCExpense")]
    public class CWCCExpense : IBqlTable
    {
        #region ExpenseNbr
        /// <summary>
        /// The number comes from the expense numbering sequence in setup.
        /// </summary>
        [PXDBString(15, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Expense Number")]
        [PXSelector(typeof(Search<CWCCExpense.expenseNbr>), new Type[4]
        {
          typeof(CWCCExpense.expenseNbr),
          typeof(CWCCExpense.extractID),
          typeof(CWCCExpense.jobID),
          typeof(CWCCExpense.downloadDate)
        })]
        [AutoNumber(typeof(CWCCSetup.expenseNumberingID), typeof(AccessInfo.businessDate))]
        public virtual string ExpenseNbr { get; set; }
        /// <summary>
        /// The lookup on ExpenseNbr lists the number, extract ID, job ID and download date.
        /// </summary>
        public abstract class expenseNbr : BqlString.Field<expenseNbr> { }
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

        #region DownloadDate
        [PXDBDate()]
        [PXUIField(DisplayName = "Download Date")]
        public virtual DateTime? DownloadDate { get; set; }
        public abstract class downloadDate : BqlDateTime.Field<downloadDate> { }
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

        #region Target
        /// <summary>
        /// Where the expense is posted, "GL" or "APBill"; taken from the setup when the expense is made.
        /// </summary>
        [CWCCExpenseTarget]
        [PXDBString(10, IsUnicode = true, InputMask = "")]
        [PXDefault(typeof(CWCCSetup.expenseTarget), PersistingCheck = PXPersistingCheck.Nothing)]
        [PXUIField(DisplayName = "Target")]
        public virtual string Target { get; set; }
        /// <summary>
        /// PersistingCheck.Nothing lets the row save with an empty target when the setup gives
        /// none.
        /// </summary>
        public abstract class target : BqlString.Field<target> { }
        #endregion

        #region BatchNbr
        /// <summary>
        /// Not editable on the screen. At 15 characters, it matches the width of ExpenseNbr.
        /// </summary>
        [PXDBString(15, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Batch Nbr", Enabled = false)]
        public virtual string BatchNbr { get; set; }
        public abstract class batchNbr : BqlString.Field<batchNbr> { }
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
