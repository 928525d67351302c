using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Select
{
    /// <summary>
    /// SELECT statement: columns, sources, joins, conditions, grouping, order and paging. Each
    /// builder method changes this statement and returns it; Clone gives an independent copy.
    /// </summary>
    public class SelectStatement : SqlStatement<SelectStatement>, ISetQuery, ICloneable
    {
        private List<string> columns = new List<string>();
        private List<ISqlFragment> tables = new List<ISqlFragment>();
        private List<JoinClause> joins = new List<JoinClause>();
        private List<WhereClause> whereClauses = new List<WhereClause>();
        private List<string> groupBy = new List<string>();
        private List<string> orderBy = new List<string>();

        public ReadOnlyCollection<string> ColumnsList => new ReadOnlyCollection<string>(columns);

        /// <summary>
        /// The FROM sources: TableClause items, or set queries used as sub-queries.
        /// </summary>
        public ReadOnlyCollection<ISqlFragment> Tables => new ReadOnlyCollection<ISqlFragment>(tables);

        public ReadOnlyCollection<JoinClause> Joins => new ReadOnlyCollection<JoinClause>(joins);

        public ReadOnlyCollection<WhereClause> WhereClauses => new ReadOnlyCollection<WhereClause>(whereClauses);

        public ReadOnlyCollection<string> GroupByList => new ReadOnlyCollection<string>(groupBy);

        /// <summary>
        /// Order terms, each already ending in ASC or DESC.
        /// </summary>
        public ReadOnlyCollection<string> OrderByList => new ReadOnlyCollection<string>(orderBy);

        public int? LimitCount { get; private set; }

        public int? OffsetCount { get; private set; }

        public SelectStatement Columns(params string[] columns)
        {
            return Columns(false, columns);
        }

        /// <summary>
        /// When clearCurrent is false, columns are appended to earlier ones.
        /// </summary>
        public SelectStatement Columns(bool clearCurrent, params string[] columns)
        {
            if (clearCurrent)
            {
                this.columns.Clear();
            }
            this.columns.AddRange(columns);
            return this;
        }

        public SelectStatement From(string table)
        {
            tables.Add(new TableClause(table));
            return this;
        }

        public SelectStatement From(TableClause table)
        {
            tables.Add(table);
            return this;
        }

        /// <summary>
        /// Selects from the rows of another query, written as a sub-query.
        /// </summary>
        public SelectStatement From(ISetQuery query)
        {
            tables.Add(query);
            return this;
        }

        public SelectStatement LeftOuterJoin(TableClause table, string on)
        {
            joins.Add(new JoinClause("LEFT OUTER JOIN", table, on));
            return this;
        }

        public SelectStatement LeftOuterJoin(string table, string on)
        {
            return LeftOuterJoin(new TableClause(table), on);
        }

        public SelectStatement InnerJoin(TableClause table, string on)
        {
            joins.Add(new JoinClause("INNER JOIN", table, on));
            return this;
        }

        public SelectStatement InnerJoin(string table, string on)
        {
            return InnerJoin(new TableClause(table), on);
        }

        /// <summary>
        /// Adds a condition, joined to the one before it with AND, or with OR when or is true.
        /// isNamedParameter is false where the clause's @names are bound by the caller's own
        /// parameters (the only form callers pass); the clause is written as given either way.
        /// </summary>
        public SelectStatement Where(string clause, bool or = false, bool isNamedParameter = false)
        {
            whereClauses.Add(new WhereClause(clause, or));
            return this;
        }

        /// <summary>
        /// Adds a bracketed group of conditions; an empty group adds nothing to the SQL.
        /// </summary>
        public SelectStatement SubWhere(SubWhereClause clause)
        {
            whereClauses.Add(clause);
            return this;
        }

        /// <summary>
        /// clause IN (the rows of range).
        /// </summary>
        public SelectStatement WhereIn(string clause, ISetQuery range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause, range, or));
            return this;
        }

        public SelectStatement WhereInSetQuery(string clause, ISetQuery range, bool or)
        {
            return WhereIn(clause, range, or);
        }

        /// <summary>
        /// clause IN (the numbers, written into the SQL).
        /// </summary>
        public SelectStatement WhereIn(string clause, IEnumerable<long> range, bool or = false)
        {
            whereClauses.Add(new WhereInClause(clause, range, or));
            return this;
        }

        /// <summary>
        /// When clearCurrent is false, the grouping is appended to earlier ones.
        /// </summary>
        public SelectStatement GroupBy(string columns, bool clearCurrent = false)
        {
            if (clearCurrent)
            {
                groupBy.Clear();
            }
            groupBy.Add(columns);
            return this;
        }

        public SelectStatement GroupBy(GroupByClause clause, bool clearCurrent = false)
        {
            return GroupBy(clause.Columns, clearCurrent);
        }

        /// <summary>
        /// Appends an order term, ascending unless ascending is false or desc is true (desc wins
        /// when given).
        /// </summary>
        public SelectStatement OrderBy(string columns, bool ascending = true, bool? desc = null)
        {
            bool descending = desc ?? !ascending;
            orderBy.Add(columns + (descending ? " DESC" : " ASC"));
            return this;
        }

        public SelectStatement ClearOrderBy()
        {
            orderBy.Clear();
            return this;
        }

        public SelectStatement Limit(int count)
        {
            LimitCount = count;
            return this;
        }

        public SelectStatement Offset(int count)
        {
            OffsetCount = count;
            return this;
        }

        /// <summary>
        /// A statement counting the rows this one yields, without its order and paging.
        /// </summary>
        public SelectStatement ToCount()
        {
            SelectStatement rows = Clone();
            rows.orderBy.Clear();
            rows.LimitCount = rows.OffsetCount = null;
            return new SelectStatement().Columns("COUNT(*)").From(rows);
        }

        /// <summary>
        /// A statement counting the distinct values of column over this one's joined and filtered
        /// rows, before grouping.
        /// </summary>
        public SelectStatement ToCount(string column)
        {
            SelectStatement count = Clone().Columns(true, "COUNT(DISTINCT " + column + ")");
            count.groupBy.Clear();
            count.orderBy.Clear();
            count.LimitCount = count.OffsetCount = null;
            return count;
        }

        public SelectStatement Clone()
        {
            var clone = (SelectStatement)MemberwiseClone();
            clone.columns = new List<string>(columns);
            clone.tables = new List<ISqlFragment>(tables);
            clone.joins = new List<JoinClause>(joins);
            clone.whereClauses = new List<WhereClause>(whereClauses);
            clone.groupBy = new List<string>(groupBy);
            clone.orderBy = new List<string>(orderBy);
            return clone;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public override void BuildSql(StringBuilder builder, ISqlRenderer renderer)
        {
            builder.Append(renderer.RenderSelect(this));
        }
    }

    /// <summary>
    /// One JOIN of a select: its kind ("LEFT OUTER JOIN", "INNER JOIN"), table and ON condition.
    /// </summary>
    public class JoinClause
    {
        public JoinClause(string joinType, TableClause table, string on)
        {
            JoinType = joinType;
            Table = table;
            On = on;
        }

        public string JoinType { get; }

        public TableClause Table { get; }

        public string On { get; }
    }

    /// <summary>
    /// The columns of a GROUP BY.
    /// </summary>
    public class GroupByClause
    {
        public GroupByClause(string columns)
        {
            Columns = columns;
        }

        public string Columns { get; }
    }
}
