/*
 * build picks an insert, update or delete builder from the action name. Each builder returns SQL
 * text or null and appends every value it uses to the caller's parameter list, so that list must
 * be passed on to the command together with the text. A field is stored only when
 * mapping.getFieldNameOfTable gives it a column; otherwise columnOf returns null and the field is
 * treated as not stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using cn.dalrerio.peltalin.sync.configuration;
using cn.dalrerio.peltalin.sync.query;
using Newtonsoft.Json.Linq;

namespace cn.dalrerio.peltalin.sync.sqlbuilder
{
    /// <summary>
    /// Turns sync statements into SQL on the mapped table. Values are always parameters; fields the
    /// mapping does not store are left out. An insert replaces the row with the same key, an update
    /// and a delete act on the rows their where clause matches (a statement without a where clause
    /// is not run: it would touch every row).
    /// </summary>
    public static class SQLBuilder
    {
        public const string PARAMETER_PREFIX = "@";

        public static string build(Mapping mapping, SyncDefinitionItem item, IList<SQLParameter> parameters)
        {
            // A null action name becomes empty text and reaches the default branch, which throws
            // NotSupportedException.
            string action = (item.actionName ?? "").ToLowerInvariant();
            switch (action)
            {
                case ActionName.INSERT_ACTION_NAME:
                    return buildInsert(mapping, item.assignExpressions, parameters);
                case ActionName.UPDATE_ACTION_NAME:
                    return buildUpdate(mapping, item, parameters);
                case ActionName.DELETE_ACTION_NAME:
                    return buildDelete(mapping, item, parameters);
                default:
                    throw new NotSupportedException("sync action " + item.actionName + " on " + item.entityName);
            }
        }

        /// <summary>
        /// INSERT OR REPLACE of one row given as field names and their text values (a row of a select
        /// result); null when the table stores none of the fields.
        /// </summary>
        public static string buildInsertRow(Mapping mapping, IList<Field> fields, IList<string> values, IList<SQLParameter> parameters)
        {
            var expressions = new List<Expression>();
            // Fields and values pair by index up to the shorter list; the eq operator set here is
            // not read by buildInsert.
            for (int i = 0; i < fields.Count && i < values.Count; i++)
            {
                expressions.Add(new Expression { field = fields[i], @operator = ComparisonOperator.eq, parameter = values[i] });
            }
            return buildInsert(mapping, expressions, parameters);
        }

        private static string buildInsert(Mapping mapping, IList<Expression> expressions, IList<SQLParameter> parameters)
        {
            var columns = new List<string>();
            var placeholders = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (expressions != null)
            {
                foreach (var expression in expressions)
                {
                    string column = columnOf(mapping, expression);
                    // The first expression for a column wins: a later one mapped to the same
                    // column, in any case, is skipped and adds no parameter.
                    if (column == null || !seen.Add(column))
                    {
                        continue;
                    }
                    columns.Add(quoteName(column));
                    placeholders.Add(addParameter(parameters, valueOf(expression)));
                }
            }
            if (columns.Count == 0)
            {
                return null;
            }
            // INSERT OR REPLACE is SQLite syntax: a row that clashes on a unique key or the
            // primary key is deleted and the new one inserted.
            return "INSERT OR REPLACE INTO " + quoteName(mapping.tableName) + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", placeholders) + ")";
        }

        private static string buildUpdate(Mapping mapping, SyncDefinitionItem item, IList<SQLParameter> parameters)
        {
            var sets = new List<string>();
            if (item.assignExpressions != null)
            {
                foreach (var expression in item.assignExpressions)
                {
                    string column = columnOf(mapping, expression);
                    if (column == null)
                    {
                        continue;
                    }
                    // SET parameters are added before the WHERE ones, so with an empty list, set
                    // name where uid gives [name] = @p0 WHERE [uid] = @p1.
                    sets.Add(quoteName(column) + " = " + valueSql(mapping, expression, parameters));
                }
            }
            string where = buildWhere(mapping, item.condition, parameters);
            // When null is returned, the parameters already added stay in the list.
            if (sets.Count == 0 || where == null)
            {
                return null;
            }
            return "UPDATE " + quoteName(mapping.tableName) + " SET " + string.Join(", ", sets) + " WHERE " + where;
        }

        private static string buildDelete(Mapping mapping, SyncDefinitionItem item, IList<SQLParameter> parameters)
        {
            string where = buildWhere(mapping, item.condition, parameters);
            if (where == null)
            {
                return null;
            }
            return "DELETE FROM " + quoteName(mapping.tableName) + " WHERE " + where;
        }

        private static string buildWhere(Mapping mapping, Condition condition, IList<SQLParameter> parameters)
        {
            if (condition == null || condition.conditionExpressions == null)
            {
                return null;
            }
            var sql = new StringBuilder();
            foreach (var expression in condition.conditionExpressions)
            {
                if (expression == null)
                {
                    continue;
                }
                string column = columnOf(mapping, expression);
                // A where field the table does not store throws instead of being skipped, since
                // leaving the comparison out would match more rows.
                if (column == null)
                {
                    throw new InvalidOperationException("the table " + mapping.tableName + " has no field " + (expression.field == null ? null : expression.field.name) + " to match on");
                }
                if (sql.Length > 0)
                {
                    // Each expression's logical operator joins it to the one before it, and
                    // anything but or means AND; no parentheses are written, so a AND b OR c runs
                    // as (a AND b) OR c.
                    sql.Append(Operator.@or.Equals(expression.logicalOperator, StringComparison.OrdinalIgnoreCase) ? " OR " : " AND ");
                }
                // Only neq gives <>; every other comparison operator is written as =.
                string op = expression.@operator == ComparisonOperator.neq ? "<>" : "=";
                object value = valueOf(expression);
                if (value == null)
                {
                    // A null value gives IS NULL or IS NOT NULL, because = NULL matches no row in
                    // SQL.
                    sql.Append(quoteName(column)).Append(op == "=" ? " IS NULL" : " IS NOT NULL");
                }
                else
                {
                    sql.Append(quoteName(column)).Append(' ').Append(op).Append(' ').Append(addParameter(parameters, value));
                }
            }
            // A condition whose expressions are all null gives no clause, so the update or delete
            // is not built.
            return sql.Length == 0 ? null : sql.ToString();
        }

        /// <summary>
        /// The right side of an assignment: a value, or a computed expression on a column of the same
        /// row ("stock" + "-" + 1).
        /// </summary>
        private static string valueSql(Mapping mapping, Expression expression, IList<SQLParameter> parameters)
        {
            // The nested expression comes either as an Expression object or, after JSON reading,
            // as a JObject with a field key, which is converted.
            var nested = expression.parameter as Expression;
            if (nested == null)
            {
                var token = expression.parameter as JObject;
                if (token != null && token["field"] != null)
                {
                    nested = token.ToObject<Expression>();
                }
            }
            if (nested != null && nested.field != null)
            {
                string column = columnOf(mapping, nested);
                // Subtract gives - and any other operator gives +: with an empty list, field
                // stock, subtract, parameter 1 gives ([stock] - @p0). If the nested field has no
                // column, the outer expression's own value is used instead.
                string op = nested.@operator == Operator.subtract ? "-" : "+";
                if (column != null)
                {
                    return "(" + quoteName(column) + " " + op + " " + addParameter(parameters, valueOf(nested)) + ")";
                }
            }
            return addParameter(parameters, valueOf(expression));
        }

        private static string columnOf(Mapping mapping, Expression expression)
        {
            // A null field or an empty name counts as not stored.
            if (expression == null || expression.field == null || string.IsNullOrEmpty(expression.field.name))
            {
                return null;
            }
            return mapping.getFieldNameOfTable(expression.field.name);
        }

        /// <summary>
        /// The value a parameter carries: objects and lists are stored as their JSON text (through the
        /// configured ParameterConverter), other values as they are.
        /// </summary>
        private static object valueOf(Expression expression)
        {
            object value = expression.finalParameter;
            var token = value as JToken;
            if (token != null)
            {
                // A JSON value gives its plain value, while an object or array becomes JSON text,
                // through the configured converter when one is set.
                var jvalue = token as JValue;
                if (jvalue != null)
                {
                    return jvalue.Value;
                }
                var converter = SyncConfigurationContainer.instance.parameterConverter;
                return converter != null ? converter.convertToString(token) : token.ToString(Newtonsoft.Json.Formatting.None);
            }
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            return value;
        }

        private static string addParameter(IList<SQLParameter> parameters, object value)
        {
            // The name follows the list's size: with two parameters already there, the next one is
            // p2 and the SQL gets @p2, so names stay distinct only while the list just grows.
            string name = "p" + parameters.Count.ToString(CultureInfo.InvariantCulture);
            parameters.Add(new SQLParameter(name, value));
            return PARAMETER_PREFIX + name;
        }

        private static string quoteName(string name)
        {
            // Closing brackets are doubled inside the brackets, so a]b gives [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
