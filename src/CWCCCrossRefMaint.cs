/*
 * Edits cross-reference maps: one header per map type in CrossRefHdr, with detail rows in
 * CrossRefDet that follow the current header's MapType. The constructor refuses to open the screen
 * when the license check fails. The row-selected handler switches header fields on and off from
 * UseXRefMap and MapType.
 */
using PX.Data;
using PX.Objects.AP;
using PX.Objects.CS;
using PX.Objects.EP;

namespace bridaZo
{
	public partial class CWCCCrossRefMaint : PXGraph<CWCCCrossRefMaint, CWCCCrossRefHdr>
	{
        #region Ctor
        public CWCCCrossRefMaint()
        {
            if (!CWCCLicenseInfo.IsTheLicenseValid(this))
            {
                throw new PXException("No valid ConCurrent license key was found, please correct.");
            }
        }
        #endregion

        #region Protected Methods
        #region Event Handlers

        protected virtual void _(Events.RowSelected<CWCCCrossRefHdr> e)
        {
            if (e.Row == null) return;
            // The strip, prepend and append settings can be edited only while UseXRefMap is not
            // true; a null value counts as not true, so they stay editable.
            PXUIFieldAttribute.SetEnabled<CWCCCrossRefHdr.stripLeftChars>(e.Cache, e.Row, e.Row.UseXRefMap != true);
            PXUIFieldAttribute.SetEnabled<CWCCCrossRefHdr.stripRightChars>(e.Cache, e.Row, e.Row.UseXRefMap != true);
            PXUIFieldAttribute.SetEnabled<CWCCCrossRefHdr.prependWith>(e.Cache, e.Row, e.Row.UseXRefMap != true);
            PXUIFieldAttribute.SetEnabled<CWCCCrossRefHdr.appendWith>(e.Cache, e.Row, e.Row.UseXRefMap != true);
            // The branch filter is shown and editable only for map type BRANCH, the same code as
            // CWCCMapType.Branch.
            PXUIFieldAttribute.SetVisible<CWCCCrossRefHdr.onlyProcessTheseBranches>(e.Cache, e.Row, e.Row.MapType == "BRANCH");
            PXUIFieldAttribute.SetEnabled<CWCCCrossRefHdr.onlyProcessTheseBranches>(e.Cache, e.Row, e.Row.MapType == "BRANCH");
        }

        #endregion
        #endregion

        #region Public Members
        #region Data Members

        public PXSelect<CWCCSetup> CWSetup;
        public PXSelect<CWCCCrossRefHdr> CrossRefHdr;
        /// <summary>
        /// Detail rows are matched to the header by MapType alone, so switching the current header
        /// switches the whole detail list.
        /// </summary>
        public PXSelect<CWCCCrossRefDet,
            Where<CWCCCrossRefDet.mapType, Equal<Current<CWCCCrossRefHdr.mapType>>>> CrossRefDet;
        #endregion
        #endregion
    }
}
