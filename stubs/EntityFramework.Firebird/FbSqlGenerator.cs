// Stand-in for the SQL generation of the EF6 Firebird provider (package EntityFramework.Firebird), which is not served.
// It covers the command trees that 068's operators make: selects with filters, limits and EXISTS tests, and inserts and
// updates with RETURNING of server-made keys. Every relational node becomes a derived table named after its binding.
using System;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;

namespace EntityFramework.Firebird
{
    internal sealed class FbSqlGenerator
    {
        private readonly FbCommand _command = new FbCommand();

        /// <summary>
        /// In INSERT and UPDATE the columns of the target table stand without a table alias.
        /// </summary>
        private bool _modification;

        public static FbCommand Generate(DbCommandTree commandTree)
        {
            var generator = new FbSqlGenerator();
            generator._command.CommandText = generator.Statement(commandTree);
            return generator._command;
        }

        private string Statement(DbCommandTree commandTree)
        {
            switch (commandTree)
            {
                case DbQueryCommandTree query:
                    // EF sets the values of these parameters by name after the command is made.
                    foreach (var parameter in query.Parameters)
                    {
                        _command.Parameters.Add(new FbParameter { ParameterName = parameter.Key });
                    }

                    return Select(query.Query);
                case DbInsertCommandTree insert:
                    _modification = true;
                    return $"INSERT INTO {Table(insert.Target)} ({string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(c => Scalar(c.Property)))})"
                           + $" VALUES ({string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(c => Scalar(c.Value)))}){Returning(insert.Returning)}";
                case DbUpdateCommandTree update:
                    _modification = true;
                    return $"UPDATE {Table(update.Target)} SET {string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => $"{Scalar(c.Property)} = {Scalar(c.Value)}"))}"
                           + $" WHERE {Scalar(update.Predicate)}{Returning(update.Returning)}";
                // Delete command trees throw NotSupportedException in this stub, while the EF6
                // Firebird provider translates them into DELETE statements.
                default:
                    throw new NotSupportedException($"The Firebird stand-in provider does not translate [{commandTree.CommandTreeKind}]");
            }
        }

        private string Returning(DbExpression returning)
        {
            return returning == null ? "" : " RETURNING " + string.Join(", ", ((DbNewInstanceExpression)returning).Arguments.Select(Scalar));
        }

        private static string Table(DbExpressionBinding target)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            return Quote(set.Table ?? set.Name);
        }

        /// <summary>
        /// A relational expression as a complete SELECT statement.
        /// </summary>
        private string Select(DbExpression expression)
        {
            switch (expression)
            {
                case DbScanExpression scan:
                    return $"SELECT * FROM {Quote(scan.Target.Table ?? scan.Target.Name)}";
                case DbFilterExpression filter:
                    return $"SELECT * FROM {From(filter.Input)} WHERE {Scalar(filter.Predicate)}";
                case DbProjectExpression project:
                    return $"SELECT {Columns(project.Projection)} FROM {From(project.Input)}";
                case DbLimitExpression limit:
                    return $"SELECT * FROM ({Select(limit.Argument)}) AS \"Limit\" ROWS {Scalar(limit.Limit)}";
                case DbNewInstanceExpression collection when collection.ResultType.EdmType is CollectionType:
                    return string.Join(" UNION ALL ", collection.Arguments.Select(a => $"SELECT {Scalar(a)} AS \"X\" FROM RDB$DATABASE"));
                // Sorts, joins, groupings, skips and other relational nodes throw
                // NotSupportedException in this stub, while the EF6 Firebird provider translates
                // them, for example a sort into ORDER BY.
                default:
                    throw new NotSupportedException($"The Firebird stand-in provider does not translate [{expression.ExpressionKind}]");
            }
        }

        private string From(DbExpressionBinding binding)
        {
            var source = binding.Expression is DbScanExpression scan
                ? Quote(scan.Target.Table ?? scan.Target.Name)
                : $"({Select(binding.Expression)})";
            return $"{source} AS {Quote(binding.VariableName)}";
        }

        private string Columns(DbExpression projection)
        {
            if (projection is DbNewInstanceExpression row && row.ResultType.EdmType is RowType rowType)
            {
                return string.Join(", ", row.Arguments.Select((a, i) => $"{Scalar(a)} AS {Quote(rowType.Properties[i].Name)}"));
            }

            return $"{Scalar(projection)} AS \"C1\"";
        }

        private string Scalar(DbExpression expression)
        {
            switch (expression)
            {
                case DbPropertyExpression property when property.Instance is DbVariableReferenceExpression variable:
                    return _modification
                        ? Quote(property.Property.Name)
                        : $"{Quote(variable.VariableName)}.{Quote(property.Property.Name)}";
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbConstantExpression constant:
                    return Constant(constant.Value);
                case DbNullExpression _:
                    return "NULL";
                case DbComparisonExpression comparison:
                    return $"({Scalar(comparison.Left)} {Operator(comparison.ExpressionKind)} {Scalar(comparison.Right)})";
                case DbAndExpression and:
                    return $"({Scalar(and.Left)} AND {Scalar(and.Right)})";
                case DbOrExpression or:
                    return $"({Scalar(or.Left)} OR {Scalar(or.Right)})";
                case DbNotExpression not:
                    return $"(NOT {Scalar(not.Argument)})";
                case DbIsNullExpression isNull:
                    return $"({Scalar(isNull.Argument)} IS NULL)";
                case DbIsEmptyExpression isEmpty:
                    return $"(NOT EXISTS ({Select(isEmpty.Argument)}))";
                case DbCaseExpression @case:
                    return "CASE" + string.Concat(@case.When.Select((w, i) => $" WHEN {Scalar(w)} THEN {Scalar(@case.Then[i])}"))
                                  + $" ELSE {Scalar(@case.Else)} END";
                // Function calls, arithmetic, LIKE tests and casts throw NotSupportedException in
                // this stub, while the EF6 Firebird provider translates them into Firebird
                // functions and operators.
                default:
                    throw new NotSupportedException($"The Firebird stand-in provider does not translate [{expression.ExpressionKind}]");
            }
        }

        /// <summary>
        /// The values written by INSERT and UPDATE, and any text, are passed as parameters. The numbers and truth values
        /// of a query (a row count, the selected constant of an EXISTS test) stand in the text, since Firebird must know
        /// the type of a selected value.
        /// </summary>
        private string Constant(object value)
        {
            switch (value)
            {
                case bool flag when !_modification:
                    return flag ? "TRUE" : "FALSE";
                case int _ when !_modification:
                case long _ when !_modification:
                case short _ when !_modification:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
                default:
                    var name = "@p" + _command.Parameters.Count.ToString(CultureInfo.InvariantCulture);
                    _command.Parameters.Add(new FbParameter(name, value));
                    return name;
            }
        }

        private static string Operator(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return "=";
                case DbExpressionKind.NotEquals: return "<>";
                case DbExpressionKind.LessThan: return "<";
                case DbExpressionKind.LessThanOrEquals: return "<=";
                case DbExpressionKind.GreaterThan: return ">";
                case DbExpressionKind.GreaterThanOrEquals: return ">=";
                default: throw new NotSupportedException($"The Firebird stand-in provider does not translate [{kind}]");
            }
        }

        private static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
    }
}
