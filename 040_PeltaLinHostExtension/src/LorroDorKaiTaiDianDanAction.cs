/*
 * Handles a LorroDorKaiTaiDianDan request carrying several table-and-order models at once. It
 * requires at least one model and stamps every model's order, order items and table status with
 * the user and device. It then builds one lock meta per model and checks VersionLimitService. Next
 * it locks all those tables together through TableJoinLockset before PendingOrderService.Add
 * processes the whole model list. After a successful add, stock occupation details are computed
 * for the same models and attached to the dto. The dto is then logged, passed to
 * UpdateToMinAppBySimpleDto and returned with the sync code. The lock is released in finally on
 * every path after it is taken.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;

namespace PeltaLin.HostExtension
{
    internal partial class LorroDorKaiTaiDianDanAction : IAction
    {
        public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
        {
            if (actionItem == null)
            {
                return ActionResponse.Fail("请求参数无效！");
            }

            var actionData = actionItem.GetActionData<LorroDorOrderRequestModel>();
            var resp = checkActionData(actionData);
            if (resp != null)
            {
                return resp;
            }

            // Stamping happens before buildMetas and before the service call, so every model
            // reaches Add with UserId and UpdatedBy already set.
            initActionData(userId, actionItem, actionData);

            var metas = buildMetas(token, actionItem, actionData);

            var versionLimitService = new VersionLimitService();
            // The version limit check runs before locking, so a refused request returns without
            // taking any lock.
            if (versionLimitService.isVersionLimit(token, actionItem.ActionType, metas, out resp))
            {
                return resp;
            }

            ActionResponse response;
            var tableJoinLockset = new TableJoinLockset(userId);
            var lockSuccess = tableJoinLockset.TryLock(metas, out response);
            if (!lockSuccess)
            {
                return response;
            }

            try
            {
                string msg;
                // Add assigns its out parameter, so this newly created dto is replaced before it
                // is read.
                var dto = new ChangeTableStatusAndPendingOrderSimpleDto();

                var pendingOrderService = new PendingOrderService();
                if (!pendingOrderService.Add(userId, actionData.Models, out msg, out dto))
                {
                    return ActionResponse.Abort(msg);
                }

                List<ProductStockOccupationDetail> details;
                var calculateServices = new InventoryLockCaculateServices();
                // Runs only after Add succeeds, over the same model list. The computed details are
                // discarded if Add returned a null dto.
                calculateServices.SetProductStockOccupationDetails(userId, actionData.Models, out details);

                if (dto != null)
                {
                    dto.ProductStockOccupationDetails = details;
                }

                var releateTableOpLogService = new TableOptLogService();
                releateTableOpLogService.lorroDorKaiTaiDianDan(token, actionItem, dto);

                var restaurantTableService = new RestaurantTableService();
                restaurantTableService.UpdateToMinAppBySimpleDto(dto, userId);

                return ActionResponse.Success(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, dto);
            }
            finally
            {
                tableJoinLockset.ReleaseLock();
            }
        }

        /// <summary>
        /// Each model is viewed through IProductStockOccupateableWithPendingOrder to reach Order
        /// and OrderItems, which are skipped when null. TableStatus is dereferenced without a
        /// check, so every model must carry one.
        /// </summary>
        private void initActionData(int userId, ActionItem actionItem, LorroDorOrderRequestModel actionData)
        {
            foreach (var model in actionData.Models)
            {
                IProductStockOccupateableWithPendingOrder request = model;
                if (request.Order != null)
                {
                    request.Order.UserId = userId;
                    request.Order.OptCashierUid = actionItem.CashierUid;
                    request.Order.UpdatedBy = actionItem.FromDeviceId;
                }
                if (request.OrderItems != null)
                {
                    foreach (var model2 in request.OrderItems)
                    {
                        model2.UserId = userId;
                    }
                }
                model.TableStatus.UserId = userId;
                model.TableStatus.UpdatedBy = actionItem.FromDeviceId;
            }
        }

        private ActionResponse checkActionData(LorroDorOrderRequestModel actionData)
        {
            if (actionData == null)
            {
                return ActionResponse.Fail("请求参数\"ActionData\"无效！");
            }

            // A request with no models is rejected before anything is stamped, checked or locked.
            if (actionData.Models.Count <= 0)
            {
                return ActionResponse.Fail("请求参数\"Models\"无效！");
            }

            return null;
        }

        /// <summary>
        /// Produces one meta per model, in model order. For example, two models give two metas with
        /// the same device and session, each with its own table status uid and row version and its
        /// own order uid when an order is present.
        /// </summary>
        private List<PendingOrderMeta> buildMetas(AsyncUserToken token, ActionItem actionItem, LorroDorOrderRequestModel actionData)
        {
            List<PendingOrderMeta> metas = new List<PendingOrderMeta>();
            foreach (var model in actionData.Models)
            {
                PendingOrderMeta meta = new PendingOrderMeta
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = token.SessionId,

                    ActionType = actionItem.ActionType,

                    TableStatusUid = model.TableStatus.Uid,
                    TableStatusRowVersion = model.TableStatus.RowVersion,
                };

                IProductStockOccupateableWithPendingOrder request = model;
                if (request.Order != null)
                {
                    meta.PendingOrderUid = request.Order.Uid;
                    meta.PendingOrderRowVersion = request.Order.RowVersion;
                }

                metas.Add(meta);
            }

            return metas;
        }
    }
}
