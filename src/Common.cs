/*
 * Resolves codes from imported data into internal IDs and rewrites values through a configurable
 * cross-reference. Each lookup helper returns the matching ID or null, and a failed lookup sets
 * the shared ref flag to false. No helper ever sets that flag to true, so it only records failures
 * and accumulates them across calls. The cross-reference method maps or reshapes a value using the
 * header record for its map type and, when mapping is enabled, its detail rows.
 */
using System;
using PX.Common;
using PX.Data;
using PX.Objects.AP;
using PX.Objects.GL;
using PX.Objects.CT;
using PX.Objects.CR;
using PX.Objects.PM;

namespace bridaZo
{
    /// <summary>
    /// Localization
    /// </summary>
    [PXLocalizable]
    public static class CWCCLicenseInfo
    {
        /// <summary>
        /// Localizable message text for a failed license check.
        /// </summary>
        public const string NoValidLicense = "No valid ConCurrent license key was found, please correct.";
        /// <summary>
        /// Checks for a valid license
        /// </summary>
        /// <param name="graph">The PXGraph instance on which the license will be checked.</param>
        public static bool IsTheLicenseValid(PXGraph graph)
        {
            // Delegates to an external licensing check with the given graph and fixed arguments,
            // and returns its result unchanged.
            return AlvinixLicensing.CWLicensingMaint.CheckLicense(graph, "CONCURS", "23R2.1.002.0002", "");
        }
    }
    public class Common
    {
        /// <summary>
        /// Branch codes match with no active-status filter. An unknown code yields null and clears
        /// the flag.
        /// </summary>
        public static int? GetBranchID(PXGraph graph, string branchcd, ref bool clean)
        {
            Branch branch = PXSelect<Branch, Where<Branch.branchCD, Equal<Required<Branch.branchCD>>>>.Select(graph, branchcd);
            if (branch != null)
            {
                return branch.BranchID;
            }
            clean = false;
            return null;
        }

        public static int? GetVendorID(PXGraph graph, string vendorcd, ref bool clean)
        {
            // Only active vendors match, so an inactive vendor is reported as unresolved. The same
            // holds for subaccounts and accounts below.
            Vendor v = PXSelect<Vendor, Where<Vendor.acctCD, Equal<Required<Vendor.acctCD>>, And<Vendor.vStatus, Equal<VendorStatus.active>>>>.Select(graph, vendorcd);
            if (v != null)
            {
                return v.BAccountID;
            }
            clean = false;
            return null;
        }

        public static int? GetSubID(PXGraph graph, string subcd, ref bool clean)
        {
            Sub s = PXSelect<Sub, Where<Sub.subCD, Equal<Required<Sub.subCD>>, And<Sub.active, Equal<True>>>>.Select(graph, subcd);
            if (s != null)
            {
                return s.SubID;
            }
            clean = false;
            return null;
        }

        public static int? GetProjectID(PXGraph graph, string projCD, ref bool clean)
        {
            // An empty project code is not an error: it returns null and leaves the flag alone. A
            // non-empty code that matches no contract clears the flag.
            if (!string.IsNullOrEmpty(projCD))
            {
                Contract p = PXSelect<Contract, Where<Contract.contractCD, Equal<Required<Contract.contractCD>>>>.Select(graph, projCD);
                if (p != null)
                {
                    return p.ContractID;
                }
                clean = false;
            }
            return null;
        }

        public static int? GetProjectTaskID(PXGraph graph, int? projID, string taskCD, ref bool clean)
        {
            if (!string.IsNullOrEmpty(taskCD))
            {
                // The task is looked up within the given project, so the same task code under
                // another project does not match.
                PMTask t = PXSelect<PMTask, Where<PMTask.projectID, Equal<Required<PMTask.projectID>>, And<PMTask.taskCD, Equal<Required<PMTask.taskCD>>>>>.Select(graph, projID, taskCD);
                if (t != null)
                {
                    return t.TaskID;
                }
                clean = false;
            }
            return null;
        }

        public static int? GetAccountID(PXGraph graph, string acctcd, ref bool clean)
        {
            Account acct = PXSelect<Account, Where<Account.accountCD, Equal<Required<Account.accountCD>>, And<Account.active, Equal<True>>>>.Select(graph, acctcd);
            if (acct != null)
            {
                return acct.AccountID;
            }
            clean = false;
            return null;
        }

        /// <summary>
        /// Returns 0 only when the account is active and belongs to an account group, and null
        /// otherwise. It never touches any flag, and a null account ID returns without a query.
        /// </summary>
        public static int? GetProjectIDIfNeeded(PXGraph graph, int? accountid)
        {
            if (!accountid.HasValue)
            {
                return null;
            }
            Account acct = PXSelect<Account, Where<Account.accountID, Equal<Required<Account.accountID>>, And<Account.active, Equal<True>>>>.Select(graph, accountid);
            if (acct != null)
            {
                if (acct.AccountGroupID.HasValue)
                {
                    return 0;
                }
            }
            return null;
        }

        #region Xref
        public static String ReturnXrefValue(PXGraph graph, String maptype, String value)
        {
            // Empty input returns an empty string, and a map type with no header returns the value
            // unchanged.
            if (String.IsNullOrEmpty(value))
                return "";

            CWCCCrossRefHdr c = PXSelect<CWCCCrossRefHdr, Where<CWCCCrossRefHdr.mapType, Equal<Required<CWCCCrossRefHdr.mapType>>>>.Select(graph, maptype);
            if (c != null)
            {
                if (c.UseXRefMap == true)
                {
                    CWCCCrossRefDet d = PXSelect<CWCCCrossRefDet, Where<CWCCCrossRefDet.mapType, Equal<Required<CWCCCrossRefDet.mapType>>, And<CWCCCrossRefDet.value, Equal<Required<CWCCCrossRefDet.value>>>>>.Select(graph, maptype, value);
                    if (d != null)
                        return d.MappedValue;
                    // An unmapped value becomes an empty string when the header sets
                    // OnlyProcessTheseBranches, and passes through unchanged otherwise.
                    if (c.OnlyProcessTheseBranches == true)
                        return "";
                    return value;
                }
                else
                {
                    string s = value;
                    // Without a map, the value is reshaped in a fixed order: strip left, strip
                    // right, remove every occurrence of a text, prepend, then append. A strip is
                    // skipped when its count is null, zero or larger than the current length. For
                    // example, "AB1234X" with two left and one right characters stripped and
                    // prefix "P-" becomes "P-1234".
                    if (c.StripLeftChars > 0 && c.StripLeftChars <= value.Length)
                        s = value.Substring(c.StripLeftChars.Value, value.Length - c.StripLeftChars.Value);
                    if (c.StripRightChars > 0 && c.StripRightChars <= s.Length)
                        s = s.Substring(0, s.Length - c.StripRightChars.Value);
                    if (!String.IsNullOrEmpty(c.RemoveThis))
                    {
                        s = s.Replace(c.RemoveThis, "");
                    }
                    if (!String.IsNullOrEmpty(c.PrependWith))
                        s = c.PrependWith + s;
                    if (!String.IsNullOrEmpty(c.AppendWith))
                        s += c.AppendWith;
                    return s;
                }
            }
            return value;
        }
        #endregion
    }
}
