/*
 * Maintains the Concur connection preferences record and offers actions to obtain a refresh token,
 * display stored keys and test the connection. Client secret, refresh token and Concur token are
 * encrypted fields. Each handler that must read them switches decryption on with SetDecrypted and
 * checks the plain values, and the event handlers switch it back off afterwards. The refresh-token
 * and test actions hand the record and its cache to the injected Concur service inside a long
 * operation. They report success by raising a PXException whose text is shown to the user.
 */
using System;
using System.Collections;
using PX.Data;
using PX.Data.BQL.Fluent;
using PX.Common;
using System.Collections.Generic;
using PX.Objects.AP;
using PX.Objects.CR;


namespace bridaZo
{

    public class CWCCSetupMaint : PXGraph<CWCCSetupMaint>
    {
        public PXSave<CWCCSetup> Save;
        public PXCancel<CWCCSetup> Cancel;

        [InjectDependency]
        private protected IConcurService ConcurService { get; set; }


        /// <summary>
        /// Plain view over the preferences table, with no join or filter; its Current record is the
        /// one every action and handler works on.
        /// </summary>
        public FbqlSelect<SelectFromBase<CWCCSetup, TypeArrayOf<IFbqlJoin>.Empty>,
               CWCCSetup>.View CWSetup;

        public PXAction<CWCCSetup> GetRefreshToken;
        /// <summary>
        /// Requests a refresh token only when none is stored yet and the data center URI, client
        /// ID, client secret, company UUID and Concur token are all present; otherwise it does
        /// nothing. The same test enables this button in RowSelected.
        /// </summary>
        [PXButton()]
        [PXUIField(DisplayName = "Get Refresh Token", Enabled = true)]
        protected virtual IEnumerable getRefreshToken(PXAdapter adapter)
        {
            CWCCSetup config = CWSetup.Current;
            PXCache configCache = CWSetup.Cache;
            // The encrypted fields are decrypted first so the null checks below see their plain
            // values.
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.clientSecret>(configCache, config, true);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.refreshToken>(configCache, config, true);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.concurToken>(configCache, config, true);
            if (config.RefreshToken == null &&
               config.DataCenterURI != null &&
               config.ClientID != null &&
               config.ClientSecret != null &&
               config.CompanyUUID != null &&
               config.ConcurToken != null)
            {
                PXLongOperation.StartOperation(this, delegate
                {
                    try
                    {
                        // The long operation runs apart from this screen's request, so a new graph
                        // is created, and its own Current record is passed to the service and then
                        // saved.
                        CWCCSetupMaint graphSetupMaint = CreateInstance<CWCCSetupMaint>();
                        string newRefreshToken = "";
                        newRefreshToken = graphSetupMaint.ConcurService.GetRefreshToken(graphSetupMaint.CWSetup.Current, graphSetupMaint.CWSetup.Cache);
                        // An empty or null token leaves the record unchanged and ends the
                        // operation with no message.
                        if (!string.IsNullOrEmpty(newRefreshToken))
                        {
                            graphSetupMaint.CWSetup.Current.RefreshToken = newRefreshToken;
                            graphSetupMaint.CWSetup.Update(graphSetupMaint.CWSetup.Current);
                            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.clientSecret>(configCache, config, false);
                            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.refreshToken>(configCache, config, false);
                            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.concurToken>(configCache, config, false);
                            graphSetupMaint.Actions.PressSave();
                            // Raising this exception after the save is how the success text
                            // reaches the user as the operation's result.
                            throw new PXException("Refresh Token was obtained from Concur.");
                        }

                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                });
            }
            return adapter.Get();
        }

        public PXAction<CWCCSetup> ShowKeys;
        [PXButton()]
        [PXUIField(DisplayName = "Show Keys", Enabled = true)]
        protected virtual IEnumerable showKeys(PXAdapter adapter)
        {
            // Decrypts the client secret and refresh token so the dialog shows their plain text.
            CWCCSetup config = CWSetup.Current;
            PXCache configCache = CWSetup.Cache;
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.clientSecret>(configCache, config, true);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.refreshToken>(configCache, config, true);
            CWSetup.Ask("Client Secret: " + config.ClientSecret + Environment.NewLine + "RefreshToken: " + config.RefreshToken, MessageButtons.OK);
            return adapter.Get();
        }

        public PXAction<CWCCSetup> TestConfig;
        [PXButton()]
        [PXUIField(DisplayName = "Test Connection", Enabled = true)]
        protected virtual IEnumerable testConfig(PXAdapter adapter)
        {
            // Saving first writes any pending edits, so the values tested are the ones persisted.
            Save.Press();
            CWCCSetup config = CWSetup.Current;
            PXCache configCache = CWSetup.Cache;
            
            PXLongOperation.StartOperation(this, delegate
            {
                try
                {
                    CWCCSetupMaint graphSetupMaint = CreateInstance<CWCCSetupMaint>();
                    // Only a true result produces the success message; a false result ends the
                    // operation without one.
                    if (graphSetupMaint.ConcurService.TestConfig(config, configCache))
                        throw new PXException("A successful login was completed using the current configuration.");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            });
            return adapter.Get();
        }

        /// <summary>
        /// Sets RefreshTokenStatus for each record as it is read from the database. The refresh
        /// token is decrypted just for the null test, and decryption is switched back off
        /// afterwards.
        /// </summary>
        protected virtual void _(Events.RowSelecting<CWCCSetup> e)
        {
            if (e.Row == null) return;
            CWCCSetup config = e.Row;
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.refreshToken>(e.Cache, e.Row, true);
            if (config.RefreshToken == null)
                config.RefreshTokenStatus = "NOT INSTALLED";
            else
                config.RefreshTokenStatus = "INSTALLED";

            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.refreshToken>(e.Cache, e.Row, false);
        }

        /// <summary>
        /// Enables fields from the current choices. For example, VendorsToUpdate "Class" or "Not
        /// Class" with VendorUpdateOption other than "Off" enables the class field. InvoiceTarget
        /// "BILLCHECK" enables both bill options, and any target other than "OFF" enables both
        /// check options.
        /// </summary>
        protected virtual void _(Events.RowSelected<CWCCSetup> e)
        {
            if (e.Row == null) return;
            CWCCSetup config = e.Row;
            PXUIFieldAttribute.SetEnabled<CWCCSetup.expenseTarget>(e.Cache, e.Row, e.Row.EnableExpenseDownload == true);
            PXUIFieldAttribute.SetEnabled<CWCCSetup.vendorsToUpdate>(e.Cache, e.Row, e.Row.VendorUpdateOption != "Off");
            PXUIFieldAttribute.SetEnabled<CWCCSetup.vendorClassID>(e.Cache, e.Row, (e.Row.VendorsToUpdate == "Class" || e.Row.VendorsToUpdate == "Not Class") && e.Row.VendorUpdateOption != "Off");
            PXUIFieldAttribute.SetEnabled<CWCCSetup.enableBillDownload>(e.Cache, e.Row, e.Row.InvoiceTarget == "BILLCHECK");
            PXUIFieldAttribute.SetEnabled<CWCCSetup.enableBillWriteToAP>(e.Cache, e.Row, e.Row.InvoiceTarget == "BILLCHECK");
            PXUIFieldAttribute.SetEnabled<CWCCSetup.enableCheckDownload>(e.Cache, e.Row, e.Row.InvoiceTarget != "OFF");
            PXUIFieldAttribute.SetEnabled<CWCCSetup.enableCheckWriteToAP>(e.Cache, e.Row, e.Row.InvoiceTarget != "OFF");

            // Decryption is on only for the credential test that enables GetRefreshToken and is
            // switched off again below.
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.clientSecret>(e.Cache, e.Row, true);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.refreshToken>(e.Cache, e.Row, true);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.concurToken>(e.Cache, e.Row, true);
            if (config.RefreshToken == null &&
                config.DataCenterURI != null &&
                config.ClientID != null &&
                config.ClientSecret != null &&
                config.CompanyUUID != null &&
                config.ConcurToken != null)
            {
                GetRefreshToken.SetEnabled(true);
            }
            else
            {
                GetRefreshToken.SetEnabled(false);
            }
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.clientSecret>(e.Cache, e.Row, false);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.refreshToken>(e.Cache, e.Row, false);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.concurToken>(e.Cache, e.Row, false);


        }
    }
}
