/*
 * Accepts a product stock occupation action and returns a success response with null data, without
 * reading anything from the request.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Infrastructure;

namespace PeltaLin.HostExtension
{
    public class ProductStockOccupationAction : IAction
    {
        public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
        {
            AsyncUserToken token = actionItem?.Token;
            return ActionResponse.Success(null);
        }
    }
}
