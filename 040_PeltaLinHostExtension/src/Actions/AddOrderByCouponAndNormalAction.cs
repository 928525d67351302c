/*
 * Handles a request that places coupon orders and normal orders together as pending orders on a
 * table. CouponAndNormalOrderRequestPolicy validates and prepares the request, and a
 * TableJoinLockset is then taken over the metas that policy builds. Everything after a successful
 * lock runs in a try whose finally releases the lock, whether the add aborts, succeeds or throws.
 * Inside the lock, stock occupation details are computed from the request, the pending order is
 * added, and the details are attached to the returned DTO. An operation log is then written and
 * the result is passed to RestaurantTableService.
 */
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Actions
{
    internal partial class AddOrderByCouponAndNormalAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            CouponAndNormalOrderRequestModel actionData;
            // checkModel returns null when the request is usable; any non-null response is a
            // failure that is sent back unchanged.
            var actionResponse = checkModel(actionItem, out actionData);
            if (actionResponse != null)
                return actionResponse;

            // Initialize runs only after validation succeeds and before BuildMetas, which receives
            // the same actionData.
            CouponAndNormalOrderRequestPolicy.Initialize(actionData, actionItem, userId);

            var metas = CouponAndNormalOrderRequestPolicy.BuildMetas(token.SessionId, actionItem, actionData);
            var join = new TableJoinLockset(userId);
            // When TryLock fails it supplies the response itself, and the try block is never
            // entered, so ReleaseLock is not called for a lock that was not taken.
            if (!join.TryLock(metas, out actionResponse))
                return actionResponse;

            try
            {
                var pendingOrderSrv = new PendingOrderService();
                // Stock occupation is computed before AddByCouponAndNormal writes anything; if the
                // add then fails, these details are dropped along with the Abort response.
                var productStockOccupationDetails = this.getProductStockOccupationDetails(userId, actionData);
                ChangeTableStatusAndPendingOrderSimpleDto pendingOrderSimpleDto;
                string msgErr;
                if (!pendingOrderSrv.AddByCouponAndNormal(userId, actionData.CouponOrders, actionData.NormalOrders, out msgErr, out pendingOrderSimpleDto))
                {
                    return ActionResponse.Abort(msgErr);
                }
                pendingOrderSimpleDto.ProductStockOccupationDetails = productStockOccupationDetails;

                var tableOptLogSrv = new TableOptLogService();
                tableOptLogSrv.addPendingOrderOptLog(token, actionItem, pendingOrderSimpleDto, null);

                var tableSrv = new RestaurantTableService();
                tableSrv.UpdateToMinAppBySimpleDto(pendingOrderSimpleDto, userId);

                return ActionResponse.Success(6004, pendingOrderSimpleDto);
            }
            finally
            {
                join.ReleaseLock();
            }
        }

        private List<Domain.Objects.ProductStockOccupationDetail> getProductStockOccupationDetails(int userId, CouponAndNormalOrderRequestModel actionData)
        {
            // Coupon orders go in first, then normal orders, all as one list of the shared
            // interface.
            var orders = new List<IProductStockOccupateableWithPendingOrder>();
            foreach (var child in actionData.CouponOrders)
            {
                orders.Add(child);
            }
            foreach (var child in actionData.NormalOrders)
            {
                orders.Add(child);
            }
            var inventoryLockCaculateServices = new InventoryLockCaculateServices();

            List<Domain.Objects.ProductStockOccupationDetail> productStockOccupationDetails;
            inventoryLockCaculateServices.SetProductStockOccupationDetails(userId, orders, out productStockOccupationDetails);
            return productStockOccupationDetails;
        }

        private ActionResponse checkModel(ActionItem actionItem, out CouponAndNormalOrderRequestModel actionData)
        {
            actionData = null;
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }
            actionData = actionItem.GetActionData<CouponAndNormalOrderRequestModel>();
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }
            var errorMsg = CouponAndNormalOrderRequestPolicy.Validate(actionData);
            if (!string.IsNullOrEmpty(errorMsg))
                return ActionResponse.Fail(errorMsg);

            return null;
        }
    }
}
