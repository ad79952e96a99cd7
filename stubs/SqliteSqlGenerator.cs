// Stands in for the database provider: turns the EF6 command trees that this project's code produces
// into SQLite SQL. Constants become parameters; anything else is refused.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;

namespace Df.Stubs
{
    internal class SqliteSqlGenerator
    {
        private static readonly Dictionary<DbExpressionKind, string> Comparisons = new Dictionary<DbExpressionKind, string>
        {
            { DbExpressionKind.Equals, "=" }, { DbExpressionKind.NotEquals, "<>" },
            { DbExpressionKind.LessThan, "<" }, { DbExpressionKind.LessThanOrEquals, "<=" },
            { DbExpressionKind.GreaterThan, ">" }, { DbExpressionKind.GreaterThanOrEquals, ">=" }
        };

        /// <summary>The constants of the tree, as parameters named c0, c1, ...</summary>
        public List<KeyValuePair<string, object>> Values { get; } = new List<KeyValuePair<string, object>>();

        // Insert, update and delete name their columns bare.
        private bool _bare;

        public string Generate(DbCommandTree tree)
        {
            _bare = !(tree is DbQueryCommandTree);
            switch (tree)
            {
                case DbQueryCommandTree query:
                    return Sql(query.Query);
                case DbInsertCommandTree insert:
                    var sets = insert.SetClauses.Cast<DbSetClause>().ToList();
                    return "INSERT INTO " + Table(insert.Target) + " (" + string.Join(", ", sets.Select(s => Sql(s.Property))) +
                           ") VALUES (" + string.Join(", ", sets.Select(s => Sql(s.Value))) + ")" + Returning(insert.Returning);
                case DbUpdateCommandTree update:
                    return "UPDATE " + Table(update.Target) + " SET " +
                           string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(s => Sql(s.Property) + " = " + Sql(s.Value))) +
                           " WHERE " + Sql(update.Predicate) + Returning(update.Returning);
                case DbDeleteCommandTree delete:
                    return "DELETE FROM " + Table(delete.Target) + " WHERE " + Sql(delete.Predicate);
                default:
                    // Function command trees, used for stored procedure and function imports,
                    // throw here, whereas EF6's SQL Server provider turns them into procedure
                    // calls.
                    throw new NotSupportedException(tree.CommandTreeKind.ToString());
            }
        }

        private string Returning(DbExpression returning)
        {
            return returning == null ? "" : " RETURNING " + string.Join(", ", ((DbNewInstanceExpression)returning).Arguments.Select(Sql));
        }

        private static string Table(DbExpressionBinding target)
        {
            return Table((DbScanExpression)target.Expression);
        }

        private static string Table(DbScanExpression scan)
        {
            return Quote(scan.Target.Table ?? scan.Target.Name);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        private string From(DbExpressionBinding input)
        {
            var source = input.Expression is DbScanExpression scan ? Table(scan) : "(" + Sql(input.Expression) + ")";
            return " FROM " + source + " AS " + Quote(input.VariableName);
        }

        private string Sql(DbExpression e)
        {
            switch (e)
            {
                case DbScanExpression scan:
                    return "SELECT * FROM " + Table(scan);
                case DbFilterExpression filter:
                    return "SELECT *" + From(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbProjectExpression project:
                    var row = (DbNewInstanceExpression)project.Projection;
                    var names = ((RowType)row.ResultType.EdmType).Properties;
                    return "SELECT " + string.Join(", ", row.Arguments.Select((a, i) => Sql(a) + " AS " + Quote(names[i].Name))) + From(project.Input);
                case DbSortExpression sort:
                    return "SELECT *" + From(sort.Input) + " ORDER BY " +
                           string.Join(", ", sort.SortOrder.Select(k => Sql(k.Expression) + (k.Ascending ? " ASC" : " DESC")));
                case DbLimitExpression limit:
                    return Sql(limit.Argument) + " LIMIT " + Sql(limit.Limit);
                case DbPropertyExpression property:
                    var column = Quote(property.Property.Name);
                    return _bare ? column : Quote(((DbVariableReferenceExpression)property.Instance).VariableName) + "." + column;
                case DbConstantExpression constant:
                    Values.Add(new KeyValuePair<string, object>("c" + Values.Count, constant.Value));
                    return "@c" + (Values.Count - 1);
                case DbNullExpression _:
                    return "NULL";
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbComparisonExpression comparison:
                    return "(" + Sql(comparison.Left) + " " + Comparisons[comparison.ExpressionKind] + " " + Sql(comparison.Right) + ")";
                case DbAndExpression and:
                    return "(" + Sql(and.Left) + " AND " + Sql(and.Right) + ")";
                case DbOrExpression or:
                    return "(" + Sql(or.Left) + " OR " + Sql(or.Right) + ")";
                case DbIsNullExpression isNull:
                    return "(" + Sql(isNull.Argument) + " IS NULL)";
                // Any other expression kind, such as LIKE, casts, function calls, joins or
                // grouping, throws here, whereas EF6's SQL Server generator translates these into
                // SQL.
                default:
                    throw new NotSupportedException(e.ExpressionKind.ToString());
            }
        }
    }
}
