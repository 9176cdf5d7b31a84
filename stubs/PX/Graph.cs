// Stand-in for the ERP host framework (PX.* namespaces), written from the package's calls:
// graphs, views, actions, events, long operations, dialogs and redirects. Not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Autofac;

namespace PX.Data
{
    public class AccessInfo : IBqlTable
    {
        public virtual DateTime? BusinessDate { get; set; }
        public abstract class businessDate : BQL.BqlDateTime.Field<businessDate> { }
        public virtual string UserName { get; set; }
        public abstract class userName : BQL.BqlString.Field<userName> { }
    }

    public class PXGraph
    {
        /// <summary>The host's container, built from the Autofac modules of the customization.</summary>
        public static IContainer Container { get; set; }

        readonly List<Tuple<string, Type, string, MethodInfo>> handlers = new List<Tuple<string, Type, string, MethodInfo>>();
        readonly Dictionary<Type, PXGraphExtension> extensions = new Dictionary<Type, PXGraphExtension>();

        public PXCacheCollection Caches { get; }
        public Dictionary<string, PXSelectBase> Views { get; } = new Dictionary<string, PXSelectBase>(StringComparer.OrdinalIgnoreCase);
        public PXActionCollection Actions { get; }
        /// <summary>
        /// Business date and user name are fixed here. The framework takes both from the signed-in
        /// session.
        /// </summary>
        public AccessInfo Accessinfo { get; } = new AccessInfo { BusinessDate = DateTime.Today, UserName = "admin" };

        /// <summary>Creates every view, cache and action, binds delegates, handlers and injected services.</summary>
        public PXGraph()
        {
            Caches = new PXCacheCollection(this);
            Actions = new PXActionCollection(this);
            var methods = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Only handlers named _ with one typed event argument are bound. The framework also
            // binds handlers named after the DAC, field and event, which this stub ignores.
            foreach (var m in methods.Where(m => m.Name == "_" && m.GetParameters().Length == 1))
            {
                var p = m.GetParameters()[0].ParameterType;
                var kind = p.Name.Split('`')[0];
                var arg = p.GetGenericArguments()[0];
                handlers.Add(kind == "FieldSelecting"
                    ? Tuple.Create(kind, arg.DeclaringType, BqlQuery.PropertyName(arg), m)
                    : Tuple.Create(kind, arg, (string)null, m));
            }
            InitMembers(this, this, methods);
            if (Container != null)
                for (var t = GetType(); t != null; t = t.BaseType)
                    foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (p.IsDefined(typeof(InjectDependencyAttribute), true) && Container.IsRegistered(p.PropertyType))
                            p.SetValue(this, Container.Resolve(p.PropertyType));
        }

        internal static void InitMembers(PXGraph graph, object owner, MethodInfo[] methods)
        {
            for (var t = owner.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(PXSelectBase).IsAssignableFrom(f.FieldType))
                    {
                        var view = (PXSelectBase)Activator.CreateInstance(f.FieldType);
                        view.Delegate = methods.FirstOrDefault(m => string.Equals(m.Name, f.Name, StringComparison.OrdinalIgnoreCase)
                            && m.GetParameters().Length == 0 && typeof(IEnumerable).IsAssignableFrom(m.ReturnType));
                        view.Init(graph, f.Name);
                        graph.Views[f.Name] = view;
                        f.SetValue(owner, view);
                    }
                    else if (typeof(PXAction).IsAssignableFrom(f.FieldType) && !graph.Actions.ContainsKey(f.Name))
                    {
                        var action = (PXAction)Activator.CreateInstance(f.FieldType);
                        action.Init(graph, f.Name, methods.FirstOrDefault(m => string.Equals(m.Name, f.Name, StringComparison.OrdinalIgnoreCase)));
                        graph.Actions[f.Name] = action;
                        f.SetValue(owner, action);
                    }
                }
        }

        public static Graph CreateInstance<Graph>() where Graph : PXGraph, new()
        {
            try
            {
                return Container != null && Container.IsRegistered<Graph>() ? Container.Resolve<Graph>() : new Graph();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public TGraphExtension GetExtension<TGraphExtension>() where TGraphExtension : PXGraphExtension, new()
        {
            if (!extensions.TryGetValue(typeof(TGraphExtension), out var ext))
            {
                extensions[typeof(TGraphExtension)] = ext = new TGraphExtension();
                ext.SetBase(this);
                InitMembers(this, ext, ext.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
            }
            return (TGraphExtension)ext;
        }

        public virtual void Persist()
        {
            // Caches are written one after another with no transaction, so a failure leaves
            // earlier writes in place. The framework's Persist rolls them back within a
            // transaction scope.
            foreach (var c in Caches) c.Persist();
        }

        public virtual void Clear()
        {
            foreach (var c in Caches) c.Clear();
        }

        /// <summary>The current row of a DAC: its cache's Current, else the first row of the graph's first view of it.</summary>
        internal object CurrentRow(Type dac)
        {
            var c = Caches.Find(dac);
            if (c?.Current != null) return c.Current;
            return Views.Values.FirstOrDefault(v => dac.IsAssignableFrom(v.Cache.GetItemType()))?.CurrentObject;
        }

        /// <summary>As CurrentRow, falling back to the first stored row, as the host reads setup rows.</summary>
        internal object SetupRow(Type dac) => CurrentRow(dac) ?? Caches[dac].AllRows().FirstOrDefault();

        internal void Raise(string kind, PXCache cache, object row, object oldRow = null)
        {
            foreach (var h in handlers.Where(h => h.Item1 == kind && h.Item2.IsAssignableFrom(cache.GetItemType())).ToList())
            {
                var e = (Events.EventBase)Activator.CreateInstance(h.Item4.GetParameters()[0].ParameterType);
                e.Init(cache, row, oldRow, null);
                Invoke(h.Item4, this, e);
            }
        }

        internal object RaiseFieldSelecting(PXCache cache, object row, string field, object value)
        {
            foreach (var h in handlers.Where(h => h.Item1 == "FieldSelecting" && h.Item2.IsAssignableFrom(cache.GetItemType()) && h.Item3 == field).ToList())
            {
                var e = (Events.EventBase)Activator.CreateInstance(h.Item4.GetParameters()[0].ParameterType);
                e.Init(cache, row, null, value);
                Invoke(h.Item4, this, e);
                value = e.ReturnValue;
            }
            return value;
        }

        internal static object Invoke(MethodInfo m, object target, params object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public class PXGraph<TGraph> : PXGraph where TGraph : PXGraph { }

    public class PXGraph<TGraph, TPrimary> : PXGraph<TGraph> where TGraph : PXGraph where TPrimary : class, IBqlTable, new()
    {
        public PXSave<TPrimary> Save;
        public PXCancel<TPrimary> Cancel;
    }

    public abstract class PXGraphExtension
    {
        internal abstract void SetBase(PXGraph graph);
    }

    public abstract class PXGraphExtension<TGraph> : PXGraphExtension where TGraph : PXGraph
    {
        public TGraph Base { get; private set; }
        internal override void SetBase(PXGraph graph) => Base = (TGraph)graph;
    }

    public class Events
    {
        public abstract class EventBase
        {
            public PXCache Cache { get; private set; }
            internal object RowObject, OldRowObject;
            public object ReturnValue { get; set; }
            internal void Init(PXCache cache, object row, object oldRow, object value)
            {
                Cache = cache;
                RowObject = row;
                OldRowObject = oldRow;
                ReturnValue = value;
            }
        }

        public class RowSelected<TTable> : EventBase { public TTable Row => (TTable)RowObject; }
        public class RowSelecting<TTable> : EventBase { public TTable Row => (TTable)RowObject; }
        public class RowInserted<TTable> : EventBase { public TTable Row => (TTable)RowObject; }
        public class RowUpdated<TTable> : EventBase { public TTable Row => (TTable)RowObject; public TTable OldRow => (TTable)OldRowObject; }
        public class FieldSelecting<TField> : EventBase { public object Row => RowObject; }
    }

    #region Views
    public class PXResult<T0> where T0 : class
    {
        public PXResult(T0 row) { Row = row; }
        internal T0 Row { get; }
        public static implicit operator T0(PXResult<T0> result) => result?.Row;
    }

    public class PXResultset<T0> : List<PXResult<T0>> where T0 : class
    {
        public static implicit operator T0(PXResultset<T0> set) => set.Count > 0 ? set[0].Row : null;
    }

    public static class PXResultsetExtensions
    {
        public static IEnumerable<T> RowCast<T>(this IEnumerable results) where T : class =>
            results.Cast<object>().Select(r => r is PXResult<T> x ? (T)x : (T)r);
    }

    public enum MessageButtons { OK, OKCancel, YesNo, YesNoCancel, AbortRetryIgnore }
    public enum WebDialogResult { None, OK, Cancel, Abort, Retry, Ignore, Yes, No }

    public abstract class PXSelectBase
    {
        internal PXGraph Graph;
        internal MethodInfo Delegate;
        /// <summary>Whether Current falls back to the view's first row; a document entry screen opens on a new document instead.</summary>
        public bool FirstRowIsCurrent { get; set; } = true;
        public abstract PXCache Cache { get; }
        internal virtual Type Command => GetType();
        internal virtual void Init(PXGraph graph, string name)
        {
            Graph = graph;
            _ = Cache;
        }

        internal List<object> Rows(object[] args, params Tuple<Type, object>[] extra) =>
            Delegate != null ? ((IEnumerable)PXGraph.Invoke(Delegate, Graph)).Cast<object>().ToList()
            : BqlQuery.Of(Command).Run(Graph, args, extra);

        public List<object> SelectMulti(params object[] parameters) => Rows(parameters);

        public object CurrentObject
        {
            get
            {
                if (Cache.Current == null && FirstRowIsCurrent) Cache.Current = Rows(new object[0]).FirstOrDefault();
                return Cache.Current;
            }
            set => Cache.Current = value;
        }

        /// <summary>Shows the message (the host's dialog) and answers OK.</summary>
        public WebDialogResult Ask(string message, MessageButtons buttons)
        {
            // The stub answers OK at once. The framework instead throws to show the dialog and
            // hands back the user's answer when the action runs again.
            Console.WriteLine(message);
            return WebDialogResult.OK;
        }

        protected static PXResultset<T> Run<T>(Type command, PXGraph graph, object[] pars) where T : class
        {
            var set = new PXResultset<T>();
            set.AddRange(BqlQuery.Of(command).Run(graph, pars).Select(r => new PXResult<T>((T)r)));
            return set;
        }
    }

    public abstract class PXSelectBase<Table> : PXSelectBase where Table : class, IBqlTable, new()
    {
        protected PXSelectBase() { }
        protected PXSelectBase(PXGraph graph) { Init(graph, null); }

        public override PXCache Cache => Graph.Caches[typeof(Table)];

        public Table Current
        {
            get => (Table)CurrentObject;
            set => CurrentObject = value;
        }

        public PXResultset<Table> Select(params object[] arguments) => Set(Rows(arguments));
        public Table SelectSingle(params object[] parameters) => Select(parameters);

        public PXResultset<Table> Search<Field1, Field2>(params object[] values) where Field1 : IBqlField where Field2 : IBqlField =>
            Set(Rows(new object[0], Tuple.Create(typeof(Field1), values[0]), Tuple.Create(typeof(Field2), values[1])));

        static PXResultset<Table> Set(IEnumerable<object> rows)
        {
            var set = new PXResultset<Table>();
            set.AddRange(rows.Select(r => new PXResult<Table>((Table)r)));
            return set;
        }

        public Table Insert(Table item) => (Table)Cache.Insert(item);
        public Table Insert() => (Table)Cache.Insert();
        public Table Update(Table item) => (Table)Cache.Update(item);
        public Table Delete(Table item) => (Table)Cache.Delete(item);
    }

    public class PXSelect<Table> : PXSelectBase<Table> where Table : class, IBqlTable, new()
    {
        public PXSelect() { }
        public PXSelect(PXGraph graph) : base(graph) { }
        public static PXResultset<Table> Select(PXGraph graph, params object[] pars) => Run<Table>(typeof(PXSelect<Table>), graph, pars);
    }

    public class PXSelect<Table, Where> : PXSelectBase<Table> where Table : class, IBqlTable, new()
    {
        public PXSelect() { }
        public PXSelect(PXGraph graph) : base(graph) { }
        public static PXResultset<Table> Select(PXGraph graph, params object[] pars) => Run<Table>(typeof(PXSelect<Table, Where>), graph, pars);
    }

    public class PXSelect<Table, Where, OrderBy> : PXSelectBase<Table> where Table : class, IBqlTable, new()
    {
        public PXSelect() { }
        public PXSelect(PXGraph graph) : base(graph) { }
        public static PXResultset<Table> Select(PXGraph graph, params object[] pars) => Run<Table>(typeof(PXSelect<Table, Where, OrderBy>), graph, pars);
    }

    public class PXSelectJoin<Table, Where, OrderBy> : PXSelectBase<Table> where Table : class, IBqlTable, new()
    {
        public static PXResultset<Table> Select(PXGraph graph, params object[] pars) => Run<Table>(typeof(PXSelectJoin<Table, Where, OrderBy>), graph, pars);
    }

    public class PXSelectGroupBy<Table, Where, Aggregate> : PXSelectBase<Table> where Table : class, IBqlTable, new()
    {
        public static PXResultset<Table> Select(PXGraph graph, params object[] pars) => Run<Table>(typeof(PXSelectGroupBy<Table, Where, Aggregate>), graph, pars);
    }

    public class PXSetup<Table> : PXSelect<Table> where Table : class, IBqlTable, new()
    {
        internal override Type Command => typeof(PXSelect<Table>);
    }

    /// <summary>A processing view: its rows come from the graph's delegate; Process All runs the process delegate on them.</summary>
    public class PXProcessing<Table> : PXSelectBase<Table> where Table : class, IBqlTable, new()
    {
        public delegate void ProcessListDelegate(List<Table> list);
        ProcessListDelegate process;

        internal override void Init(PXGraph graph, string name)
        {
            base.Init(graph, name);
            var all = new PXAction<Table>();
            all.Init(graph, "ProcessAll", null);
            all.Handler = adapter =>
            {
                var rows = Rows(new object[0]).Cast<Table>().ToList();
                PXLongOperation.StartOperation(graph, () => process?.Invoke(rows));
                return adapter.Get();
            };
            graph.Actions["ProcessAll"] = all;
        }

        public void SetSelected<Field>() where Field : IBqlField { }
        public void SetProcessDelegate(ProcessListDelegate handler) { process = handler; }
        /// <summary>
        /// These setters do nothing here. In the framework they change the state and caption of the
        /// processing buttons.
        /// </summary>
        public void SetProcessEnabled(bool enabled) { }
        public void SetProcessVisible(bool visible) { }
        public void SetProcessAllCaption(string caption) { }
    }
    #endregion

    #region Actions
    public class PXAdapter
    {
        readonly PXSelectBase view;
        public PXAdapter(PXSelectBase view) { this.view = view; }
        public IEnumerable Get() => view?.CurrentObject is object row ? new[] { row } : new object[0];
    }

    public class PXAction
    {
        protected PXGraph Graph;
        internal Func<PXAdapter, IEnumerable> Handler;
        bool enabled = true;

        internal virtual void Init(PXGraph graph, string name, MethodInfo method)
        {
            Graph = graph;
            if (method != null)
                Handler = adapter => method.GetParameters().Length == 1 ? (IEnumerable)PXGraph.Invoke(method, graph, adapter) : Run(() => PXGraph.Invoke(method, graph), adapter);
        }

        static IEnumerable Run(Action a, PXAdapter adapter) { a(); return adapter.Get(); }

        public void SetEnabled(bool isEnabled) { enabled = isEnabled; }
        public bool GetEnabled() => enabled;

        protected virtual PXSelectBase PrimaryView => null;

        public IEnumerable Press() => Press(new PXAdapter(PrimaryView));
        public virtual IEnumerable Press(PXAdapter adapter) => Handler?.Invoke(adapter) ?? adapter.Get();
    }

    public class PXAction<Table> : PXAction where Table : class, IBqlTable, new()
    {
        protected override PXSelectBase PrimaryView => Graph.Views.Values.FirstOrDefault(v => v.Cache.GetItemType() == typeof(Table));
    }

    public class PXSave<Table> : PXAction<Table> where Table : class, IBqlTable, new()
    {
        internal override void Init(PXGraph graph, string name, MethodInfo method)
        {
            base.Init(graph, name, null);
            Handler = adapter => { Graph.Persist(); return adapter.Get(); };
        }
    }

    public class PXSavePerRow<Table, KeyField> : PXSave<Table> where Table : class, IBqlTable, new() { }

    public class PXCancel<Table> : PXAction<Table> where Table : class, IBqlTable, new()
    {
        internal override void Init(PXGraph graph, string name, MethodInfo method)
        {
            base.Init(graph, name, null);
            Handler = adapter => { Graph.Clear(); return adapter.Get(); };
        }
    }

    public class PXActionCollection : Dictionary<string, PXAction>
    {
        readonly PXGraph graph;
        internal PXActionCollection(PXGraph graph) : base(StringComparer.OrdinalIgnoreCase) { this.graph = graph; }

        public void PressSave()
        {
            var save = Values.FirstOrDefault(a => a.GetType().IsGenericType && a.GetType().GetGenericTypeDefinition().Name.StartsWith("PXSave"));
            if (save != null) save.Press(); else graph.Persist();
        }

        public void PressCancel()
        {
            var cancel = Values.FirstOrDefault(a => a.GetType().IsGenericType && a.GetType().GetGenericTypeDefinition() == typeof(PXCancel<>));
            if (cancel != null) cancel.Press(); else graph.Clear();
        }
    }
    #endregion

    #region Long operations, exceptions, redirects
    public delegate void PXToggleAsyncDelegate();
    public enum PXLongRunStatus { NotExists, InProcess, Completed, Aborted }

    /// <summary>Runs the operation at once; what it throws is its result, which the host shows.</summary>
    public static class PXLongOperation
    {
        static readonly Dictionary<object, Exception> results = new Dictionary<object, Exception>();

        /// <summary>
        /// The operation runs on the calling thread and ends before this returns. The framework
        /// starts it in the background and returns at once.
        /// </summary>
        public static void StartOperation(PXGraph graph, PXToggleAsyncDelegate method)
        {
            try
            {
                method();
                results[graph] = null;
            }
            catch (Exception e)
            {
                results[graph] = e;
            }
        }

        public static void ClearStatus(object key) => results.Remove(key);

        public static PXLongRunStatus GetStatus(object key, out TimeSpan timespent, out Exception message)
        {
            // Time spent is always zero in this stub.
            timespent = TimeSpan.Zero;
            message = null;
            if (!results.TryGetValue(key, out message)) return PXLongRunStatus.NotExists;
            return message == null ? PXLongRunStatus.Completed : PXLongRunStatus.Aborted;
        }
    }

    public class PXException : Exception
    {
        public PXException(string message) : base(message) { }
    }

    public class PXOuterException : PXException
    {
        public PXOuterException(string[] innerMessages, string message) : base(message) { InnerMessages = innerMessages; }
        public string[] InnerMessages { get; }
    }

    public class PXBaseRedirectException : PXException
    {
        public enum WindowMode { Same, New, NewWindow, InlineWindow, Layer }
        public PXBaseRedirectException(string message, WindowMode mode) : base(message) { Mode = mode; }
        public WindowMode Mode { get; }
    }

    public class PXRedirectRequiredException : PXBaseRedirectException
    {
        public PXRedirectRequiredException(PXGraph graph, string message, WindowMode mode) : base(message, mode) { Graph = graph; }
        public PXGraph Graph { get; }
    }

    public class PXRedirectToUrlException : PXBaseRedirectException
    {
        public PXRedirectToUrlException(string url, WindowMode mode, string message) : base(message, mode) { Url = url; }
        public string Url { get; }
    }

    public static class PXRedirectToFileException
    {
        public static string BuildUrl(Guid? fileID) => "~/Frames/GetFile.ashx?fileID=" + fileID;
    }

    public static class PXRedirectHelper
    {
        public enum WindowMode { Same, New, NewWindow, InlineWindow, Layer }
        public static void TryRedirect(PXGraph graph, WindowMode mode) =>
            throw new PXRedirectRequiredException(graph, graph.GetType().Name, (PXBaseRedirectException.WindowMode)(int)mode);
    }
    #endregion
}
