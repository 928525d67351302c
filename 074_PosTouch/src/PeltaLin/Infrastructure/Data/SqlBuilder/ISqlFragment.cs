/*
 * A piece of SQL that appends its text to a StringBuilder, optionally through a given renderer.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using System.Text;
namespace PeltaLin.Infrastructure.Data.SqlBuilder
{
    public interface ISqlFragment
    {
        void BuildSql(StringBuilder builder);
        void BuildSql(StringBuilder builder, ISqlRenderer renderer);
    }
}
