/*
 * Adds three stored fields to the business account record so they are saved, shown and queryable
 * with it: a synch flag, a last-synch date and a from-Concur flag. Each property is paired with a
 * BQL field class that queries use to reference it.
 */
namespace bridaZo
{
    using PX.Data;
    using PX.Objects.CR;
    using System;

    public sealed class CWCCBAccountExt : PXCacheExtension<PX.Objects.CR.BAccount>
	{
		/// <summary>
		/// Returning true keeps the extension enabled in every context, so these fields are always
		/// present on the account.
		/// </summary>
		public static bool IsActive()
		{
			return true;
		}
		#region UsrCWCCSynchFlag

		[PXDBBool()]
		[PXUIField(DisplayName = "Synch Flag")]
		public bool? UsrCWCCSynchFlag { get; set; }
		public abstract class usrCWCCSynchFlag : PX.Data.BQL.BqlBool.Field<usrCWCCSynchFlag> { }
		#endregion

		#region UsrCWCCLastSynch
		[PXDBDate()]
		[PXUIField(DisplayName = "LastSynch")]
		public DateTime? UsrCWCCLastSynch { get; set; }
		public abstract class usrCWCCLastSynch : PX.Data.BQL.BqlDateTime.Field<usrCWCCLastSynch> { }

        #endregion

		#region UsrCWCCDFromConcur
		/// <summary>
		/// Set for an account that came from Concur; the last synch is stamped only on the others.
		/// </summary>
		[PXDBBool()]
		[PXDefault(false, PersistingCheck = PXPersistingCheck.Nothing)]
		[PXUIField(DisplayName = "From Concur")]
		public bool? UsrCWCCDFromConcur { get; set; }
		public abstract class usrCWCCDFromConcur : PX.Data.BQL.BqlBool.Field<usrCWCCDFromConcur> { }
		#endregion
    }
}
