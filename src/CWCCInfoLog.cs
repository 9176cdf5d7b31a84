using System;
using PX.Data;
using PX.Data.BQL;

namespace bridaZo
{
    /// <summary>
    /// One entry of the info log. Each entry is inserted and saved on its own by CWCCLogEntry.AddLog,
    /// so its key is generated.
    /// </summary>
    [Serializable]
    [PXCacheName("CWCCInfoLog")]
    public class CWCCInfoLog : IBqlTable
    {
        #region LogID
        /// <summary>
        /// The identity value is filled in by the database when the row is saved, so it is not
        /// known before the save.
        /// </summary>
        [PXDBIdentity(IsKey = true)]
        [PXUIField(DisplayName = "Log ID", Enabled = false)]
        public virtual int? LogID { get; set; }
        public abstract class logID : BqlInt.Field<logID> { }
        #endregion

        #region LogMessage
        /// <summary>
        /// The column holds at most 1000 characters of message text.
        /// </summary>
        [PXDBString(1000, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Message")]
        public virtual string LogMessage { get; set; }
        public abstract class logMessage : BqlString.Field<logMessage> { }
        #endregion

        #region LoggedFrom
        [PXDBString(50, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Logged From")]
        public virtual string LoggedFrom { get; set; }
        public abstract class loggedFrom : BqlString.Field<loggedFrom> { }
        #endregion

        #region LogType
        /// <summary>
        /// "E" for an error, "I" for information.
        /// </summary>
        [PXDBString(1, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Log Type")]
        public virtual string LogType { get; set; }
        /// <summary>
        /// A single character, so only a one-letter code fits.
        /// </summary>
        public abstract class logType : BqlString.Field<logType> { }
        #endregion

        #region Product
        [CWCCSynchObjectForLog]
        [PXDBString(10, IsUnicode = true, InputMask = "")]
        [PXUIField(DisplayName = "Product")]
        public virtual string Product { get; set; }
        public abstract class product : BqlString.Field<product> { }
        #endregion

        #region CreatedDateTime
        /// <summary>
        /// Filled in by the framework when the row is inserted, and not editable on the screen.
        /// </summary>
        [PXDBCreatedDateTime()]
        [PXUIField(DisplayName = "Created Date Time", Enabled = false)]
        public virtual DateTime? CreatedDateTime { get; set; }
        public abstract class createdDateTime : BqlDateTime.Field<createdDateTime> { }
        #endregion
    }
}
