/*
 * Each method returns the whole text of one kind of statement; DefaultSqlRenderer writes SQLite,
 * and SelectStatement.BuildSql calls RenderSelect.
 */
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

namespace PeltaLin.Infrastructure.Data.SqlBuilder.Renderers
{
    /// <summary>
    /// Turns statements into the SQL of one database.
    /// </summary>
    public interface ISqlRenderer
    {
        string RenderSelect(SelectStatement statement);

        string RenderInsert(InsertStatement statement);

        string RenderReplace(ReplaceStatement statement);

        string RenderUpsert(InsertOrUpdateStatement statement);

        string RenderUpdate(UpdateStatement statement);
    }
}
