/*
 * Builds SQLite text from the statement objects. SelectStatement.BuildSql hands itself to
 * RenderSelect, which reads the statement's lists in clause order and appends each part only when
 * its list is non-empty. Nested sources and joined tables are written with ToSql(this), so a
 * sub-query uses the same renderer as its outer query. Conditions go through RenderConditions and
 * RenderCondition, which call each other for bracketed groups. Every method is virtual or
 * protected, so a subclass can change one part of the dialect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Renderers
{
    /// <summary>
    /// Renders SQLite syntax. Column values are written as given, so they are normally parameter
    /// names.
    /// </summary>
    public class DefaultSqlRenderer : ISqlRenderer
    {
        /// <summary>
        /// SQLite has no OFFSET without LIMIT, so an offset alone is written with LIMIT -1.
        /// </summary>
        public virtual string RenderSelect(SelectStatement statement)
        {
            var builder = new StringBuilder("SELECT ");
            builder.Append(statement.ColumnsList.Count == 0 ? "*" : string.Join(",", statement.ColumnsList));
            if (statement.Tables.Count > 0)
            {
                builder.Append(" FROM ").Append(string.Join(",", statement.Tables.Select(RenderSource)));
            }
            foreach (var join in statement.Joins)
            {
                // Each join adds text like " LEFT OUTER JOIN product p ON p.id=o.pid"; joins come
                // after all FROM sources, in the order they were added.
                builder.Append(' ').Append(join.JoinType).Append(' ').Append(join.Table.ToSql(this)).Append(" ON ").Append(join.On);
            }
            AppendWhere(builder, statement.WhereClauses);
            if (statement.GroupByList.Count > 0)
            {
                builder.Append(" GROUP BY ").Append(string.Join(",", statement.GroupByList));
            }
            if (statement.OrderByList.Count > 0)
            {
                builder.Append(" ORDER BY ").Append(string.Join(",", statement.OrderByList));
            }
            // Limit(10) with Offset(20) gives " LIMIT 10 OFFSET 20"; Offset(20) alone gives "
            // LIMIT -1 OFFSET 20"; Limit(10) alone gives " LIMIT 10".
            if (statement.LimitCount != null || statement.OffsetCount != null)
            {
                builder.Append(" LIMIT ").Append(statement.LimitCount ?? -1);
            }
            if (statement.OffsetCount != null)
            {
                builder.Append(" OFFSET ").Append(statement.OffsetCount);
            }
            return builder.ToString();
        }

        /// <summary>
        /// A table as it is; a query in brackets, as a sub-query.
        /// </summary>
        protected virtual string RenderSource(ISqlFragment source)
        {
            // A SelectStatement or UnionQuery source gets brackets, which is how
            // SelectStatement.ToCount yields SELECT COUNT(*) FROM (SELECT ...).
            return source is TableClause ? source.ToSql(this) : "(" + source.ToSql(this) + ")";
        }

        public virtual string RenderInsert(InsertStatement statement)
        {
            return RenderInsert("INSERT INTO ", statement);
        }

        public virtual string RenderReplace(ReplaceStatement statement)
        {
            return RenderInsert("REPLACE INTO ", statement);
        }

        /// <summary>
        /// Without conflict columns the row replaces any row it conflicts with. Otherwise a row
        /// with the same conflict columns has its other columns updated, or is kept when there are
        /// no other columns.
        /// </summary>
        public virtual string RenderUpsert(InsertOrUpdateStatement statement)
        {
            if (statement.ConflictColumnsList.Count == 0)
            {
                return RenderInsert("INSERT OR REPLACE INTO ", statement);
            }

            var builder = new StringBuilder(RenderInsert("INSERT INTO ", statement));
            builder.Append(" ON CONFLICT(").Append(string.Join(",", statement.ConflictColumnsList)).Append(")");
            // Columns in ConflictColumnsList are left out of the update, compared without case, so
            // conflict column ID still excludes column id. Columns id,name,qty with conflict id
            // give " ON CONFLICT(id) DO UPDATE SET name=excluded.name,qty=excluded.qty".
            var updated = statement.ColumnsList
                .Where(c => !statement.ConflictColumnsList.Any(k => string.Equals(k, c, System.StringComparison.OrdinalIgnoreCase)))
                .ToList();
            if (updated.Count == 0)
            {
                builder.Append(" DO NOTHING");
            }
            else
            {
                builder.Append(" DO UPDATE SET ").Append(string.Join(",", updated.Select(c => c + "=excluded." + c)));
            }
            return builder.ToString();
        }

        public virtual string RenderUpdate(UpdateStatement statement)
        {
            var builder = new StringBuilder("UPDATE ");
            builder.Append(statement.Table).Append(" SET ");
            builder.Append(string.Join(",", statement.UpdateSetExprs.Select(e => e.column + "=" + e.columnValue)));
            // With no conditions that render to text, no WHERE is written, so the update applies
            // to every row of the table.
            AppendWhere(builder, statement.WhereClauses);
            return builder.ToString();
        }

        protected virtual string RenderInsert(string verb, IInsertStatement statement)
        {
            // Columns and values are joined in list order, so the n-th value is written for the
            // n-th column.
            return verb + statement.Table
                + " (" + string.Join(",", statement.ColumnsList) + ")"
                + " VALUES (" + string.Join(",", statement.ValuesList) + ")";
        }

        protected void AppendWhere(StringBuilder builder, IEnumerable<WhereClause> clauses)
        {
            string where = RenderConditions(clauses);
            if (where.Length > 0)
            {
                builder.Append(" WHERE ").Append(where);
            }
        }

        /// <summary>
        /// Joins the conditions with AND, or OR for those marked so; an empty condition is skipped.
        /// </summary>
        protected virtual string RenderConditions(IEnumerable<WhereClause> clauses)
        {
            var builder = new StringBuilder();
            foreach (var clause in clauses)
            {
                string text = RenderCondition(clause);
                if (string.IsNullOrWhiteSpace(text))
                {
                    continue;
                }
                // The separator comes from the later clause's Or flag, so the first written
                // clause's flag has no effect. No brackets are added: a, b with Or, c gives "a OR
                // b AND c", which SQL reads as a OR (b AND c); a SubWhereClause is the way to
                // group them.
                if (builder.Length > 0)
                {
                    builder.Append(clause.Or ? " OR " : " AND ");
                }
                builder.Append(text);
            }
            return builder.ToString();
        }

        protected virtual string RenderCondition(WhereClause clause)
        {
            if (clause is SubWhereClause sub)
            {
                string inner = RenderConditions(sub.WhereClauses);
                // An empty group returns empty text, which RenderConditions then skips along with
                // its separator.
                return inner.Length == 0 ? string.Empty : "(" + inner + ")";
            }
            if (clause is WhereInClause inClause)
            {
                string range = inClause.GetRange();
                // When the range renders to nothing, the bare clause is written without an IN
                // part.
                return range.Length == 0 ? inClause.GetClause() : inClause.GetClause() + " IN (" + range + ")";
            }
            return clause.GetClause();
        }
    }
}
