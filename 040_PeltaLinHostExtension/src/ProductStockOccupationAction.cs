using PeltaLin.Domain.Objects;
using PeltaLin.Domain.QueryResult;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Infrastructure;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Accepts the request and always returns success with no data, doing no work.
    /// </summary>
    public class ProductStockOccupationAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            return ActionResponse.Success(null);
        }
    }
}
