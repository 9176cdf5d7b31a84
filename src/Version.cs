/*
 * Package name and version string, held as compile-time constants.
 */
namespace bridaZo
{
    public static class Version
    {
        public const string PkgName = "CONCURS";
        public const string PkgVersion = "23R2.1.002.0002";
    }
}
