/*
 * Serves requests that arrive on a socket from extension clients. The caller is identified only by
 * the AsyncUserToken carried in the SocketAsyncEventArgs. OnExtensionAction resolves the requested
 * action through one ActionFactory held for the handler's lifetime and runs it under the token's
 * user id. OnExtensionInitScene gathers that user's pending orders and table statuses for an
 * initial sync.
 */
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

using System;
using System.Net.Sockets;

namespace PeltaLin.HostExtension
{
    public partial class HostActionHandler : IHostEventCallback
    {
        public HostActionHandler()
        {
            ActionFactory = new ActionFactory();
        }

        private ActionFactory ActionFactory { get; set; }

        public ActionResponse OnExtensionAction(ActionItem actionItem, SocketAsyncEventArgs e)
        {
            try
            {
                // The null-conditional makes missing event args fail the same way as a missing
                // token, with the unauthorized-request message.
                var token = e?.UserToken as AsyncUserToken;
                if (token == null)
                {
                    return ActionResponse.Fail("未授权请求！");
                }

                if (actionItem == null)
                {
                    return ActionResponse.Fail("无效请求！");
                }

                // CreateHostAction is consulted only when Create returns null for the action type.
                var action = ActionFactory.Create(actionItem.ActionType) ?? ActionFactory.CreateHostAction(actionItem.ActionType);
                if (action == null)
                {
                    return ActionResponse.Fail("无效请求！");
                }

                // The token is attached to the item before execution, so the action can read it
                // from the item as well as getting the user id.
                actionItem.Token = token;
                return action.Execute(token.UserId, actionItem);
            }
            catch (Exception ex)
            {
                LogHelper.LogError("Internal server error！", ex);
                // Any exception from lookup or execution is logged and returned as an Error
                // response instead of being rethrown.
                return ActionResponse.Error($"Internal server error！Exception：{ex.Message}");
            }
        }

        public InitSceneResponseModel OnExtensionInitScene(int platform, int clientVersion, string deviceId, SocketAsyncEventArgs e)
        {
            var token = e?.UserToken as AsyncUserToken;
            if (token == null)
            {
                // Without a token the caller receives null rather than an empty model.
                return null;
            }

            var userId = token.UserId;

            var pendingOrderService = new PendingOrderService();
            var tableStatusService = new TableStatusService();
            return new InitSceneResponseModel()
            {
                Orders = pendingOrderService.GetOrders(userId),
                TableStatus = tableStatusService.GetTableStatus(userId)
            };
        }
    }
}
