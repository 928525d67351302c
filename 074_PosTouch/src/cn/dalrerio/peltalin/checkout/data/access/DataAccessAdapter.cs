/*
 * Runs a query from raw SQL text or a NamedParameterStatement and returns a QueryDataTable.
 */
namespace cn.dalrerio.peltalin.checkout.data.access
{
    public interface DataAccessAdapter
    {
        QueryDataTable queryDataTable(string sql);

        QueryDataTable queryDataTable(NamedParameterStatement namedParameterStatement);
    }
}
