// Stand-in for EntityFramework6.Npgsql (not served): turns EF's command trees into PostgreSQL.
// It covers the tree shapes that 005's LINQ and SaveChanges produce: scans, filters (comparisons,
// AND/OR/NOT, IS NULL, casts), projections, inner and outer joins, order by, limit (Take, First,
// Find), Count (a group-by with no keys over any of these), and INSERT (RETURNING the generated
// key), UPDATE and DELETE. Identifiers are double-quoted, and every constant other than a number or
// a boolean goes to the server as a parameter, as the query's own parameters do.
//
// Each relational node becomes one SELECT statement; a node that cannot be added to the statement
// below it (a filter over a limit, a join input with a WHERE, ...) wraps that statement as a
// subquery. The columns of the rows are kept as "shapes": a tree of SQL expressions per member, so
// a projection only replaces the shape, and the select list is written when the statement is.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using NpgsqlTypes;

namespace Npgsql
{
    /// <summary>
    /// Generate picks a path by tree kind. Queries go through Relation, which builds a Rel from the
    /// bottom up: a Stmt of SQL clause strings plus a Shape. Select or Wrap then flattens that
    /// shape into a select list whose column aliases are unique. Binding variables are looked up in
    /// the shared scope dictionary, which Input, JoinInput, GroupBy and Target fill before the
    /// expressions that use them are translated. Every constant except a boolean or a 16-, 32- or
    /// 64-bit integer is added to ConstantParameters, which the caller reads after Generate
    /// returns. Query nodes, expression kinds and aggregates missing from its switches raise
    /// NotSupportedException.
    /// </summary>
    internal sealed class NpgsqlSqlGenerator
    {
        private abstract class Shape { }

        private sealed class Col : Shape
        {
            public readonly string Sql;
            public Col(string sql) { Sql = sql; }
        }

        private sealed class Rec : Shape
        {
            public readonly List<KeyValuePair<string, Shape>> Members = new List<KeyValuePair<string, Shape>>();
            public void Add(string name, Shape s) { Members.Add(new KeyValuePair<string, Shape>(name, s)); }
            public Shape Get(string name)
            {
                foreach (var m in Members)
                    if (m.Key == name)
                        return m.Value;
                throw new InvalidOperationException("EF6 Npgsql stand-in: no member " + name + " in the row.");
            }
        }

        private sealed class Stmt
        {
            public string From, Where, GroupBy, OrderBy, Limit;
            public bool IsJoin;
            public bool IsPureFrom { get { return Where == null && GroupBy == null && OrderBy == null && Limit == null; } }
        }

        private sealed class Rel
        {
            public Stmt S;
            public Shape Shape;
        }

        private readonly DbProviderManifest manifest;
        private readonly Dictionary<string, Shape> scope = new Dictionary<string, Shape>();
        private int aliasCount;
        internal readonly List<NpgsqlParameter> ConstantParameters = new List<NpgsqlParameter>();

        internal NpgsqlSqlGenerator(DbProviderManifest manifest)
        {
            this.manifest = manifest;
        }

        internal string Generate(DbCommandTree tree)
        {
            if (tree is DbQueryCommandTree query)
                return Select(Relation(query.Query));
            if (tree is DbInsertCommandTree insert)
                return Insert(insert);
            if (tree is DbUpdateCommandTree update)
                return Update(update);
            if (tree is DbDeleteCommandTree delete)
                return "DELETE FROM " + Target(delete.Target) + " WHERE " + Scalar(delete.Predicate);
            throw new NotSupportedException("EF6 Npgsql stand-in: command tree " + tree.CommandTreeKind + " is not supported.");
        }

        // ---- modification commands ----

        private string Insert(DbInsertCommandTree t)
        {
            string table = Target(t.Target);
            var cols = new List<string>();
            var vals = new List<string>();
            foreach (DbSetClause sc in t.SetClauses)
            {
                cols.Add(QuoteName(((DbPropertyExpression)sc.Property).Property.Name));
                vals.Add(Value(sc.Value, sc.Property.ResultType));
            }
            string sql = "INSERT INTO " + table + (cols.Count == 0 ? " DEFAULT VALUES"
                : " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", vals) + ")");
            return sql + Returning(t.Returning);
        }

        private string Update(DbUpdateCommandTree t)
        {
            string table = Target(t.Target);
            var sets = new List<string>();
            foreach (DbSetClause sc in t.SetClauses)
                sets.Add(QuoteName(((DbPropertyExpression)sc.Property).Property.Name) + " = " + Value(sc.Value, sc.Property.ResultType));
            if (sets.Count == 0)
                throw new NotSupportedException("EF6 Npgsql stand-in: an UPDATE without SET clauses is not supported.");
            return "UPDATE " + table + " SET " + string.Join(", ", sets) + " WHERE " + Scalar(t.Predicate) + Returning(t.Returning);
        }

        private string Returning(DbExpression returning)
        {
            if (returning == null)
                return "";
            var items = new List<string>();
            Flatten(ShapeOf(returning), "c", null, items, new HashSet<string>());
            return " RETURNING " + string.Join(", ", items);
        }

        // The target table; its columns are named without a table alias.
        private string Target(DbExpressionBinding target)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            var shape = new Rec();
            foreach (var p in ((EntityType)set.ElementType).Properties)
                shape.Add(p.Name, new Col(QuoteName(p.Name)));
            scope[target.VariableName] = shape;
            return TableName(set);
        }

        private string Value(DbExpression value, TypeUsage columnType)
        {
            if (value is DbConstantExpression c)
                return AddParameter(columnType, c.Value);
            if (value.ExpressionKind == DbExpressionKind.Null)
                return "NULL";
            return Scalar(value);
        }

        // ---- queries ----

        private Rel Relation(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    {
                        var set = ((DbScanExpression)e).Target;
                        string alias = "t" + (++aliasCount);
                        var shape = new Rec();
                        foreach (var m in ((StructuralType)set.ElementType).Members)
                            if (m is EdmProperty)
                                shape.Add(m.Name, new Col(QuoteName(alias) + "." + QuoteName(m.Name)));
                        return new Rel { S = new Stmt { From = TableName(set) + " AS " + QuoteName(alias) }, Shape = shape };
                    }
                case DbExpressionKind.Filter:
                    {
                        var f = (DbFilterExpression)e;
                        var r = Input(f.Input, s => s.GroupBy != null || s.Limit != null);
                        string pred = Scalar(f.Predicate);
                        r.S.Where = r.S.Where == null ? pred : "(" + r.S.Where + ") AND (" + pred + ")";
                        return r;
                    }
                case DbExpressionKind.Project:
                    {
                        var p = (DbProjectExpression)e;
                        var r = Input(p.Input, s => false);
                        r.Shape = ShapeOf(p.Projection);
                        return r;
                    }
                case DbExpressionKind.Sort:
                    {
                        var s = (DbSortExpression)e;
                        var r = Input(s.Input, st => st.Limit != null);
                        r.S.OrderBy = string.Join(", ", s.SortOrder.Select(k => Scalar(k.Expression) + (k.Ascending ? " ASC" : " DESC")));
                        return r;
                    }
                case DbExpressionKind.Limit:
                    {
                        var l = (DbLimitExpression)e;
                        var r = Relation(l.Argument);
                        if (r.S.Limit != null)
                            r = Wrap(r);
                        r.S.Limit = Scalar(l.Limit);
                        return r;
                    }
                case DbExpressionKind.InnerJoin:
                    return Join((DbJoinExpression)e, "INNER JOIN");
                case DbExpressionKind.LeftOuterJoin:
                    return Join((DbJoinExpression)e, "LEFT OUTER JOIN");
                case DbExpressionKind.FullOuterJoin:
                    return Join((DbJoinExpression)e, "FULL OUTER JOIN");
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                default:
                    // Node kinds outside this switch, such as Skip, Distinct and cross joins, end
                    // up here, while the EntityFramework6.Npgsql provider translates those LINQ
                    // operators, Skip into OFFSET for instance.
                    throw new NotSupportedException("EF6 Npgsql stand-in: query node " + e.ExpressionKind + " is not supported.");
            }
        }

        private Rel Input(DbExpressionBinding b, Func<Stmt, bool> mustWrap)
        {
            var r = Relation(b.Expression);
            if (mustWrap(r.S))
                r = Wrap(r);
            scope[b.VariableName] = r.Shape;
            return r;
        }

        private Rel Join(DbJoinExpression j, string keyword)
        {
            var row = (RowType)((CollectionType)j.ResultType.EdmType).TypeUsage.EdmType;
            var left = JoinInput(j.Left);
            var right = JoinInput(j.Right);
            var shape = new Rec();
            shape.Add(row.Properties[0].Name, left.Shape);
            shape.Add(row.Properties[1].Name, right.Shape);
            string from = left.S.From + " " + keyword + " " + (right.S.IsJoin ? "(" + right.S.From + ")" : right.S.From)
                + " ON " + Scalar(j.JoinCondition);
            return new Rel { S = new Stmt { From = from, IsJoin = true }, Shape = shape };
        }

        private Rel JoinInput(DbExpressionBinding b)
        {
            var r = Relation(b.Expression);
            if (!r.S.IsPureFrom)
                r = Wrap(r);
            scope[b.VariableName] = r.Shape;
            return r;
        }

        // Count is the only aggregate the app's queries ask the server for; EF reads it as int4.
        private Rel GroupBy(DbGroupByExpression g)
        {
            var r = Relation(g.Input.Expression);
            if (r.S.GroupBy != null || r.S.Limit != null)
                r = Wrap(r);
            r.S.OrderBy = null;
            scope[g.Input.VariableName] = r.Shape;
            scope[g.Input.GroupVariableName] = r.Shape;
            var row = (RowType)((CollectionType)g.ResultType.EdmType).TypeUsage.EdmType;
            var shape = new Rec();
            var keys = new List<string>();
            int i = 0;
            foreach (var k in g.Keys)
            {
                string sql = Scalar(k);
                keys.Add(sql);
                shape.Add(row.Properties[i++].Name, new Col(sql));
            }
            foreach (var a in g.Aggregates)
            {
                var fa = a as DbFunctionAggregate;
                string name = fa == null ? null : fa.Function.Name;
                // This refuses every aggregate except Count and BigCount, where the
                // EntityFramework6.Npgsql provider also translates Sum, Min, Max and Average.
                if (name != "Count" && name != "BigCount")
                    throw new NotSupportedException("EF6 Npgsql stand-in: aggregate " + (name ?? a.GetType().Name) + " is not supported.");
                string count = "COUNT(" + (fa.Distinct ? "DISTINCT " : "") + Scalar(fa.Arguments[0]) + ")";
                shape.Add(row.Properties[i++].Name, new Col(name == "Count" ? "CAST(" + count + " AS int4)" : count));
            }
            if (keys.Count > 0)
                r.S.GroupBy = string.Join(", ", keys);
            r.Shape = shape;
            return r;
        }

        // Makes the statement a subquery of a new one, whose shape names the subquery's columns.
        private Rel Wrap(Rel r)
        {
            string alias = "s" + (++aliasCount);
            var items = new List<string>();
            var shape = Flatten(r.Shape, "c", alias, items, new HashSet<string>());
            return new Rel { S = new Stmt { From = "(" + Emit(r.S, items) + ") AS " + QuoteName(alias) }, Shape = shape };
        }

        private string Select(Rel r)
        {
            var items = new List<string>();
            Flatten(r.Shape, "c", null, items, new HashSet<string>());
            return Emit(r.S, items);
        }

        private Shape Flatten(Shape s, string name, string alias, List<string> items, HashSet<string> used)
        {
            if (s is Col c)
            {
                string n = name;
                for (int k = 1; !used.Add(n); k++)
                    n = name + "_" + k;
                items.Add(c.Sql + " AS " + QuoteName(n));
                return new Col(alias == null ? null : QuoteName(alias) + "." + QuoteName(n));
            }
            var rec = new Rec();
            foreach (var m in ((Rec)s).Members)
                rec.Add(m.Key, Flatten(m.Value, m.Key, alias, items, used));
            return rec;
        }

        private static string Emit(Stmt s, List<string> items)
        {
            string sql = "SELECT " + (items.Count == 0 ? "1" : string.Join(", ", items));
            if (s.From != null) sql += " FROM " + s.From;
            if (s.Where != null) sql += " WHERE " + s.Where;
            if (s.GroupBy != null) sql += " GROUP BY " + s.GroupBy;
            if (s.OrderBy != null) sql += " ORDER BY " + s.OrderBy;
            if (s.Limit != null) sql += " LIMIT " + s.Limit;
            return sql;
        }

        // ---- values ----

        private Shape ShapeOf(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.VariableReference:
                    return scope[((DbVariableReferenceExpression)e).VariableName];
                case DbExpressionKind.Property:
                    {
                        var p = (DbPropertyExpression)e;
                        var inst = ShapeOf(p.Instance) as Rec;
                        if (inst == null)
                            throw new NotSupportedException("EF6 Npgsql stand-in: property " + p.Property.Name + " of a non-row value.");
                        return inst.Get(p.Property.Name);
                    }
                case DbExpressionKind.NewInstance:
                    if (e.ResultType.EdmType is RowType row)
                    {
                        var n = (DbNewInstanceExpression)e;
                        var rec = new Rec();
                        for (int i = 0; i < n.Arguments.Count; i++)
                            rec.Add(row.Properties[i].Name, ShapeOf(n.Arguments[i]));
                        return rec;
                    }
                    break;
            }
            return new Col(Scalar(e));
        }

        private string Scalar(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Constant((DbConstantExpression)e);
                case DbExpressionKind.Null:
                    return "CAST(NULL AS " + StoreTypeName(e.ResultType) + ")";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Property:
                case DbExpressionKind.VariableReference:
                    {
                        var c = ShapeOf(e) as Col;
                        if (c == null)
                            throw new NotSupportedException("EF6 Npgsql stand-in: a whole row used as a value.");
                        return c.Sql;
                    }
                case DbExpressionKind.Equals: return Binary(e, "=");
                case DbExpressionKind.NotEquals: return Binary(e, "<>");
                case DbExpressionKind.LessThan: return Binary(e, "<");
                case DbExpressionKind.LessThanOrEquals: return Binary(e, "<=");
                case DbExpressionKind.GreaterThan: return Binary(e, ">");
                case DbExpressionKind.GreaterThanOrEquals: return Binary(e, ">=");
                case DbExpressionKind.And: return Binary(e, "AND");
                case DbExpressionKind.Or: return Binary(e, "OR");
                case DbExpressionKind.Not:
                    return "(NOT " + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Scalar(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Cast:
                    return "CAST(" + Scalar(((DbCastExpression)e).Argument) + " AS " + StoreTypeName(e.ResultType) + ")";
                case DbExpressionKind.Case:
                    {
                        var c = (DbCaseExpression)e;
                        string sql = "CASE";
                        for (int i = 0; i < c.When.Count; i++)
                            sql += " WHEN " + Scalar(c.When[i]) + " THEN " + Scalar(c.Then[i]);
                        return sql + " ELSE " + Scalar(c.Else) + " END";
                    }
                case DbExpressionKind.Element:
                    return "(" + Select(Relation(((DbElementExpression)e).Argument)) + ")";
                default:
                    // This refuses arithmetic, LIKE, IN and canonical function calls (string, date
                    // and math functions), all of which the EntityFramework6.Npgsql provider
                    // translates.
                    throw new NotSupportedException("EF6 Npgsql stand-in: expression " + e.ExpressionKind + " is not supported.");
            }
        }

        private string Binary(DbExpression e, string op)
        {
            var b = (DbBinaryExpression)e;
            return "(" + Scalar(b.Left) + " " + op + " " + Scalar(b.Right) + ")";
        }

        private string Constant(DbConstantExpression c)
        {
            switch (c.Value)
            {
                case bool b: return b ? "TRUE" : "FALSE";
                case short s: return Number(s);
                case int i: return Number(i);
                case long l: return Number(l);
                default: return AddParameter(c.ResultType, c.Value);
            }
        }

        private static string Number(long n)
        {
            return n < 0 ? "(" + n.ToString(CultureInfo.InvariantCulture) + ")" : n.ToString(CultureInfo.InvariantCulture);
        }

        private string AddParameter(TypeUsage type, object value)
        {
            string name = "cp" + ConstantParameters.Count;
            ConstantParameters.Add(CreateParameter(name, type, value));
            return "@" + name;
        }

        private string StoreTypeName(TypeUsage type)
        {
            var prim = (PrimitiveType)type.EdmType;
            if (prim.NamespaceName == "Edm")
                prim = (PrimitiveType)manifest.GetStoreType(type).EdmType;
            return prim.Name;
        }

        private static string TableName(EntitySetBase set)
        {
            var es = set as EntitySet;
            string table = es != null && es.Table != null ? es.Table : set.Name;
            string schema = es != null && es.Schema != null ? es.Schema : "public";
            return QuoteName(schema) + "." + QuoteName(table);
        }

        private static string QuoteName(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        // A parameter typed after the tree's type: by store type name where the tree is in store
        // terms, else by the EDM primitive kind.
        internal static NpgsqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            var prim = (PrimitiveType)type.EdmType;
            NpgsqlDbType t;
            switch (prim.Name)
            {
                case "date": t = NpgsqlDbType.Date; break;
                case "varchar": t = NpgsqlDbType.Varchar; break;
                default:
                    switch (prim.PrimitiveTypeKind)
                    {
                        case PrimitiveTypeKind.Int16: t = NpgsqlDbType.Smallint; break;
                        case PrimitiveTypeKind.Int32: t = NpgsqlDbType.Integer; break;
                        case PrimitiveTypeKind.Int64: t = NpgsqlDbType.Bigint; break;
                        case PrimitiveTypeKind.Double: t = NpgsqlDbType.Double; break;
                        case PrimitiveTypeKind.Decimal: t = NpgsqlDbType.Numeric; break;
                        case PrimitiveTypeKind.Boolean: t = NpgsqlDbType.Boolean; break;
                        case PrimitiveTypeKind.String: t = NpgsqlDbType.Text; break;
                        case PrimitiveTypeKind.DateTime: t = NpgsqlDbType.Timestamp; break;
                        case PrimitiveTypeKind.DateTimeOffset: t = NpgsqlDbType.TimestampTz; break;
                        case PrimitiveTypeKind.Time: t = NpgsqlDbType.Interval; break;
                        case PrimitiveTypeKind.Binary: t = NpgsqlDbType.Bytea; break;
                        default:
                            throw new NotSupportedException("EF6 Npgsql stand-in: no parameter type for " + prim.PrimitiveTypeKind + ".");
                    }
                    break;
            }
            var p = new NpgsqlParameter(name, t);
            if (value != null)
                p.Value = value;
            return p;
        }
    }
}
