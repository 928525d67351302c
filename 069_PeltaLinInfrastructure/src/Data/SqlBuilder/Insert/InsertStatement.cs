/*
 * Plain insert builder that adds nothing to the base and renders through the renderer's
 * RenderInsert.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using System.Text;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Insert
{
    public class InsertStatement : InsertBaseStatement<InsertStatement>
    {
        public override void BuildSql(StringBuilder builder, ISqlRenderer renderer)
        {
            builder.Append(renderer.RenderInsert(this));
        }
    }
}
