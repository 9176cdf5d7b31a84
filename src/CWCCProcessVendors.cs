/*
 * Runs a one-button processing screen that pushes changed vendors to Concur. The screen shows one
 * in-memory row, and pressing Process All hands it to ProcVendors, which ignores the row and works
 * through a new graph. It purges old log entries, reads the vendor update preferences and picks
 * vendors with GetVendorInfoForSynch. It then passes them, with the update option, to the injected
 * Concur service and logs the service's result. The setup record decides whether anything is sent
 * and which vendors qualify.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PX.Data;
using PX.Data.BQL;
using PX.Objects.AP;
using PX.Data.BQL.Fluent;
using PX.SM;
using PX.Objects.CR;
using bridaZo;

namespace bridaZo
{
    public class CWCCProcessVendors : PXGraph<CWCCProcessVendors>
    {
        public PXCancel<CWCCProcessDummy> Cancel;
        public PXSetup<CWCCSetup> Setup;

        /// <summary>
        /// Marked virtual so the processing view is not bound to a table; its rows come only from
        /// the recordsToProcess delegate.
        /// </summary>
        [PXVirtualDAC]
        public PXProcessing<CWCCProcessDummy> RecordsToProcess;

        [InjectDependency]
        private protected IConcurService ConcurService { get; set; }

        /// <summary>
        /// Reading Setup.Current loads the preferences record at construction, and PXSetup raises
        /// an error when none has been entered. The license check runs last; if it fails, the
        /// exception stops the graph from being created, so neither the screen nor ProcVendors,
        /// which creates this graph, can proceed.
        /// </summary>
        public CWCCProcessVendors()
        {
            // Setup
            CWCCSetup setup = Setup.Current;

            // Prevent users from adding new rows on this form
            RecordsToProcess.Cache.AllowInsert = false;
            RecordsToProcess.Cache.AllowDelete = false;

            RecordsToProcess.SetSelected<CWCCProcessDummy.selected>();
            RecordsToProcess.SetProcessDelegate
                (
                  delegate (List<CWCCProcessDummy> list)
                  {
                      ProcVendors(list);
                  }
                );
            // Only Process All stays usable: the per-row Process button is disabled and hidden, so
            // processing always receives the single row built by recordsToProcess.
            RecordsToProcess.SetProcessEnabled(false);
            RecordsToProcess.SetProcessVisible(false);
            RecordsToProcess.SetProcessAllCaption("Process Vendor Update To Concur");

            if (!CWCCLicenseInfo.IsTheLicenseValid(this))
            {
                throw new PXException("No valid ConCurrent license key was found, please correct.");
            }
        }

        /// <summary>
        /// Supplies the view's rows on every request: one fresh row, pre-selected and keyed by its
        /// message text, so the list never holds more than that row.
        /// </summary>
        protected virtual IEnumerable recordsToProcess()
        {
            List<CWCCProcessDummy> rows = new List<CWCCProcessDummy>();
            CWCCProcessDummy line = new CWCCProcessDummy
            {             
                Selected = true,
                Msg = "Update Vendors"
            };
            rows.Add(line);                    
            return rows;
        }


        /// <summary>
        /// Holds the placeholder row. Msg is the key so the cache can identify the row, and
        /// Selected is the field SetSelected uses for the processing checkbox.
        /// </summary>
        [PXHidden]
        public class CWCCProcessDummy : IBqlTable
        {
            #region Selected 
            public abstract class selected : BqlBool.Field<selected> { }
            [PXBool]
            [PXUIField(DisplayName = "Selected")]
            public virtual bool? Selected { get; set; }
            #endregion


            #region Msg 
            public abstract class msg
                : BqlString.Field<msg>
            { }

            [PXString(50, IsKey = true)]
            [PXUIField(DisplayName = "Message")]
            public virtual string Msg
            {
                get;
                set;
            }
            #endregion
        }

        /// <summary>
        /// Runs as the process delegate, so it works through its own graph instance rather than the
        /// screen's; the passed list is not read.
        /// </summary>
        public static void ProcVendors(List<CWCCProcessDummy> processRecord)
        {
            string aResult = "";
            CWCCProcessVendors graph = PXGraph.CreateInstance<CWCCProcessVendors>();
            // Log purging happens on every run before any vendor work, using the business date and
            // the preferences record.
            CWCCLogEntry.PurgeLogs(graph.Accessinfo.BusinessDate, graph.Setup.Current);
            List<Vendor> vendors = new List<Vendor>();
            // With the option set to "Off", no vendors are queried or sent; aResult stays empty,
            // so the log call after the branch records an empty message besides the skip note.
            if (graph.Setup.Current.VendorUpdateOption != "Off")
            {
                vendors = GetVendorInfoForSynch(graph);
                aResult = graph.ConcurService.ProcessVendors(vendors, graph.Setup.Current.VendorUpdateOption);
            }
            else
                CWCCLogEntry.AddLog("VendorSynch", "Vendors Not Synched due to preferences",  "I", "VENDSYNCH");
            CWCCLogEntry.AddLog("VendorSynch", aResult, "I", "VENDSYNCH");

        }

        /// <summary>
        /// Picks vendors changed since their last synch: a vendor qualifies when its last-modified
        /// time is later than usrCWCCLastSynch or when that stamp is null (never synched).
        /// VendorsToUpdate then narrows the set, and a value matching no case returns an empty
        /// list. For example, under "Flagged" a vendor edited after its last synch is skipped
        /// unless usrCWCCSynchFlag is true.
        /// </summary>
        protected static List<Vendor> GetVendorInfoForSynch(CWCCProcessVendors graph)
        {
            List<Vendor> returnVendors = new List<Vendor>();
            switch (graph.Setup.Current.VendorsToUpdate)
            {
                case "All":
                    foreach (Vendor ven in SelectFrom<Vendor>
                                                    .Where<Vendor.lastModifiedDateTime.IsGreater<CWCCBAccountExt.usrCWCCLastSynch>
                                                            .Or<CWCCBAccountExt.usrCWCCLastSynch.IsNull>>
                                                 .View.Select(graph))
                    {                      
                        returnVendors.Add(ven);
                    }
                    break;
                case "Class":
                    // And binds tighter than Or, so the two date conditions are bracketed: the
                    // class test applies to every vendor picked.
                    foreach (Vendor ven in SelectFrom<Vendor>
                                                   .Where<Brackets<Vendor.lastModifiedDateTime.IsGreater<CWCCBAccountExt.usrCWCCLastSynch>
                                                           .Or<CWCCBAccountExt.usrCWCCLastSynch.IsNull>>
                                                           .And<Vendor.vendorClassID.IsEqual<P.AsString>>>
                                                 .View.Select(graph, graph.Setup.Current.VendorClassID))
                    {                       
                        returnVendors.Add(ven);
                    }
                    break;
                // Same change filter as "Class", keeping vendors whose class differs from the
                // configured VendorClassID.
                case "Not Class":
                    foreach (Vendor ven in SelectFrom<Vendor>
                                                   .Where<Brackets<Vendor.lastModifiedDateTime.IsGreater<CWCCBAccountExt.usrCWCCLastSynch>
                                                           .Or<CWCCBAccountExt.usrCWCCLastSynch.IsNull>>
                                                           .And<Vendor.vendorClassID.IsNotEqual<P.AsString>>>
                                                 .View.Select(graph, graph.Setup.Current.VendorClassID))
                    {                      
                        returnVendors.Add(ven);
                    }
                    break;
                case "Flagged":
                    foreach (Vendor ven in SelectFrom<Vendor>
                                                   .Where<Brackets<Vendor.lastModifiedDateTime.IsGreater<CWCCBAccountExt.usrCWCCLastSynch>
                                                           .Or<CWCCBAccountExt.usrCWCCLastSynch.IsNull>>
                                                           .And<CWCCBAccountExt.usrCWCCSynchFlag.IsEqual<True>>>
                                                 .View.Select(graph))
                    {                       
                        returnVendors.Add(ven);
                    }
                    break;


            }

            return returnVendors;
        }

    }

}
