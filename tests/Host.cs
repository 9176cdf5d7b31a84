using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autofac;
using PX.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace bridaZo.Tests
{
    /// <summary>
    /// Each test starts on an empty store with the host container built from the package's modules.
    /// The licensed graphs are registered so that CreateInstance makes them without their constructor
    /// body: tests begin behind the licence check.
    /// </summary>
    public abstract class HostTest
    {
        static readonly Type[] Licensed =
        {
            typeof(CWCCCrossRefMaint), typeof(CWCCExtractMapEntry), typeof(CWCCExpenseMaint), typeof(CWCCPaymentMaint), typeof(CWCCBillMaint),
            typeof(CWCCProcessBills), typeof(CWCCProcessExpense), typeof(CWCCProcessPayments), typeof(CWCCProcessVendors),
        };

        protected HostTest()
        {
            PXDatabase.Clear();
            PXGraph.Container = Container(behindCheck: true);
        }

        public static IContainer Container(bool behindCheck)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyModules(typeof(ServiceRegistrator).Assembly);
            if (behindCheck)
                foreach (var t in Licensed)
                    builder.Register(c => BehindCheck(t)).As(t);
            return builder.Build();
        }

        static object BehindCheck(Type t)
        {
            var graph = FormatterServices.GetUninitializedObject(t);
            t.BaseType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(graph, null);
            return graph;
        }

        /// <summary>Stores rows through a cache, so that the host's defaults apply.</summary>
        protected static T[] Store<T>(params T[] rows) where T : class, IBqlTable, new()
        {
            var g = new PXGraph();
            var stored = rows.Select(r => (T)g.Caches[typeof(T)].Insert(r)).ToArray();
            g.Persist();
            return stored;
        }

        /// <summary>What the host shows (its dialogs) while the action runs.</summary>
        protected static string Shown(Action press)
        {
            var shown = new System.IO.StringWriter();
            var console = Console.Out;
            Console.SetOut(shown);
            try { press(); }
            finally { Console.SetOut(console); }
            return shown.ToString().Trim();
        }

        /// <summary>The info log's messages, oldest first.</summary>
        protected static string[] Logs() => Rows<CWCCInfoLog>().OrderBy(l => l.LogID).Select(l => l.LogMessage).ToArray();

        protected static T[] Rows<T>() where T : class, IBqlTable, new() => PXSelect<T>.Select(new PXGraph()).RowCast<T>().ToArray();
    }
}
