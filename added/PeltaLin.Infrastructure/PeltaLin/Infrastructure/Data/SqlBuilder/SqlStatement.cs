using System.Text;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    /// <summary>
    /// A whole statement of type T; its text comes from a renderer, the default one when none is
    /// given.
    /// </summary>
    public abstract class SqlStatement<T> : ISqlFragment where T : SqlStatement<T>
    {
        public abstract void BuildSql(StringBuilder builder, ISqlRenderer renderer);

        public void BuildSql(StringBuilder builder)
        {
            BuildSql(builder, new DefaultSqlRenderer());
        }

        public string ToSql(ISqlRenderer renderer = null)
        {
            var builder = new StringBuilder();
            BuildSql(builder, renderer ?? new DefaultSqlRenderer());
            return builder.ToString();
        }

        public override string ToString()
        {
            return ToSql();
        }
    }
}
