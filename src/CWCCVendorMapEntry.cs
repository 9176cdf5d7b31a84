/*
 * Maintains CWCCVendorMap rows through an importable grid, with per-row save and cancel, and reads
 * CWCCSetup through a separate view. The Load Vend Defaults action seeds field-name records for
 * the "VENDSYNCH" sync object in a CWCCFieldNameEntry graph and saves them there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PX.Data;
using PX.Data.BQL.Fluent;
using PX.Objects.AP;
using PX.Objects.CR;
using PX.Objects.CS;

namespace bridaZo
{
    public class CWCCVendorMapEntry : PXGraph<CWCCVendorMapEntry>
    {
        public PXSavePerRow<CWCCVendorMap, CWCCVendorMap.concurField> Save;

        public PXCancel<CWCCVendorMap> Cancel;

        public SelectFrom<CWCCSetup>.View CWSetup;
       /// <summary>
       /// PXImport lets users upload CWCCVendorMap rows into this grid from a file.
       /// </summary>
       [PXImport(typeof(CWCCVendorMap))]
        public SelectFrom<CWCCVendorMap>.View Mappings;

        public PXAction<CWCCVendorMap> loaddefaults;
        [PXButton(Tooltip = "Load Vend Defaults")]
        [PXUIField(DisplayName = "Load Vend Defaults", MapEnableRights = PXCacheRights.Delete, MapViewRights = PXCacheRights.Delete)]
        public virtual System.Collections.IEnumerable LoadDefaults(PXAdapter adapter)
        {
            // A separate graph holds the inserts, so they go to its FieldNames cache rather than
            // this graph's caches.
            CWCCFieldNameEntry graph = PXGraph.CreateInstance<CWCCFieldNameEntry>();
            List<String> list = new List<String>();
            list.Add("AcctReferenceNbr");
            list.Add("AddressLine1");
            list.Add("AddressLine2");
            list.Add("City");
            list.Add("EMail");
            list.Add("FirstName");
            list.Add("LastName");
            list.Add("Phone1");
            list.Add("CountryID");
            list.Add("Currency");
            list.Add("TermsIDDays");
            list.Add("TermsIDPct");
            list.Add("VendorCD");
            list.Add("PaymentMethodType");
            list.Add("TermsDueDate");
            list.Add("PostalCode");
            list.Add("TaxRegistrationID");
            list.Add("EMail");
            list.Add("VCarrierID");
            list.Add("VShipTermsID");
            list.Add("State");
            list.Add("AcctName");
            list.Add("Notes");
            list.Add("<Not Mapped>");

            foreach (string acuFieldName in list)
            {
                CWCCFieldNames row = new CWCCFieldNames();
                row.AcuFieldName = acuFieldName;
                
                // Every seeded row is tagged "VENDSYNCH", grouping it under vendor sync.
                row.SynchObject = "VENDSYNCH";
               graph.FieldNames.Insert(row);
            }
            // Inserted rows persist only here, all in one save.
            graph.Actions.PressSave();

            // Returning adapter.Get() keeps the current record after the action.
            return adapter.Get();
        }

    }
}
