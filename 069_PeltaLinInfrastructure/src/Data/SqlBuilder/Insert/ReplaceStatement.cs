/*
 * Replace builder that keeps the base's table, columns and values and differs from the plain
 * insert only by rendering through RenderReplace.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using System.Text;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Insert
{
    /// <summary>
    /// replace整合了delete和insert两种功能
    /// </summary>
    public class ReplaceStatement : InsertBaseStatement<ReplaceStatement>
    {
        public override void BuildSql(StringBuilder builder, ISqlRenderer renderer)
        {
            builder.Append(renderer.RenderReplace(this));
        }
    }
}
