// Stand-in for the ERP host framework (PX.* namespaces), written from the package's calls:
// the cache of a DAC in a graph, with defaults, keys, Current and Persist. Not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PX.Data
{
    public enum PXDBOperation { Select, Update, Insert, Delete }
    internal enum PXEntryStatus { Notchanged, Updated, Inserted, Deleted }

    public abstract class PXCacheExtension { }
    public abstract class PXCacheExtension<Table> : PXCacheExtension where Table : IBqlTable { }

    public static class PXCacheEx
    {
        public static TExtension GetExtension<TExtension>(this IBqlTable item) where TExtension : PXCacheExtension =>
            (TExtension)DacInfo.Extension(item, typeof(TExtension));
    }

    public class PXFieldState
    {
        public object Value;
        public bool Enabled = true, Visible = true;
    }

    public abstract class PXCache
    {
        sealed class Item { public object Row; public PXEntryStatus Status; public Dictionary<string, object> Last; }

        readonly List<Item> items = new List<Item>();
        static readonly ConditionalWeakTable<object, object> parents = new ConditionalWeakTable<object, object>();
        static readonly Guid user = new Guid("b5344897-037e-4d58-b5c3-1bdfd0f47bf9");
        internal readonly Dictionary<string, PXFieldState> States = new Dictionary<string, PXFieldState>(StringComparer.OrdinalIgnoreCase);

        public PXGraph Graph { get; internal set; }
        public abstract Type GetItemType();
        internal DacInfo Info => DacInfo.Get(GetItemType());
        public bool AllowInsert { get; set; } = true;
        public bool AllowDelete { get; set; } = true;

        public object Current { get; set; }

        public object CreateInstance() => Activator.CreateInstance(GetItemType());

        Item Tracked(object row) => items.FirstOrDefault(i => ReferenceEquals(i.Row, row))
            ?? items.FirstOrDefault(i => Info.KeyOf(i.Row) == Info.KeyOf(row));

        Item Track(object row, PXEntryStatus status, Dictionary<string, object> last = null)
        {
            var it = new Item { Row = row, Status = status, Last = last ?? Info.Values(row, false) };
            items.Add(it);
            return it;
        }

        /// <summary>
        /// Stored rows, read anew (raising RowSelecting) unless the cache holds a change of them, and
        /// inserted rows; deleted ones are left out.
        /// </summary>
        internal List<object> AllRows()
        {
            var rows = new List<object>();
            foreach (var r in PXDatabase.Rows(GetItemType()))
            {
                var key = Info.KeyOf(r.Values);
                var it = items.FirstOrDefault(i => Info.KeyOf(i.Row) == key);
                if (it == null)
                {
                    var row = Info.Materialize(r.Values);
                    Graph.Raise("RowSelecting", this, row);
                    rows.Add(row);
                }
                else if (it.Status != PXEntryStatus.Deleted) rows.Add(it.Row);
            }
            rows.AddRange(items.Where(i => i.Status == PXEntryStatus.Inserted && !rows.Contains(i.Row)).Select(i => i.Row));
            return rows;
        }

        public object Locate(object row)
        {
            var it = Tracked(row);
            if (it != null) return it.Status == PXEntryStatus.Deleted ? null : it.Row;
            return AllRows().FirstOrDefault(r => Info.KeyOf(r) == Info.KeyOf(row));
        }

        public object Insert() => Insert(CreateInstance());

        /// <summary>Applies the defaults and adds the row itself to the cache; a key already there gives null.</summary>
        public object Insert(object row)
        {
            var info = Info;
            // Defaults come from the attributes alone. No FieldDefaulting, RowInserting or
            // FieldUpdated handler runs here, though the framework raises them on insert.
            foreach (var f in info.Fields.Where(f => info.Get(row, f) == null))
            {
                // A new identity takes the next store value at once. The framework gives the row a
                // temporary negative value until it is persisted.
                if (f.Attr<PXDBIdentityAttribute>() != null) info.Set(row, f, PXDatabase.Next(info.Root.FullName));
                else if (f.Attr<PXNoteAttribute>() != null) info.Set(row, f, Guid.NewGuid());
                else if (f.Attr<PXDBDefaultAttribute>() is PXDBDefaultAttribute db)
                {
                    var parent = Graph.CurrentRow(db.SourceType.DeclaringType);
                    if (parent != null) { parents.Remove(row); parents.Add(row, parent); }
                    info.Set(row, f, BqlQuery.FieldValue(db.SourceType, parent));
                }
                else if (f.Attr<PXDefaultAttribute>() is PXDefaultAttribute d)
                    info.Set(row, f, d.SourceType != null ? BqlQuery.FieldValue(d.SourceType, Graph.SetupRow(d.SourceType.DeclaringType)) : d.Constant);
            }
            foreach (var f in info.Fields.Where(f => info.Get(row, f) == null))
            {
                if (f.Attr<PXLineNbrAttribute>() != null)
                {
                    var siblings = AllRows().Where(r => info.Keys.Where(k => k != f).All(k => Equals(info.Get(r, k), info.Get(row, k))));
                    info.Set(row, f, siblings.Select(r => (int?)info.Get(r, f) ?? 0).DefaultIfEmpty(0).Max() + 1);
                }
                else if (f.Attr<PX.Objects.CS.AutoNumberAttribute>() != null) info.Set(row, f, "<NEW" + PXDatabase.Next("<NEW>") + ">");
            }
            if (Locate(row) != null) return null;
            Track(row, PXEntryStatus.Inserted);
            Current = row;
            Graph.Raise("RowInserted", this, row);
            return row;
        }

        /// <summary>
        /// Updates the cached row with the values of the row passed; a row read from the store and not
        /// cached yet is taken into the cache as it is. A row not stored at all is inserted.
        /// </summary>
        public object Update(object row)
        {
            var it = Tracked(row);
            if (it == null)
            {
                var stored = PXDatabase.Find(GetItemType(), Info.KeyOf(row));
                if (stored == null) return Insert(row);
                it = Track(row, PXEntryStatus.Notchanged, stored.Values);
            }
            if (!ReferenceEquals(it.Row, row))
                foreach (var f in Info.Fields) Info.Set(it.Row, f, Info.Get(row, f));
            var old = Info.Materialize(it.Last);
            if (it.Status == PXEntryStatus.Notchanged || it.Status == PXEntryStatus.Deleted) it.Status = PXEntryStatus.Updated;
            it.Last = Info.Values(it.Row, false);
            Current = it.Row;
            Graph.Raise("RowUpdated", this, it.Row, old);
            return it.Row;
        }

        /// <summary>
        /// No RowDeleting or RowDeleted event is raised here, unlike the framework.
        /// </summary>
        public object Delete(object row)
        {
            var it = Tracked(row);
            if (it == null)
            {
                if (Locate(row) == null) return null;
                it = Track(row, PXEntryStatus.Notchanged);
            }
            if (it.Status == PXEntryStatus.Inserted) items.Remove(it);
            else it.Status = PXEntryStatus.Deleted;
            if (ReferenceEquals(Current, it.Row)) Current = null;
            return it.Row;
        }

        public virtual void Clear()
        {
            items.Clear();
            Current = null;
        }

        internal void Persist() { Persist(PXDBOperation.Insert); Persist(PXDBOperation.Update); Persist(PXDBOperation.Delete); }

        /// <summary>Writes the rows inserted, updated or deleted (only those of the operation given) to the store.</summary>
        public void Persist(PXDBOperation operation)
        {
            // No RowPersisting or RowPersisted handler runs in this stub, unlike the framework.
            var info = Info;
            var type = GetItemType();
            foreach (var it in items.ToList())
            {
                if (operation == PXDBOperation.Insert && it.Status == PXEntryStatus.Inserted)
                {
                    foreach (var f in info.Fields)
                    {
                        if (f.Attr<PX.Objects.CS.AutoNumberAttribute>() is PX.Objects.CS.AutoNumberAttribute an && (info.Get(it.Row, f) as string ?? "").StartsWith("<NEW"))
                            info.Set(it.Row, f, an.NextNumber(Graph, info.Root));
                        if (f.Attr<PXDBDefaultAttribute>() is PXDBDefaultAttribute db && parents.TryGetValue(it.Row, out var parent))
                            info.Set(it.Row, f, BqlQuery.FieldValue(db.SourceType, parent));
                    }
                    Stamp(it.Row, true);
                    if (PXDatabase.Find(type, info.KeyOf(it.Row)) != null) throw new PXException("Another process has added the '" + type.Name + "' record. Your changes will be lost.");
                    PXDatabase.Insert(type, info.Values(it.Row));
                }
                else if (operation == PXDBOperation.Update && it.Status == PXEntryStatus.Updated)
                {
                    Stamp(it.Row, false);
                    var stored = PXDatabase.Find(type, info.KeyOf(it.Last));
                    if (stored != null) stored.Values = info.Values(it.Row);
                }
                else if (operation == PXDBOperation.Delete && it.Status == PXEntryStatus.Deleted) PXDatabase.Remove(type, info.KeyOf(it.Row));
                else continue;
                items.Remove(it);
            }
        }

        void Stamp(object row, bool inserted)
        {
            var info = Info;
            var missing = info.Fields.Where(f => f.Attr<PXDefaultAttribute>() is PXDefaultAttribute d && d.PersistingCheck != PXPersistingCheck.Nothing
                && string.IsNullOrEmpty(Convert.ToString(info.Get(row, f)))).Select(f => "'" + (f.Attr<PXUIFieldAttribute>()?.DisplayName ?? f.Name) + "' cannot be empty.").ToArray();
            if (missing.Length > 0) throw new PXOuterException(missing, "Inserting '" + info.Type.Name + "' record raised at least one error. Please review the errors.");
            foreach (var f in info.Fields)
            {
                var now = PX.Common.PXTimeZoneInfo.Now;
                if (inserted && f.Attr<PXDBCreatedDateTimeAttribute>() != null || f.Attr<PXDBLastModifiedDateTimeAttribute>() != null) info.Set(row, f, now);
                // The creator and modifier are always a fixed user ID and screen ID. The framework
                // writes the signed-in user and the screen in use.
                if (inserted && f.Attr<PXDBCreatedByIDAttribute>() != null || f.Attr<PXDBLastModifiedByIDAttribute>() != null) info.Set(row, f, user);
                if (inserted && f.Attr<PXDBCreatedByScreenIDAttribute>() != null || f.Attr<PXDBLastModifiedByScreenIDAttribute>() != null) info.Set(row, f, "00000000");
                if (f.Attr<PXDBTimestampAttribute>() != null) info.Set(row, f, BitConverter.GetBytes(PXDatabase.Next("tstamp")));
            }
        }

        public void RaiseRowSelected(object row) => Graph.Raise("RowSelected", this, row);

        /// <summary>The field's value as the screen shows it, after FieldSelecting handlers.</summary>
        public object GetValueExt(object row, string fieldName)
        {
            var f = Info.Field(fieldName);
            return Graph.RaiseFieldSelecting(this, row, f.Name, Info.Get(row, f));
        }

        /// <summary>
        /// The value is set directly. The framework's SetValueExt also raises FieldUpdating,
        /// FieldVerifying and FieldUpdated.
        /// </summary>
        public void SetValueExt(object row, string fieldName, object value) => Info.Set(row, Info.Field(fieldName), value);

        public PXFieldState GetStateExt(object row, string fieldName)
        {
            States.TryGetValue(fieldName, out var s);
            return new PXFieldState { Value = GetValueExt(row, fieldName), Enabled = s?.Enabled ?? true, Visible = s?.Visible ?? true };
        }

        internal PXFieldState State(string field)
        {
            if (!States.TryGetValue(field, out var s)) States[field] = s = new PXFieldState();
            return s;
        }
    }

    public class PXCache<TNode> : PXCache where TNode : class, IBqlTable, new()
    {
        public override Type GetItemType() => typeof(TNode);
    }

    public class PXCacheCollection : IEnumerable<PXCache>
    {
        readonly PXGraph graph;
        readonly List<PXCache> caches = new List<PXCache>();
        internal PXCacheCollection(PXGraph graph) { this.graph = graph; }

        public PXCache this[Type dac]
        {
            get
            {
                var c = caches.FirstOrDefault(x => x.GetItemType() == dac);
                if (c == null)
                {
                    c = (PXCache)Activator.CreateInstance(typeof(PXCache<>).MakeGenericType(dac));
                    c.Graph = graph;
                    caches.Add(c);
                }
                return c;
            }
        }

        internal PXCache Find(Type dac) => caches.FirstOrDefault(x => x.GetItemType() == dac) ?? caches.FirstOrDefault(x => dac.IsAssignableFrom(x.GetItemType()));
        public IEnumerator<PXCache> GetEnumerator() => caches.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
