// Stand-in for the ERP host framework (PX.* namespaces), written from the package's calls:
// one in-memory database per process, and the metadata read from DAC attributes. Not the host's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PX.Data
{
    /// <summary>A DAC field: a property of the DAC or of one of its cache extensions.</summary>
    internal sealed class DacField
    {
        public PropertyInfo Prop;
        public Type Owner;
        public object[] Attrs;
        public string Name => Prop.Name;
        public bool IsKey => Attrs.OfType<PXEventSubscriberAttribute>().Any(a => a.IsKey);
        public bool IsDB => !Attrs.OfType<IUnboundField>().Any();
        public T Attr<T>() where T : class => Attrs.OfType<T>().FirstOrDefault();
    }

    internal sealed class DacInfo
    {
        static readonly Dictionary<Type, DacInfo> infos = new Dictionary<Type, DacInfo>();
        static readonly ConditionalWeakTable<object, Dictionary<Type, object>> extensions = new ConditionalWeakTable<object, Dictionary<Type, object>>();
        static List<Type> extensionTypes;

        public Type Type, Root;
        public List<DacField> Fields = new List<DacField>();
        public List<DacField> Keys;

        public static DacInfo Get(Type t)
        {
            if (infos.TryGetValue(t, out var info)) return info;
            info = new DacInfo { Type = t, Root = t };
            while (info.Root.BaseType != null && typeof(IBqlTable).IsAssignableFrom(info.Root.BaseType)) info.Root = info.Root.BaseType;
            foreach (var owner in new[] { t }.Concat(ExtensionsOf(t)))
                foreach (var p in owner.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.CanWrite))
                {
                    var field = new DacField { Prop = p, Owner = owner, Attrs = p.GetCustomAttributes(true) };
                    if (!info.Fields.Any(f => f.Name == p.Name)) info.Fields.Add(field);
                }
            info.Keys = info.Fields.Where(f => f.IsKey).ToList();
            return infos[t] = info;
        }

        /// <summary>The active cache extensions of a DAC, found in the loaded assemblies.</summary>
        public static IEnumerable<Type> ExtensionsOf(Type dac)
        {
            if (extensionTypes == null)
                extensionTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .Where(x => !x.IsAbstract && x.BaseType != null && x.BaseType.IsGenericType && x.BaseType.GetGenericTypeDefinition() == typeof(PXCacheExtension<>))
                    .Where(x => x.GetMethod("IsActive", BindingFlags.Static | BindingFlags.Public) is MethodInfo m ? (bool)m.Invoke(null, null) : true).ToList();
            return extensionTypes.Where(x => x.BaseType.GetGenericArguments()[0].IsAssignableFrom(dac));
        }

        public static object Extension(object row, Type ext)
        {
            var all = extensions.GetOrCreateValue(row);
            if (!all.TryGetValue(ext, out var e)) all[ext] = e = Activator.CreateInstance(ext);
            return e;
        }

        public DacField Field(string name) => Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));

        object Target(object row, DacField f) => f.Owner.IsInstanceOfType(row) ? row : Extension(row, f.Owner);
        public object Get(object row, DacField f) => f.Prop.GetValue(Target(row, f));
        public void Set(object row, DacField f, object value) => f.Prop.SetValue(Target(row, f), Convert(value, f.Prop.PropertyType));

        public Dictionary<string, object> Values(object row, bool dbOnly = true) =>
            Fields.Where(f => !dbOnly || f.IsDB).ToDictionary(f => f.Name, f => Get(row, f));

        public object Materialize(Dictionary<string, object> values)
        {
            var row = Activator.CreateInstance(Type);
            foreach (var f in Fields)
                Set(row, f, values.TryGetValue(f.Name, out var v) ? v : null);
            return row;
        }

        public string KeyOf(Func<DacField, object> value) =>
            string.Join("\u0001", Keys.Select(k => value(k) is string s ? s.TrimEnd() : System.Convert.ToString(value(k), CultureInfo.InvariantCulture)));
        public string KeyOf(object row) => KeyOf(f => Get(row, f));
        public string KeyOf(Dictionary<string, object> values) => KeyOf(f => values.TryGetValue(f.Name, out var v) ? v : null);

        public static object Convert(object value, Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || t.IsInstanceOfType(value)) return value;
            if (value is string s)
            {
                if (s.Length == 0 && t != typeof(string)) return null;
                if (t == typeof(bool)) return s == "1" || bool.Parse(s);
                if (t == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture);
                if (t == typeof(Guid)) return Guid.Parse(s);
            }
            return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The database of this process: a table per DAC root type.</summary>
    public static class PXDatabase
    {
        internal sealed class Row { public Type Type; public Dictionary<string, object> Values; }

        static readonly Dictionary<Type, List<Row>> tables = new Dictionary<Type, List<Row>>();
        static readonly Dictionary<string, int> counters = new Dictionary<string, int>();

        /// <summary>Empties the database (tests start from nothing).</summary>
        public static void Clear() { tables.Clear(); counters.Clear(); }

        static List<Row> Table(Type dac)
        {
            var root = DacInfo.Get(dac).Root;
            if (!tables.TryGetValue(root, out var rows)) tables[root] = rows = new List<Row>();
            return rows;
        }

        /// <summary>The rows a select of this DAC reads: those stored as this DAC, a base or a derived one.</summary>
        internal static List<Row> Rows(Type dac) => Table(dac).Where(r => dac.IsAssignableFrom(r.Type) || r.Type.IsAssignableFrom(dac)).ToList();

        internal static Row Find(Type dac, string key)
        {
            var info = DacInfo.Get(dac);
            return Rows(dac).FirstOrDefault(r => info.KeyOf(r.Values) == key);
        }

        internal static void Insert(Type dac, Dictionary<string, object> values) => Table(dac).Add(new Row { Type = dac, Values = values });
        internal static void Remove(Type dac, string key) => Table(dac).Remove(Find(dac, key));

        internal static int Next(string counter)
        {
            counters.TryGetValue(counter, out var n);
            return counters[counter] = n + 1;
        }

        public static bool Update<Table>(params PXDataFieldParam[] pars) where Table : IBqlTable
        {
            var rows = Matching(typeof(Table), pars);
            foreach (var r in rows)
                foreach (var p in pars.Where(p => p is PXDataFieldAssign))
                    r.Values[p.Column] = p.Value;
            return rows.Count > 0;
        }

        public static bool Delete<Table>(params PXDataFieldParam[] pars) where Table : IBqlTable
        {
            var rows = Matching(typeof(Table), pars);
            foreach (var r in rows) PXDatabase.Table(typeof(Table)).Remove(r);
            return rows.Count > 0;
        }

        /// <summary>Rows that meet every restriction; as in SQL, a null value meets none.</summary>
        static List<Row> Matching(Type dac, PXDataFieldParam[] pars) =>
            Rows(dac).Where(r => pars.OfType<PXDataFieldRestrict>().All(p =>
            {
                r.Values.TryGetValue(p.Column, out var v);
                if (v == null || p.Value == null) return false;
                var c = BqlQuery.Compare(v, p.Value);
                switch (p.Comp)
                {
                    case PXComp.NE: return c != 0;
                    case PXComp.LT: return c < 0;
                    case PXComp.LE: return c <= 0;
                    case PXComp.GT: return c > 0;
                    case PXComp.GE: return c >= 0;
                    default: return c == 0;
                }
            })).ToList();
    }

    public enum PXDbType { Bit, Int, SmallInt, BigInt, Decimal, DateTime, Date, NVarChar, VarChar, Char, UniqueIdentifier }
    public enum PXComp { EQ, NE, LT, LE, GT, GE }

    public abstract class PXDataFieldParam
    {
        internal string Column;
        internal object Value;
        internal PXComp Comp;
        protected PXDataFieldParam(Type field, object value, PXComp comp)
        {
            Column = BqlQuery.PropertyName(field);
            Value = value;
            Comp = comp;
        }
    }

    public abstract class PXDataFieldAssign : PXDataFieldParam
    {
        protected PXDataFieldAssign(Type field, object value) : base(field, value, PXComp.EQ) { }
    }

    public class PXDataFieldAssign<Field> : PXDataFieldAssign where Field : IBqlField
    {
        /// <summary>
        /// This stub ignores the PXDbType argument. The host's class uses it to type the SQL
        /// parameter it sends.
        /// </summary>
        public PXDataFieldAssign(PXDbType type, object value) : base(typeof(Field), value) { }
    }

    public abstract class PXDataFieldRestrict : PXDataFieldParam
    {
        protected PXDataFieldRestrict(Type field, object value, PXComp comp) : base(field, value, comp) { }
    }

    public class PXDataFieldRestrict<Field> : PXDataFieldRestrict where Field : IBqlField
    {
        /// <summary>
        /// As above, the PXDbType argument is ignored here, while the host uses it to type the SQL
        /// parameter.
        /// </summary>
        public PXDataFieldRestrict(PXDbType type, object value) : base(typeof(Field), value, PXComp.EQ) { }
        /// <summary>
        /// The PXDbType argument is ignored here too; only the comparison operator is kept.
        /// </summary>
        public PXDataFieldRestrict(PXDbType type, object value, PXComp comp) : base(typeof(Field), value, comp) { }
    }
}
