using System.Text;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    public static class SqlFragmentExtensions
    {
        /// <summary>
        /// Renders the fragment to SQL text, with the default renderer when none is given.
        /// </summary>
        public static string ToSql(this ISqlFragment fragment, ISqlRenderer renderer = null)
        {
            var builder = new StringBuilder();
            fragment.BuildSql(builder, renderer ?? new DefaultSqlRenderer());
            return builder.ToString();
        }
    }
}
