// Stand-in for the ERP host framework (PX.* namespaces), written from the package's calls:
// the classic and fluent BQL forms the package writes, and their evaluation over store plus cache.
using System;
using System.Collections.Generic;
using System.Linq;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;

namespace PX.Data
{
    public interface IBqlTable { }
    public interface IBqlField { }
    public interface IBqlConstant { object Value { get; } }

    public sealed class Required<Field> { }
    public sealed class Current<Field> { }
    public sealed class Where<Condition> { }
    public sealed class Where<Field, Comparison> { }
    public sealed class Where<Field, Comparison, NextOperator> { }
    public sealed class And<Condition> { }
    public sealed class And<Field, Comparison> { }
    public sealed class And<Field, Comparison, NextOperator> { }
    public sealed class Or<Condition> { }
    public sealed class Or<Field, Comparison> { }
    public sealed class Or<Field, Comparison, NextOperator> { }
    public sealed class Equal<Operand> { }
    public sealed class Contains<Operand> { }
    public sealed class IsNull { }
    public sealed class Match<Operand> { }
    public sealed class OrderBy<Sort> { }
    public sealed class Asc<Field> { }
    public sealed class Asc<Field, NextSort> { }
    public sealed class Desc<Field> { }
    public sealed class Aggregate<Function> { }
    public sealed class GroupBy<Field> { }
    public sealed class Select<Table, Condition> { }
    public sealed class Search<Field> { }
    public sealed class Search<Field, Condition> { }
    public sealed class Search2<Field, Join, Condition> { }
    public sealed class LeftJoin<Table, Condition> { }
    public sealed class On<Field, Comparison> { }
    public sealed class True : BqlBool.Constant<True> { public True() : base(true) { } }

    /// <summary>A parsed select: table, condition, order and grouping, with its parameters numbered in order.</summary>
    internal sealed class BqlQuery
    {
        static readonly Dictionary<Type, BqlQuery> parsed = new Dictionary<Type, BqlQuery>();

        public Type Table;
        public Node Where;
        public List<Tuple<Type, bool>> Order = new List<Tuple<Type, bool>>();
        public List<Type> Group = new List<Type>();
        int parameters;

        internal abstract class Node { public abstract bool Eval(Context c, object row); }
        internal sealed class Context { public PXGraph Graph; public object[] Args; }

        sealed class Chain : Node
        {
            public List<Tuple<bool, Node>> Items = new List<Tuple<bool, Node>>(); // (is Or, node); And binds tighter
            public override bool Eval(Context c, object row)
            {
                bool any = false, all = true;
                foreach (var i in Items)
                {
                    if (i.Item1) { any |= all; all = true; }
                    all = all && i.Item2.Eval(c, row);
                }
                return any || all;
            }
        }

        sealed class Always : Node { public override bool Eval(Context c, object row) => true; }

        sealed class Comparison : Node
        {
            public Type Field; public string Op; public Func<Context, object, object> Right;
            public override bool Eval(Context c, object row)
            {
                var left = FieldValue(Field, row);
                if (Op == "null") return left == null;
                var right = Right(c, row);
                if (left == null || right == null) return false;
                switch (Op)
                {
                    case "like": return left.ToString().Contains(right.ToString());
                    case ">": return Compare(left, right) > 0;
                    case "<>": return Compare(left, right) != 0;
                    default: return Compare(left, right) == 0;
                }
            }
        }

        public static BqlQuery Of(Type command)
        {
            if (parsed.TryGetValue(command, out var q)) return q;
            q = new BqlQuery();
            var def = Def(command);
            var args = command.GetGenericArguments();
            if (def == typeof(SelectFromBase<,>) || def == typeof(SelectFromBase<,>.Where<>) || def == typeof(SelectFromBase<,>.Where<>.OrderBy<>))
            {
                q.Table = args[0];
                if (args.Length > 2) q.Where = q.Condition(args[2]);
                if (args.Length > 3) q.Sort(args[3]);
            }
            else
            {
                q.Table = args[0];
                foreach (var a in args.Skip(1))
                {
                    var d = Def(a);
                    if (d == typeof(OrderBy<>)) q.Sort(a.GetGenericArguments()[0]);
                    else if (d == typeof(Aggregate<>)) q.Grouping(a.GetGenericArguments()[0]);
                    else q.Where = q.Condition(a);
                }
            }
            return parsed[command] = q;
        }

        static Type Def(Type t) => t.IsGenericType ? t.GetGenericTypeDefinition() : t;

        Node Condition(Type t)
        {
            var d = Def(t);
            var a = t.GetGenericArguments();
            // Match gives true for every row in this stub, while the framework uses it to leave
            // out rows that the current user's restriction groups deny.
            if (d == typeof(Match<>)) return new Always();
            if (d == typeof(Where<>) || d == typeof(Brackets<>)) return Condition(a[0]);
            var chain = new Chain();
            Items(t, false, chain.Items);
            return chain;
        }

        /// <summary>Flattens And/Or chains, classic or fluent, into (connector, term) items.</summary>
        void Items(Type t, bool or, List<Tuple<bool, Node>> items)
        {
            var d = Def(t);
            var a = t.GetGenericArguments();
            if (d == typeof(Where<,>) || d == typeof(Where<,,>) || d == typeof(And<,>) || d == typeof(And<,,>) || d == typeof(Or<,>) || d == typeof(Or<,,>))
            {
                items.Add(Tuple.Create(or, Term(a[0], a[1])));
                if (a.Length == 3) Items(a[2], Def(a[2]) == typeof(Or<,>) || Def(a[2]) == typeof(Or<,,>) || Def(a[2]) == typeof(Or<>), items);
            }
            else if (d == typeof(And<>) || d == typeof(Or<>)) items.Add(Tuple.Create(or, Condition(a[0])));
            else if (d == typeof(Brackets<>)) items.Add(Tuple.Create(or, Condition(t)));
            else if (d == typeof(BqlChainableConditionBase<>.And<>) || d == typeof(BqlChainableConditionBase<>.Or<>))
            {
                Items(a[0], or, items);
                items.Add(Tuple.Create(d == typeof(BqlChainableConditionBase<>.Or<>), Condition(a[1])));
            }
            else items.Add(Tuple.Create(or, FluentTerm(t)));
        }

        Node Term(Type field, Type comparison)
        {
            var d = Def(comparison);
            if (comparison == typeof(IsNull)) return new Comparison { Field = field, Op = "null" };
            var op = d == typeof(Contains<>) ? "like" : "=";
            return new Comparison { Field = field, Op = op, Right = Operand(comparison.GetGenericArguments()[0]) };
        }

        Node FluentTerm(Type t)
        {
            var d = Def(t);
            var a = t.GetGenericArguments();
            if (d == typeof(BqlType<,>.Field<>.IsNull)) return new Comparison { Field = a[2], Op = "null" };
            var op = d == typeof(BqlType<,>.Field<>.Contains<>) ? "like" : d == typeof(BqlType<,>.Field<>.IsGreater<>) ? ">"
                : d == typeof(BqlType<,>.Field<>.IsNotEqual<>) ? "<>" : "=";
            return new Comparison { Field = a[2], Op = op, Right = Operand(a[3]) };
        }

        Func<Context, object, object> Operand(Type t)
        {
            var d = Def(t);
            if (d == typeof(Required<>) || t.DeclaringType == typeof(P))
            {
                var i = parameters++;
                return (c, row) => i < c.Args.Length ? c.Args[i] : null;
            }
            if (d == typeof(Current<>) || d == typeof(BqlType<,>.Field<>.FromCurrent))
            {
                var field = d == typeof(Current<>) ? t.GetGenericArguments()[0] : t.GetGenericArguments()[2];
                return (c, row) => FieldValue(field, c.Graph.CurrentRow(field.DeclaringType));
            }
            if (typeof(IBqlConstant).IsAssignableFrom(t))
            {
                var value = ((IBqlConstant)Activator.CreateInstance(t)).Value;
                return (c, row) => value;
            }
            return (c, row) => FieldValue(t, row);
        }

        void Sort(Type t)
        {
            var d = Def(t);
            var a = t.GetGenericArguments();
            if (d == typeof(BqlType<,>.Field<>.Asc) || d == typeof(BqlType<,>.Field<>.Desc)) Order.Add(Tuple.Create(a[2], d == typeof(BqlType<,>.Field<>.Desc)));
            else
            {
                Order.Add(Tuple.Create(a[0], d == typeof(Desc<>)));
                if (a.Length > 1) Sort(a[1]);
            }
        }

        void Grouping(Type t)
        {
            Group.Add(t.GetGenericArguments()[0]);
        }

        public static string PropertyName(Type field) => char.ToUpperInvariant(field.Name[0]) + field.Name.Substring(1);

        public static object FieldValue(Type field, object row)
        {
            if (row == null) return null;
            var owner = field.DeclaringType;
            var target = owner.IsInstanceOfType(row) || !typeof(PXCacheExtension).IsAssignableFrom(owner) ? row : DacInfo.Extension(row, owner);
            var p = target.GetType().GetProperty(PropertyName(field));
            return p?.GetValue(target);
        }

        /// <summary>Compares two values as the database does: numbers by value, strings without trailing blanks.</summary>
        public static int Compare(object a, object b)
        {
            if (a is string sa && b is string sb) return string.CompareOrdinal(sa.TrimEnd(), sb.TrimEnd());
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            if (a is IComparable ca && a.GetType() == b.GetType()) return ca.CompareTo(b);
            return Equals(a, b) ? 0 : string.CompareOrdinal(a.ToString(), b.ToString());
        }

        static bool IsNumber(object v) => v is int || v is short || v is long || v is decimal || v is double || v is byte;

        /// <summary>Runs the select over store plus the graph's cache; extra conditions come from Search.</summary>
        public List<object> Run(PXGraph graph, object[] args, params Tuple<Type, object>[] extra)
        {
            var c = new Context { Graph = graph, Args = args ?? new object[0] };
            var cache = graph.Caches[Table];
            IEnumerable<object> rows = cache.AllRows().Where(r => (Where == null || Where.Eval(c, r))
                && extra.All(e => e.Item2 != null && FieldValue(e.Item1, r) is object v && Compare(v, e.Item2) == 0));
            // Each group keeps its first row as it is. The framework computes Sum, Max and the
            // like over a group's rows, which this stub never does.
            if (Group.Count > 0) rows = rows.GroupBy(r => string.Join("\u0001", Group.Select(g => FieldValue(g, r)))).Select(g => g.First());
            var info = DacInfo.Get(Table);
            IOrderedEnumerable<object> sorted = rows.OrderBy(r => 0);
            foreach (var o in Order)
                sorted = o.Item2 ? sorted.ThenByDescending(r => FieldValue(o.Item1, r), Comparer.Instance) : sorted.ThenBy(r => FieldValue(o.Item1, r), Comparer.Instance);
            foreach (var k in info.Keys)
                sorted = sorted.ThenBy(r => info.Get(r, k), Comparer.Instance);
            return sorted.ToList();
        }

        sealed class Comparer : IComparer<object>
        {
            public static readonly Comparer Instance = new Comparer();
            public int Compare(object x, object y) => x == null ? (y == null ? 0 : -1) : y == null ? 1 : BqlQuery.Compare(x, y);
        }
    }
}

namespace PX.Data.BQL
{
    public interface IBqlString { }
    public interface IBqlInt { }
    public interface IBqlBool { }
    public interface IBqlDateTime { }
    public interface IBqlGuid { }
    public interface IBqlByteArray { }
    public interface IBqlDecimal { }

    /// <summary>Fluent conditions chain with And/Or; a chain is flattened and And binds tighter than Or.</summary>
    public abstract class BqlChainableConditionBase<TSelf>
    {
        public sealed class And<TNext> : BqlChainableConditionBase<And<TNext>> { }
        public sealed class Or<TNext> : BqlChainableConditionBase<Or<TNext>> { }
    }

    public sealed class Brackets<TCondition> : BqlChainableConditionBase<Brackets<TCondition>> { }

    public static class P
    {
        public sealed class AsString { }
        public sealed class AsInt { }
    }

    public abstract class BqlType<TBqlType, TClrType>
    {
        public abstract class Field<TSelf> : IBqlField
        {
            public sealed class IsEqual<TOperand> : BqlChainableConditionBase<IsEqual<TOperand>> { }
            public sealed class Equals<TOperand> : BqlChainableConditionBase<IsEqual<TOperand>> { }
            public sealed class IsNotEqual<TOperand> : BqlChainableConditionBase<IsNotEqual<TOperand>> { }
            public sealed class IsGreater<TOperand> : BqlChainableConditionBase<IsGreater<TOperand>> { }
            public sealed class Contains<TOperand> : BqlChainableConditionBase<Contains<TOperand>> { }
            public sealed class IsNull : BqlChainableConditionBase<IsNull> { }
            public sealed class FromCurrent { }
            public sealed class Asc { }
            public sealed class Desc { }
        }

        public abstract class Constant<TSelf> : IBqlConstant
        {
            protected Constant(TClrType value) { Value = value; }
            public object Value { get; }
        }
    }

    public abstract class BqlString : BqlType<IBqlString, string> { }
    public abstract class BqlInt : BqlType<IBqlInt, int> { }
    public abstract class BqlBool : BqlType<IBqlBool, bool> { }
    public abstract class BqlDateTime : BqlType<IBqlDateTime, DateTime> { }
    public abstract class BqlGuid : BqlType<IBqlGuid, Guid> { }
    public abstract class BqlByteArray : BqlType<IBqlByteArray, byte[]> { }
    public abstract class BqlDecimal : BqlType<IBqlDecimal, decimal> { }
}

namespace PX.Data.BQL.Fluent
{
    public interface IFbqlJoin { }

    public static class TypeArrayOf<T>
    {
        public sealed class Empty { }
    }

    public class FbqlSelect<TCommand, TTable> where TTable : class, IBqlTable, new()
    {
        public class View : PXSelectBase<TTable>
        {
            public View() { }
            public View(PXGraph graph) : base(graph) { }
            internal override Type Command => typeof(TCommand);
            public static PXResultset<TTable> Select(PXGraph graph, params object[] pars) => Run<TTable>(typeof(TCommand), graph, pars);
        }
    }

    public class SelectFromBase<TTable, TJoins> : FbqlSelect<SelectFromBase<TTable, TJoins>, TTable> where TTable : class, IBqlTable, new()
    {
        public class Where<TWhere> : FbqlSelect<Where<TWhere>, TTable>
        {
            public class OrderBy<TOrder> : FbqlSelect<OrderBy<TOrder>, TTable> { }
        }
    }

    public class SelectFrom<TTable> : SelectFromBase<TTable, TypeArrayOf<IFbqlJoin>.Empty> where TTable : class, IBqlTable, new() { }
}
