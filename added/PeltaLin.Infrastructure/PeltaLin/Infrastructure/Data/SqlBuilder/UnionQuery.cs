using System.Collections.Generic;
using System.Text;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;

namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    /// <summary>
    /// Queries joined by UNION (duplicate rows dropped) or UNION ALL. Each member is wrapped as
    /// SELECT * FROM (member), so members may keep their own ORDER BY and LIMIT.
    /// </summary>
    public class UnionQuery : ISetQuery
    {
        private List<ISetQuery> queries = new List<ISetQuery>();
        private List<bool> distinctFlags = new List<bool>();

        public UnionQuery(ISetQuery first)
        {
            queries.Add(first);
            distinctFlags.Add(true);
        }

        /// <summary>
        /// A new union of these queries and one more; this one is left as it is.
        /// </summary>
        public UnionQuery Add(ISetQuery query, bool distinct)
        {
            var union = (UnionQuery)MemberwiseClone();
            union.queries = new List<ISetQuery>(queries) { query };
            union.distinctFlags = new List<bool>(distinctFlags) { distinct };
            return union;
        }

        public void BuildSql(StringBuilder builder)
        {
            BuildSql(builder, new DefaultSqlRenderer());
        }

        public void BuildSql(StringBuilder builder, ISqlRenderer renderer)
        {
            for (int i = 0; i < queries.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(distinctFlags[i] ? " UNION " : " UNION ALL ");
                }
                builder.Append("SELECT * FROM (");
                queries[i].BuildSql(builder, renderer);
                builder.Append(")");
            }
        }
    }
}
