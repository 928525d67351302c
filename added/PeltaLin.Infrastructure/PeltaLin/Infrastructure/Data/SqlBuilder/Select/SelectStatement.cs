using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Select
{
    /// <summary>
    /// SELECT statement: columns, source tables and conditions.
    /// </summary>
    public class SelectStatement : SqlStatement<SelectStatement>
    {
        private readonly List<string> columns = new List<string>();
        private readonly List<string> tables = new List<string>();
        private readonly List<WhereClause> whereClauses = new List<WhereClause>();

        public ReadOnlyCollection<string> ColumnsList => new ReadOnlyCollection<string>(columns);

        public ReadOnlyCollection<string> Tables => new ReadOnlyCollection<string>(tables);

        public ReadOnlyCollection<WhereClause> WhereClauses => new ReadOnlyCollection<WhereClause>(whereClauses);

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
            tables.Add(table);
            return this;
        }

        public SelectStatement Where(string clause, bool or = false)
        {
            whereClauses.Add(new WhereClause(clause, or));
            return this;
        }

        /// <summary>
        /// A statement counting the rows this one selects.
        /// </summary>
        public SelectStatement ToCount()
        {
            var count = new SelectStatement().Columns("COUNT(*)");
            count.tables.AddRange(tables);
            count.whereClauses.AddRange(whereClauses);
            return count;
        }

        public override void BuildSql(StringBuilder builder, ISqlRenderer renderer)
        {
            builder.Append(renderer.RenderSelect(this));
        }
    }
}
