using System;
using System.Collections.Generic;
using System.Linq;
using PX.Data;

namespace bridaZo.Tests
{
    /// <summary>Extract maps as a user sets them, and extract files laid out by their field maps.</summary>
    public static class Extracts
    {
        /// <summary>Loads the default maps, points one at a Concur extract and maps each of its field names to a column.</summary>
        public static string[] Map(string synchObject, string concurExtract, Action<CWCCExtractMap> set = null)
        {
            var g = PXGraph.CreateInstance<CWCCExtractMapEntry>();
            g.loaddefaults.Press();
            var fields = PXSelect<CWCCFieldNames>.Select(g).RowCast<CWCCFieldNames>().Where(n => n.SynchObject == synchObject).Select(n => n.AcuFieldName).ToArray();
            g.Extracts.Current = g.Extracts.Select().RowCast<CWCCExtractMap>().Single(m => m.SynchObject == synchObject);
            g.Extracts.Current.ConcurExtract = concurExtract;
            g.Extracts.Current.ExpectedFieldCount = fields.Length - 1;
            set?.Invoke(g.Extracts.Current);
            g.Extracts.Update(g.Extracts.Current);
            for (int i = 0; i < fields.Length; i++)
                g.Mappings.Insert(new CWCCExtractFieldMaps { AcuFieldName = fields[i], FileFieldNbr = i });
            g.Actions.PressSave();
            return fields;
        }

        /// <summary>A header line, then a line for each row; a field not given holds its own name.</summary>
        public static byte[] File(string[] fields, string first, params Dictionary<string, string>[] rows) =>
            System.Text.Encoding.UTF8.GetBytes(string.Join("\n", new[] { first }.Concat(rows.Select(r => Line(fields, r)))) + "\n");

        public static byte[] Zip(params (string Name, string Content)[] entries)
        {
            var zip = new System.IO.MemoryStream();
            using (var archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
                foreach (var e in entries)
                    using (var w = new System.IO.StreamWriter(archive.CreateEntry(e.Name).Open()))
                        w.Write(e.Content);
            return zip.ToArray();
        }

        public static string Line(string[] fields, Dictionary<string, string> row) =>
            string.Join("|", fields.Select(f => row.TryGetValue(f, out var v) ? v : f));

        /// <summary>A cross-reference map of one type, with its details, saved through its screen.</summary>
        public static void CrossRef(string mapType, Action<CWCCCrossRefHdr> set, params (string Value, string Mapped)[] values)
        {
            var g = PXGraph.CreateInstance<CWCCCrossRefMaint>();
            var hdr = new CWCCCrossRefHdr { MapType = mapType };
            set?.Invoke(hdr);
            g.CrossRefHdr.Insert(hdr);
            foreach (var v in values) g.CrossRefDet.Insert(new CWCCCrossRefDet { Value = v.Value, MappedValue = v.Mapped });
            g.Actions.PressSave();
        }
    }
}
