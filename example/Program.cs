// The host's part of a session, and no more: it loads the package, builds the host container from the
// package's Autofac modules, then reads commands, one a line:
//   open <Graph> | set <View>.<Field> <value> | press <Action> | rows <View> | import <View> <file.csv>
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Autofac;
using PX.Data;

namespace Example
{
    public static class Program
    {
        static Assembly package;
        static PXGraph graph;

        public static void Main()
        {
            package = Assembly.Load("bridaZo");
            var builder = new ContainerBuilder();
            // Every Autofac module in the package is registered, and the container is built before
            // any graph is opened.
            builder.RegisterAssemblyModules(package);
            PXGraph.Container = builder.Build();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, so a script may carry its own
                // comments.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // The line splits into at most three words, so a set value keeps its spaces: "set
                // V.F a b" gives V.F the value "a b". Errors from open arrive wrapped by
                // reflection, so their inner message is printed.
                try { Run(line.Split(new[] { ' ' }, 3)); }
                catch (TargetInvocationException e) { Console.WriteLine("error: " + e.InnerException.Message); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
        }

        static void Run(string[] words)
        {
            switch (words[0])
            {
                case "open":
                    var type = package.GetType("bridaZo." + words[1], true);
                    // Cleared first so that if creating the graph throws, later commands fail
                    // instead of acting on the previous graph.
                    graph = null;
                    graph = (PXGraph)typeof(PXGraph).GetMethod("CreateInstance").MakeGenericMethod(type).Invoke(null, null);
                    Console.WriteLine("opened " + words[1]);
                    break;
                case "set":
                    var parts = words[1].Split('.');
                    var view = graph.Views[parts[0]];
                    var row = view.CurrentObject ?? view.Cache.Insert();
                    // With no value given, the field is set to null.
                    view.Cache.SetValueExt(row, parts[1], words.Length > 2 ? words[2] : null);
                    view.Cache.Update(row);
                    break;
                case "press":
                    Press(graph.Actions[words[1]]);
                    break;
                case "rows":
                    Rows(graph.Views[words[1]]);
                    break;
                case "import":
                    Import(graph.Views[words[1]], words[2]);
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        static void Press(PXAction action)
        {
            // Cleared so that the status read after the press belongs to this press only.
            PXLongOperation.ClearStatus(graph);
            try
            {
                action.Press();
            }
            catch (PXRedirectRequiredException e)
            {
                // The target graph's first view is taken as its main one, and its current row is
                // printed.
                var target = e.Graph.Views.Values.First();
                Console.WriteLine("redirect to " + e.Graph.GetType().Name + Describe(target.Cache, target.CurrentObject));
            }
            catch (PXRedirectToUrlException e)
            {
                Console.WriteLine("redirect to " + e.Url + " (" + e.Message + ")");
            }
            // NotExists means the action started no long operation; a null result means it
            // finished without a message.
            if (PXLongOperation.GetStatus(graph, out _, out var result) != PXLongRunStatus.NotExists)
                Console.WriteLine(result == null ? "operation completed" : result.Message);
        }

        static void Rows(PXSelectBase view)
        {
            foreach (var row in view.SelectMulti())
            {
                // Raised before the row is printed so that values set by RowSelected handlers
                // show.
                view.Cache.RaiseRowSelected(row);
                Console.WriteLine(Describe(view.Cache, row));
            }
        }

        static string Describe(PXCache cache, object row)
        {
            if (row == null) return " (no row)";
            // Only writable, non-byte-array properties are shown, and only those with PXUIField
            // when any have it. Null or empty values are left out, and dates print as yyyy-MM-dd.
            var shown = row.GetType().GetProperties().Where(p => p.CanWrite && p.PropertyType != typeof(byte[])).ToList();
            if (shown.Any(p => p.IsDefined(typeof(PXUIFieldAttribute), true))) shown = shown.Where(p => p.IsDefined(typeof(PXUIFieldAttribute), true)).ToList();
            return string.Concat(shown
                .Select(p => new { p.Name, Value = cache.GetValueExt(row, p.Name) })
                .Where(v => v.Value != null && v.Value.ToString() != "")
                .Select(v => " " + v.Name + "=" + (v.Value is DateTime d ? d.ToString("yyyy-MM-dd") : v.Value)));
        }

        /// <summary>The host's import into a grid: the first line names the fields; a row found by its key is updated.</summary>
        static void Import(PXSelectBase view, string file)
        {
            var lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
            // Blank lines were dropped, so the header is the first non-blank line. A file with
            // none throws here.
            var fields = lines[0].Split(',').Select(f => f.Trim()).ToArray();
            foreach (var line in lines.Skip(1))
            {
                var row = view.Cache.CreateInstance();
                var values = line.Split(',');
                // Values go onto a fresh row so that Locate can find an existing row by its key.
                // Missing trailing columns become null, and extra columns are ignored.
                for (int i = 0; i < fields.Length; i++) view.Cache.SetValueExt(row, fields[i], i < values.Length ? values[i].Trim() : null);
                if (view.Cache.Locate(row) is object found)
                {
                    // Locate returns the cached row, not the fresh one, so the values are set
                    // again on it before Update.
                    for (int i = 0; i < fields.Length; i++) view.Cache.SetValueExt(found, fields[i], i < values.Length ? values[i].Trim() : null);
                    view.Cache.Update(found);
                }
                else view.Cache.Insert(row);
            }
            // Counts every data line, whether it was inserted or updated.
            Console.WriteLine("imported " + (lines.Length - 1) + " rows");
        }
    }
}
