/*
 * Keeps the extract definitions, one CWCCExtractMap per synch object, with the field mappings for
 * the current extract's synch object listed beneath it. Load Defaults seeds the APBILL, CHECK and
 * EXPENSE extracts and then has CWCCFieldNameEntry insert the default field-name lists. Get Concur
 * IDs asks the injected IConcurService for the extracts it knows. It returns the list as a
 * downloadable text file, or as a message box if the file is not saved. The license check runs
 * when the graph is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PX.Data;
using PX.SM;

namespace bridaZo {
  public class CWCCExtractMapEntry : PXGraph<CWCCExtractMapEntry, CWCCExtractMap> {
    public CWCCExtractMapEntry() {
      if (!CWCCLicenseInfo.IsTheLicenseValid(this)) {
        throw new PXException("No valid ConCurrent license key was found, please correct.");
      }
    }

    /// <summary>
    /// Filled in by dependency injection; GetExtractIDs calls it without a null check.
    /// </summary>
    [InjectDependency]
    private protected IConcurService ConcurService { get; set; }

    public
      PXSelect<CWCCSetup> CWSetup;

    public PXSelect<CWCCExtractMap> Extracts;

    /// <summary>
    /// PXImport allows bulk loading of mappings into this view.
    /// </summary>
    [PXImport(typeof(CWCCExtractFieldMaps))]
    public PXSelect<CWCCExtractFieldMaps, Where<CWCCExtractFieldMaps.synchObject, Equal<Current<CWCCExtractMap.synchObject>>>>
      Mappings;

    public PXAction<CWCCExtractMap> loaddefaults;

    [PXButton(Tooltip = "Load Defaults")]
    [PXUIField(DisplayName = "Load Defaults",
      MapEnableRights = PXCacheRights.Update,
      MapViewRights = PXCacheRights.Update)]
    public virtual void LoadDefaults() {
      // Rows with a null SynchObject are deleted from the cache as they are met. The first row
      // that has one ends the loop and blocks seeding, so defaults are added only when no extract
      // has a synch object.
      bool doInsert = true;
      foreach (CWCCExtractMap row in Extracts.Select()) {
        if (row.SynchObject != null) {
          doInsert = false;
          break;
        }

        Extracts.Cache.Delete(row);
      }

      if (doInsert) {
        CWCCExtractMap APBILL = new CWCCExtractMap();
        CWCCExtractMap CHECK = new CWCCExtractMap();
        CWCCExtractMap EXPENSE = new CWCCExtractMap();
        APBILL.SynchObject = "APBILL";
        APBILL.ExtractName = "Invoice GL Extract";
        APBILL.Delimiter = "|";
        APBILL.ExpectedFieldCount = 1;

        CHECK.SynchObject = "CHECK";
        CHECK.ExtractName = "Invoice Payment Confirmation";
        CHECK.Delimiter = "|";
        CHECK.ExpectedFieldCount = 1;

        EXPENSE.SynchObject = "EXPENSE";
        EXPENSE.ExtractName = "USD Synchronized Accounting Extract";
        EXPENSE.Delimiter = "|";
        EXPENSE.ExpectedFieldCount = 1;

        Extracts.Insert(APBILL);
        Extracts.Insert(CHECK);
        Extracts.Insert(EXPENSE);
        // Only inserted rows are persisted here. AddDefaults then runs in its own graph with its
        // own save, so these extracts are already written before it starts.
        Extracts.Cache.Persist(PXDBOperation.Insert);
        CreateInstance<CWCCFieldNameEntry>().AddDefaults();
      }
    }

    public PXAction<CWCCExtractMap> getExtractIDs;

    [PXButton(Tooltip = "Get Concur IDs")]
    [PXUIField(DisplayName = "Get Concur IDs",
      MapEnableRights = PXCacheRights.Update,
      MapViewRights = PXCacheRights.Update)]
    public virtual IEnumerable GetExtractIDs(PXAdapter adapter) {
      // Each pair becomes "key - value" plus a newline. An empty dictionary gives an empty string
      // and zero bytes, so no file is made and only the message box appears.
      String rep = "";
      Dictionary<string,string> extracts = ConcurService.GetExtractIDsAndNames();
      foreach (var item in extracts) {
        rep += item.Key + " - ";
        rep += item.Value + Environment.NewLine;
      }
      // ASCII encoding turns any non-ASCII character into '?'.
      byte[] array = Encoding.ASCII.GetBytes(rep);
      if (array.Length > 0)
      {
        var fileName = $"Extracts -{Guid.NewGuid()}.txt";
        FileInfo fileInfo = new FileInfo(fileName, null, array);
        UploadFileMaintenance maintenance = CreateInstance<UploadFileMaintenance>();
        if (maintenance.SaveFile(fileInfo))
        {
          string url = PXRedirectToFileException.BuildUrl(fileInfo.UID);
          // Throwing the redirect is how the file opens; after a successful save the message box
          // below is never reached.
          throw new PXRedirectToUrlException(url, global::PX.Data.PXBaseRedirectException.WindowMode.New, "Concur Extracts");
        }
      }
      Extracts.Ask("Extracts Found in Concur:" + Environment.NewLine + Environment.NewLine + rep, MessageButtons.OK);
      return adapter.Get();
    }
  }
}
