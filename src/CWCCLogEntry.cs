/*
 * Writes and purges log entries in CWCCInfoLog through two static helpers. AddLog creates its own
 * graph for each call and saves one entry at once. PurgeLogs deletes old entries straight in the
 * database.
 */
using System;
using PX.Data;

namespace bridaZo {
  public class CWCCLogEntry : PXGraph<CWCCLogEntry, CWCCInfoLog> {
    public
      PXSelect<CWCCSetup> CWSetup;

    public PXSelect<CWCCInfoLog> InfoLogs;

    public static void PurgeLogs(DateTime? today, CWCCSetup setup) {
      if (setup != null && today != null) {
        // A null setup or date does nothing. Otherwise, when the purge flag is true, every entry
        // created more than 180 days before today is removed in one delete.
        DateTime purgeDate = ((DateTime)today).AddDays(-180);
        if (setup.PurgeLog6Months == true) {
          PXDatabase.Delete<CWCCInfoLog>(new PXDataFieldRestrict<CWCCInfoLog.createdDateTime>(
            PXDbType.DateTime, purgeDate, PXComp.LT));
        }
      }
    }

    public static void AddLog(string from, string msg, string logtype, string product) {
      CWCCLogEntry graph = CreateInstance<CWCCLogEntry>();
      CWCCInfoLog rec = new CWCCInfoLog();
      // The message is cut to 1000 characters and the source to 50; a null msg or from throws
      // here.
      rec.LogMessage = msg.Length > 1000 ? msg.Substring(0, 1000) : msg;
      rec.LoggedFrom = from.Length > 50 ? from.Substring(0, 50) : from;
      rec.LogType = logtype;
      rec.Product = product;
      rec = graph.InfoLogs.Insert(rec);
      graph.Actions.PressSave();
    }
  }
}
