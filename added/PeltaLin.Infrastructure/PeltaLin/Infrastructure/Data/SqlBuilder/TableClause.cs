/*
 * Writes one table name and its optional alias, with the name trimmed of outer spaces; the
 * renderer argument is ignored, so the text is the same under any renderer.
 */
using System;
using System.Text;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    /// <summary>
    /// A table of a FROM or JOIN, written as given ("product p"), or with a separate alias.
    /// </summary>
    public class TableClause : IFromClause
    {
        public TableClause(string table, string alias = null)
        {
            Table = table;
            Alias = alias;
        }

        public string Table { get; }

        public string Alias { get; set; }

        public bool IsComplex => false;

        public IFromClause CloneFrom()
        {
            // Alias can be set after construction, so a copy keeps later alias changes apart from
            // the original.
            return new TableClause(Table, Alias);
        }

        public object Clone()
        {
            return CloneFrom();
        }

        public void BuildSql(StringBuilder builder)
        {
            BuildSql(builder, null);
        }

        public void BuildSql(StringBuilder builder, ISqlRenderer renderer)
        {
            builder.Append(Table.Trim());
            if (!string.IsNullOrEmpty(Alias))
            {
                // Table "product" with Alias "p" gives "product p".
                builder.Append(' ').Append(Alias);
            }
        }
    }
}
