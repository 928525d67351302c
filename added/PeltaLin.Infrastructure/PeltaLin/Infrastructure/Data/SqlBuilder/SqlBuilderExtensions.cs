using System.Text;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    public static class SqlBuilderExtensions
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

        /// <summary>
        /// The rows of both queries: UNION when distinct (the default), else UNION ALL.
        /// </summary>
        public static ISetQuery Union(this ISetQuery first, ISetQuery second, bool distinct = true)
        {
            var union = first as UnionQuery ?? new UnionQuery(first);
            return union.Add(second, distinct);
        }
    }
}
