/*
 * ApiResult whose data is a public field, not a property, listing ExpireDateChangeLog.
 */
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
    public class QueryExpireDateChangeLogsResponeModel : ApiResult
    {
        public List<ExpireDateChangeLog> data;
    }
}
