/*
 * Runs SQL with a parameter list, either executing it or returning the rows as RowResult items.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync.query;

namespace cn.dalrerio.peltalin.sync.subscription
{
    public partial interface SQLExecutor
    {
        void executeSQL(string sql, IList<SQLParameter> sqlParameters);

        IList<RowResult> query(string sql, IList<SQLParameter> sqlParameters);
    }
}
