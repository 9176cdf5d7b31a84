/*
 * Declares the operations needed from the remote service: checking configuration, getting a
 * refresh token, pulling bills, payments and expenses, listing extracts and updating vendors.
 */
using PX.Data;
using System.Collections.Generic;
using PX.Objects.AP;
using Autofac;

namespace bridaZo
{
    public interface IConcurService
    {
        bool TestConfig(CWCCSetup config, PXCache configCache);

        string GetRefreshToken(CWCCSetup config, PXCache configCache);

        List<CWCCBill> GetBills();

        List<CWCCPayment> GetPayments();

        List<CWCCExpense> GetExpenses();

        Dictionary<string, string> GetExtractIDsAndNames();

        string ProcessVendors(List<Vendor> vendors, string synchOption);
    }
}
