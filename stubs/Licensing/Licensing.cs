// Stand-in for the licensing library that the package calls: it refuses every check, as a licence server
// that holds no licence for this installation. It has no key, setting or switch.
using PX.Data;

namespace AlvinixLicensing
{
    public static class CWLicensingMaint
    {
        public static bool CheckLicense(PXGraph graph, string product, string version, string extra) => false;
    }
}
