using PX.Data;
using PX.Common;

using AlvinixLicensing;


namespace bridaZo
{
    /// <summary>
    /// Strings in this class are picked up for translation, so NoValidLicense can be shown
    /// localized.
    /// </summary>
    [PXLocalizable]
    public static class LicenseInfo
    {
        #region Constants
        public const string NoValidLicense = "No valid ConCurrent license key was found, please correct.";
        #endregion

        #region Methods
        /// <summary>
        /// Asks the licensing check for the product code and build string passed below.
        /// </summary>
        public static bool IsTheLicenseValid(PXGraph graph)
        {
            return CWLicensingMaint.CheckLicense(graph, "CONCURS", "23R1.1.002.0002", "");
        }
        #endregion
    }
}
