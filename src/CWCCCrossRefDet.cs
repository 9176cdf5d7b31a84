using System;
using PX.Data;
using PX.Data.BQL;

namespace bridaZo
{
    /// <summary>
    /// One incoming value of a map type and the value it is replaced with.
    /// </summary>
    [Serializable]
    [PXCacheName("CWCCCrossRefDet")]
    public class CWCCCrossRefDet : IBqlTable
    {
        #region MapType
        /// <summary>
        /// The key is MapType plus Value, so one incoming value has at most one mapping per map
        /// type. MapType is taken from the parent header row.
        /// </summary>
        [PXDBString(10, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXDBDefault(typeof(CWCCCrossRefHdr.mapType))]
        [PXParent(typeof(Select<CWCCCrossRefHdr, Where<CWCCCrossRefHdr.mapType, Equal<Current<CWCCCrossRefDet.mapType>>>>))]
        [PXUIField(DisplayName = "Map Type")]
        public virtual string MapType { get; set; }
        public abstract class mapType : BqlString.Field<mapType> { }
        #endregion

        #region Value
        [PXDBString(100, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Value")]
        public virtual string Value { get; set; }
        public abstract class value : BqlString.Field<value> { }
        #endregion

        #region MappedValue
        /// <summary>
        /// Not part of the key, so changing the mapped value updates the row in place.
        /// </summary>
        [PXDBString(100, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Mapped Value")]
        public virtual string MappedValue { get; set; }
        public abstract class mappedValue : BqlString.Field<mappedValue> { }
        #endregion
    }
}
