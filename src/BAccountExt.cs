using AlvinixLicensing;
using PX.Data;
using PX.Objects.GL;
using PX.Objects;
using PX.Objects.CS;
using System;
using PX.Objects.CR;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;

namespace bridaZo
{
    /// <summary>
    /// Declares sync fields on BAccount records so each account can be flagged for sync and
    /// remember when it last synced. CWCCBAccountExt declares the same fields, so this extension
    /// stays inactive and the two do not conflict.
    /// </summary>
    public class BAccountExt : PXCacheExtension<BAccount>
    {
        public static bool IsActive()
        {
            return false;
        }

        #region Custom Fields
        #region Synch Flag

        /// <summary>
        /// Nullable bool stored in its own column; a null value is neither flagged nor unflagged.
        /// </summary>
        [PXDBBool]
        [PXUIField(DisplayName = "Synch Flag")]
        public virtual bool? UsrCWCCSynchFlag { get; set; }
        /// <summary>
        /// The BQL field class lets queries filter accounts by the sync flag.
        /// </summary>
        public abstract class usrCWCCSynchFlag : PX.Data.BQL.BqlBool.Field<usrCWCCSynchFlag> { }

        #endregion

        #region LastSynch

        /// <summary>
        /// Stores a date only, so two syncs on the same day keep the same value.
        /// </summary>
        [PXDBDate()]
        [PXUIField(DisplayName = "LastSynch")]
        public virtual DateTime? UsrCWCCLastSynch { get; set; }
        public abstract class usrCWCCLastSynch : PX.Data.BQL.BqlDateTime.Field<usrCWCCLastSynch> { }

        #endregion
        #endregion
    }
}
