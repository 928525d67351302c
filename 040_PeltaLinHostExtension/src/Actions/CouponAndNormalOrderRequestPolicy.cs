/*
 * Validates and prepares a request that pairs an original table status with one or more coupon
 * orders and at most one normal order. Each coupon order must sit on a different status record of
 * the same table and group. The normal order must sit on the original status itself and match its
 * pending order uid. Validate returns the first error message, or null when every check passes.
 * Initialize stamps user, device, cashier and pending-order ids onto every child record, and
 * BuildMetas produces one lock meta per table status. Initialize and BuildMetas dereference the
 * original status, both lists and each child's TableStatus and Order without null checks, so
 * Validate must succeed first.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using System.Collections.Generic;
using System.Linq;
using TableStatus = PeltaLin.HostExtension.Objects.TableStatus;

namespace PeltaLin.HostExtension.Actions
{
    public static class CouponAndNormalOrderRequestPolicy
    {
        /// <summary>
        /// Checks run in a fixed order, and the first failure is returned; later checks rely on
        /// earlier ones, such as the duplicate grouping reading Order.Uid only after each order was
        /// confirmed non-null.
        /// </summary>
        public static string Validate(CouponAndNormalOrderRequestModel actionData)
        {
            if (actionData == null)
                return "请求参数\"ActionData\"无效！";

            if (actionData.OriginalTableStatus == null)
                return "请求参数\"OriginalTableStatus\"无效！";
            if (actionData.OriginalTableStatus.Uid <= 0 || actionData.OriginalTableStatus.TableUid <= 0)
                return "请求参数\"OriginalTableStatus\"无效！";

            if (actionData.OriginalTableStatus.GroupUid <= 0)
                return "请求参数\"OriginalTableStatus.GroupUid\"无效！";

            // At least one coupon order is required. NormalOrders must be non-null but may be
            // empty.
            if (actionData.CouponOrders == null || !actionData.CouponOrders.Any())
                return "请求参数\"CouponOrders\"无效！";

            if (actionData.NormalOrders == null)
                return "请求参数\"NormalOrders\"无效！";

            if (actionData.NormalOrders.Count > 1)
                return "请求参数\"NormalOrders\"最多允许一条！";

            // Each element is validated under an indexed name such as "CouponOrders[2]", so the
            // message identifies the offending entry.
            for (var i = 0; i < actionData.CouponOrders.Count; i++)
            {
                var couponOrder = actionData.CouponOrders[i];
                var error = ValidateOrder(couponOrder, $"CouponOrders[{i}]");
                if (!string.IsNullOrEmpty(error))
                    return error;

                error = ValidateCouponOrderAssociation(couponOrder, actionData.OriginalTableStatus, $"CouponOrders[{i}]");
                if (!string.IsNullOrEmpty(error))
                    return error;
            }

            // Example: two coupon orders both with Order.Uid 11 form one group of count 2, which
            // triggers the duplicate coupon-batch error.
            if (actionData.CouponOrders.GroupBy(o => o.Order.Uid).Any(o => o.Count() > 1))
            {
                return "请求参数\"CouponOrders\"存在重复券批次！";
            }

            if (actionData.CouponOrders.GroupBy(o => o.TableStatus.Uid).Any(o => o.Count() > 1))
            {
                return "请求参数\"CouponOrders\"存在重复券桌台状态！";
            }

            for (var i = 0; i < actionData.NormalOrders.Count; i++)
            {
                var order = actionData.NormalOrders[i];

                var error = ValidateOrder(order, $"NormalOrders[{i}]");
                if (!string.IsNullOrEmpty(error))
                    return error;

                error = ValidateNormalOrderAssociation(order, actionData.OriginalTableStatus, $"NormalOrders[{i}]");
                if (!string.IsNullOrEmpty(error))
                    return error;
            }

            // Coupon orders are treated as AddPendingOrderRequestModel so that uniqueness of order
            // uid and table status uid can be checked across both lists together.
            var allOrders = actionData.CouponOrders.Cast<AddPendingOrderRequestModel>()
                .Concat(actionData.NormalOrders)
                .ToList();
            if (allOrders.GroupBy(o => o.Order.Uid).Any(o => o.Count() > 1))
            {
                return "请求参数\"CouponOrders/NormalOrders\"存在重复挂单UID！";
            }

            if (allOrders.GroupBy(o => o.TableStatus.Uid).Any(o => o.Count() > 1))
            {
                return "请求参数\"CouponOrders/NormalOrders\"存在重复桌台状态UID！";
            }

            return null;
        }

        /// <summary>
        /// Assumes Validate has returned null. Normal orders are initialized like coupon orders,
        /// and their table status is then normalized.
        /// </summary>
        public static void Initialize(
            CouponAndNormalOrderRequestModel model,
            ActionItem actionItem,
            int userId)
        {
            model.OriginalTableStatus.UserId = userId;
            model.OriginalTableStatus.UpdatedBy = actionItem.FromDeviceId;

            foreach (var couponOrder in model.CouponOrders)
                InitializeCouponOrder(couponOrder, actionItem, userId);

            foreach (var normalOrder in model.NormalOrders)
            {
                InitializeNormalOrder(normalOrder, actionItem, userId);
                NormalizeNormalTableStatus(normalOrder.TableStatus);
            }
        }

        /// <summary>
        /// Only InUsePendingOrder is changed, to InUse. Other statuses and a null status object are
        /// left untouched.
        /// </summary>
        public static void NormalizeNormalTableStatus(PeltaLin.Domain.Objects.TableStatus tableStatus)
        {
            if (tableStatus?.Status == TableInStatus.InUsePendingOrder)
                tableStatus.Status = TableInStatus.InUse;
        }

        /// <summary>
        /// The first meta is for the original table status. Example: original PendingOrderUid 7
        /// with no normal order gives that meta PendingOrderUid 7; with a normal order it gets 0,
        /// and the normal order's meta carries uid 7, since Validate requires that match. A null
        /// PendingOrderUid becomes 0.
        /// </summary>
        public static List<PendingOrderMeta> BuildMetas(
            long sessionId,
            ActionItem actionItem,
            CouponAndNormalOrderRequestModel actionData)
        {
            var hasNormal = actionData.NormalOrders.Any();
            var metas = new List<PendingOrderMeta>
            {
                new PendingOrderMeta
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = sessionId,
                    TableUid = actionData.OriginalTableStatus.TableUid,
                    TableStatusUid = actionData.OriginalTableStatus.Uid,
                    TableStatusRowVersion = actionData.OriginalTableStatus.RowVersion,
                    PendingOrderUid = hasNormal ? 0 : actionData.OriginalTableStatus.PendingOrderUid ?? 0
                }
            };

            // Coupon-order metas lock only the table status and its row version, with no pending
            // order uid or row version.
            foreach (var couponOrder in actionData.CouponOrders)
            {
                metas.Add(new PendingOrderMeta
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = sessionId,
                    TableUid = couponOrder.TableStatus.TableUid,
                    TableStatusUid = couponOrder.TableStatus.Uid,
                    TableStatusRowVersion = couponOrder.TableStatus.RowVersion
                });
            }

            foreach (var normalOrder in actionData.NormalOrders)
            {
                metas.Add(new PendingOrderMeta
                {
                    DeviceId = actionItem.FromDeviceId,
                    DeviceName = actionItem.FromDeviceName,
                    SessionId = sessionId,
                    TableUid = normalOrder.TableStatus.TableUid,
                    TableStatusUid = normalOrder.TableStatus.Uid,
                    TableStatusRowVersion = normalOrder.TableStatus.RowVersion,
                    PendingOrderUid = normalOrder.Order.Uid,
                    PendingOrderRowVersion = ((IProductStockOccupateableWithPendingOrder)normalOrder).Order.RowVersion
                });
            }

            return metas;
        }

        /// <summary>
        /// Each order needs a table status with positive Uid and TableUid, an order with a positive
        /// Uid, and at least one non-null item. Null items are allowed here and removed during
        /// initialization.
        /// </summary>
        private static string ValidateOrder(AddPendingOrderRequestModel order, string parameterName)
        {
            if (order == null)
                return $"请求参数\"{parameterName}\"无效！";

            if ((order.TableStatus == null || order.TableStatus.Uid <= 0 || order.TableStatus.TableUid <= 0))
            {
                return $"请求参数\"{parameterName}.TableStatus\"无效！";
            }

            if (order.Order == null || order.Order.Uid <= 0)
                return $"请求参数\"{parameterName}.Order\"无效！";

            if (order.OrderItems == null || !order.OrderItems.Any(o => o != null))
                return $"请求参数\"{parameterName}.OrderItems\"无效！";

            return null;
        }

        /// <summary>
        /// A coupon order must be on the same table and group as the original but on a different
        /// table status record.
        /// </summary>
        private static string ValidateCouponOrderAssociation(
            ThirdCouponPendingOrderRequestModel order,
            TableStatus originalTableStatus,
            string parameterName)
        {
            if (order.TableStatus.TableUid != originalTableStatus.TableUid
                || order.TableStatus.GroupUid != originalTableStatus.GroupUid
                || order.TableStatus.Uid == originalTableStatus.Uid)
            {
                return $"请求参数\"{parameterName}\"与原桌台不一致！";
            }

            // A null original PendingOrderUid becomes 0, which skips this check. Otherwise the
            // coupon order may not reuse the original's pending order uid.
            if (originalTableStatus.PendingOrderUid.GetValueOrDefault() > 0
                && order.Order.Uid == originalTableStatus.PendingOrderUid.Value)
            {
                return $"请求参数\"{parameterName}.Order\"与原桌台挂单重复！";
            }

            return ValidateOrderAssociation(order, parameterName);
        }

        /// <summary>
        /// Example: the original status has PendingOrderUid 7, so the normal order must have
        /// Order.Uid 7 on the same status Uid, table and group. A null PendingOrderUid becomes 0
        /// and always fails here, because ValidateOrder already required a positive order uid.
        /// </summary>
        private static string ValidateNormalOrderAssociation(
            AddPendingOrderRequestModel order,
            TableStatus originalTableStatus,
            string parameterName)
        {
            if (order.TableStatus.Uid != originalTableStatus.Uid
                || order.TableStatus.TableUid != originalTableStatus.TableUid
                || order.TableStatus.GroupUid != originalTableStatus.GroupUid)
            {
                return $"请求参数\"{parameterName}\"与原桌台不一致！";
            }

            if (originalTableStatus.PendingOrderUid.GetValueOrDefault() != order.Order.Uid)
            {
                return $"请求参数\"{parameterName}.Order\"与原桌台挂单不一致！";
            }

            return ValidateOrderAssociation(order, parameterName);
        }

        /// <summary>
        /// The order must point back to its own table status and table, and that status's
        /// PendingOrderUid must equal the order's uid.
        /// </summary>
        private static string ValidateOrderAssociation(AddPendingOrderRequestModel order, string parameterName)
        {
            if (order.Order.TableStatusUid != order.TableStatus.Uid
                || order.Order.TableUid != order.TableStatus.TableUid
                || order.TableStatus.PendingOrderUid.GetValueOrDefault() != order.Order.Uid)
            {
                return $"请求参数\"{parameterName}.Order\"桌台关联无效！";
            }

            return null;
        }

        private static void InitializeCouponOrder(
            ThirdCouponPendingOrderRequestModel order,
            ActionItem actionItem,
            int userId)
        {
            // After the shared initialization, ThirdCoupons and PromotionCoupons are non-null
            // lists with nulls removed, and each entry is stamped with userId and the order's uid.
            InitializeNormalOrder(order, actionItem, userId);

            order.ThirdCoupons = (order.ThirdCoupons ?? new List<OrderThirdCouponInfo>())
                .Where(o => o != null)
                .ToList();
            foreach (var coupon in order.ThirdCoupons)
            {
                coupon.UserId = userId;
                coupon.PendingOrderUid = order.Order.Uid;
            }

            order.PromotionCoupons = (order.PromotionCoupons ?? new List<PendingOrderCouponCost>())
                .Where(o => o != null)
                .ToList();
            foreach (var coupon in order.PromotionCoupons)
            {
                coupon.UserId = userId;
                coupon.PendingOrderUid = order.Order.Uid;
            }
        }

        private static void InitializeNormalOrder(
            AddPendingOrderRequestModel order,
            ActionItem actionItem,
            int userId)
        {
            order.TableStatus.UserId = userId;
            order.TableStatus.UpdatedBy = actionItem.FromDeviceId;

            IProductStockOccupateableWithPendingOrder request = order;
            request.Order.UserId = userId;
            request.Order.OptCashierUid = actionItem.CashierUid;
            request.Order.UpdatedBy = actionItem.FromDeviceId;

            // Null items are dropped after validation has guaranteed at least one non-null item,
            // so the list stays non-empty.
            request.OrderItems = request.OrderItems.Where(o => o != null).ToList();
            foreach (var item in request.OrderItems)
            {
                item.UserId = userId;
                item.PendingOrderUid = order.Order.Uid;
            }

            // A null payment list becomes an empty list. Payments also receive the table status
            // uid, which coupons do not.
            order.Payments = (order.Payments ?? new List<PeltaLin.HostExtension.Objects.PendingOrderPayment>())
                .Where(o => o != null)
                .ToList();
            foreach (var payment in order.Payments)
            {
                payment.UserId = userId;
                payment.PendingOrderUid = order.Order.Uid;
                payment.TableStatusUid = order.TableStatus.Uid;
            }

            order.ThirdCoupons = (order.ThirdCoupons ?? new List<OrderThirdCouponInfo>())
                .Where(o => o != null)
                .ToList();
            foreach (var coupon in order.ThirdCoupons)
            {
                coupon.UserId = userId;
                coupon.PendingOrderUid = order.Order.Uid;
            }

            order.PromotionCoupons = (order.PromotionCoupons ?? new List<PendingOrderCouponCost>())
                .Where(o => o != null)
                .ToList();
            foreach (var coupon in order.PromotionCoupons)
            {
                coupon.UserId = userId;
                coupon.PendingOrderUid = order.Order.Uid;
            }
        }
    }
}
