using System;
using PX.Data;
using PX.Data.BQL;

namespace bridaZo
{
    /// <summary>
    /// The extract of one synch object: which Concur extract it comes from and how its files are read.
    /// </summary>
    [Serializable]
    [PXCacheName("CWCCExtractMap")]
    public class CWCCExtractMap : IBqlTable
    {
        #region SynchObject
        [CWCCSynchObject]
        [PXDBString(10, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Synch Object")]
        public virtual string SynchObject { get; set; }
        public abstract class synchObject : BqlString.Field<synchObject> { }
        #endregion

        #region ExtractName
        [PXDBString(100, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Extract Name")]
        public virtual string ExtractName { get; set; }
        public abstract class extractName : BqlString.Field<extractName> { }
        #endregion

        #region ConcurExtract
        /// <summary>
        /// The extract id in Concur, as Get Concur IDs lists it.
        /// </summary>
        [PXDBString(100, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Concur Extract ID")]
        public virtual string ConcurExtract { get; set; }
        public abstract class concurExtract : BqlString.Field<concurExtract> { }
        #endregion

        #region Delimiter
        /// <summary>
        /// Bill and payment files are split on its first character only.
        /// </summary>
        [PXDBString(5, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Delimiter")]
        public virtual string Delimiter { get; set; }
        public abstract class delimiter : BqlString.Field<delimiter> { }
        #endregion

        #region ExpectedFieldCount
        [PXDBInt()]
        [PXUIField(DisplayName = "Expected Field Count")]
        public virtual int? ExpectedFieldCount { get; set; }
        public abstract class expectedFieldCount : BqlInt.Field<expectedFieldCount> { }
        #endregion

        #region Zip
        [PXDBBool()]
        [PXUIField(DisplayName = "Zip")]
        public virtual bool? Zip { get; set; }
        public abstract class zip : BqlBool.Field<zip> { }
        #endregion

        #region FileFilter
        /// <summary>
        /// With Zip set, only archive entries whose names hold this text are read.
        /// </summary>
        [PXDBString(100, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "File Filter")]
        public virtual string FileFilter { get; set; }
        public abstract class fileFilter : BqlString.Field<fileFilter> { }
        #endregion

        #region EnableMultiBranch
        [PXDBBool()]
        [PXUIField(DisplayName = "Enable Multi Branch")]
        public virtual bool? EnableMultiBranch { get; set; }
        public abstract class enableMultiBranch : BqlBool.Field<enableMultiBranch> { }
        #endregion

        #region BranchField
        /// <summary>
        /// The file column that holds the branch, when multi branch is enabled.
        /// </summary>
        [PXDBInt()]
        [PXUIField(DisplayName = "Branch Field Nbr")]
        public virtual int? BranchField { get; set; }
        public abstract class branchField : BqlInt.Field<branchField> { }
        #endregion
    }
}
