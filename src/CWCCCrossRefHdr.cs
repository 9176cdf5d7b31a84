using System;
using PX.Data;
using PX.Data.BQL;

namespace bridaZo
{
    /// <summary>
    /// How incoming codes of one map type are changed while staging: through the detail table, or by
    /// stripping, removing, prepending and appending.
    /// </summary>
    [Serializable]
    [PXCacheName("CWCCCrossRefHdr")]
    public class CWCCCrossRefHdr : IBqlTable
    {
        #region MapType
        /// <summary>
        /// The only key, so each map type has exactly one row of these settings.
        /// </summary>
        [CWCCMapType]
        [PXDBString(10, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Map Type")]
        public virtual string MapType { get; set; }
        public abstract class mapType : BqlString.Field<mapType> { }
        #endregion

        #region UseXRefMap
        /// <summary>
        /// Nullable with no default, so a new row leaves it null until it is set.
        /// </summary>
        [PXDBBool()]
        [PXUIField(DisplayName = "Use Cross-Reference Map")]
        public virtual bool? UseXRefMap { get; set; }
        public abstract class useXRefMap : BqlBool.Field<useXRefMap> { }
        #endregion

        #region OnlyProcessTheseBranches
        [PXDBBool()]
        [PXUIField(DisplayName = "Only Process These Branches")]
        public virtual bool? OnlyProcessTheseBranches { get; set; }
        public abstract class onlyProcessTheseBranches : BqlBool.Field<onlyProcessTheseBranches> { }
        #endregion

        #region StripLeftChars
        /// <summary>
        /// The strip counts are nullable with no default, and a new row leaves them null.
        /// </summary>
        [PXDBInt()]
        [PXUIField(DisplayName = "Strip Left Chars")]
        public virtual int? StripLeftChars { get; set; }
        public abstract class stripLeftChars : BqlInt.Field<stripLeftChars> { }
        #endregion

        #region StripRightChars
        [PXDBInt()]
        [PXUIField(DisplayName = "Strip Right Chars")]
        public virtual int? StripRightChars { get; set; }
        public abstract class stripRightChars : BqlInt.Field<stripRightChars> { }
        #endregion

        #region RemoveThis
        /// <summary>
        /// Remove, prepend and append texts hold at most 50 characters, half the width of the
        /// detail table's values.
        /// </summary>
        [PXDBString(50, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Remove This")]
        public virtual string RemoveThis { get; set; }
        public abstract class removeThis : BqlString.Field<removeThis> { }
        #endregion

        #region PrependWith
        [PXDBString(50, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Prepend With")]
        public virtual string PrependWith { get; set; }
        public abstract class prependWith : BqlString.Field<prependWith> { }
        #endregion

        #region AppendWith
        [PXDBString(50, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Append With")]
        public virtual string AppendWith { get; set; }
        public abstract class appendWith : BqlString.Field<appendWith> { }
        #endregion
    }
}
