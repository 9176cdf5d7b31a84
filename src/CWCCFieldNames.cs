using System;
using PX.Data;
using PX.Data.BQL;

namespace bridaZo
{
    /// <summary>
    /// A field name that the mappings of a synch object can use. Keyed by synch object and name, so a
    /// name is kept once per synch object.
    /// </summary>
    [Serializable]
    [PXCacheName("CWCCFieldNames")]
    public class CWCCFieldNames : IBqlTable
    {
        #region SynchObject
        [PXDBString(10, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Synch Object")]
        public virtual string SynchObject { get; set; }
        public abstract class synchObject : BqlString.Field<synchObject> { }
        #endregion

        #region AcuFieldName
        [PXDBString(100, IsKey = true, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Acu Field Name")]
        public virtual string AcuFieldName { get; set; }
        public abstract class acuFieldName : BqlString.Field<acuFieldName> { }
        #endregion
    }
}
