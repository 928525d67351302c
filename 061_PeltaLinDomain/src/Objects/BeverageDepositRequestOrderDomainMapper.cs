/*
 * Converts a deposit order into a pending approval request, and an approved request back into a
 * deposit order. ToCreateRequest turns every order item into an "after" stage and passes it to
 * ToRequest. ToRequest copies the stages with a forced stage number, builds one operate item per
 * order item, and pairs each stage with its matching order item to fill request items.
 * ToConfirmedOrder goes the other way: it keeps only the request's after-stage items and falls
 * back to afterOperateStages when none remain. The class holds no state beyond its constants, so
 * calls can happen in any order.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class BeverageDepositRequestOrderDomainMapper
    {
        /// <summary>
        /// Used as the request type of a new deposit request, and as the last fallback operate type
        /// in BuildRequestItem when neither the stage nor the matched order item has one.
        /// </summary>
        public const int RequestTypeAdd = 1;
        /// <summary>
        /// Stage numbers written onto cloned stages and request items; ToConfirmedOrder keeps only
        /// items whose stage equals OperationStageAfter.
        /// </summary>
        public const int OperationStageBefore = 1;
        public const int OperationStageAfter = 2;

        /// <summary>
        /// 构造存酒申请单。
        /// </summary>
        public static BeverageDepositRequestOrderDto ToCreateRequest(
            BeverageDepositOrderDto order,
            string requesterCashierName)
        {
            // A new deposit has no prior state, so the before list is empty. BuildAfterStages is a
            // lazy iterator and is not run until ToRequest enumerates it, so a null order makes
            // ToRequest return null rather than throw.
            return ToRequest(
                order,
                RequestTypeAdd,
                requesterCashierName,
                new List<BeverageDepositRequestOrderStage>(),
                BuildAfterStages(order));
        }

        /// <summary>
        /// 从当前 BeverageDepositOrderDto 提取“待审核存酒操作”。
        /// 这里只构造 requestOrder.operateItems，不修改 requestOrder.items 的旧语义。
        /// </summary>
        private static IEnumerable<BeverageDepositRequestOrderOperateItem> BuildOperateItems(BeverageDepositOrderDto order)
        {
            // Existing items come first, then added items, and a null list counts as empty. The
            // resulting operateItems therefore follow the same order as the stages from
            // BuildAfterStages.
            foreach (var item in EnumerateOrderItems(order.items))
                yield return BuildOperateItem(item);
            foreach (var item in EnumerateOrderItems(order.addItems))
                yield return BuildOperateItem(item);
        }

        private static BeverageDepositRequestOrderOperateItem BuildOperateItem(BeverageDepositOrderItem item)
        {
            // The deposited quantity becomes the quantity of the operation under review.
            return new BeverageDepositRequestOrderOperateItem
            {
                beverageDepositOrderItemId = item.id,
                productUid = item.productUid,
                operateType = item.operateType,
                operateQuantity = item.depositQuantity,
                residualRate = item.residualRate,
                remark = item.remark
            };
        }

        /// <summary>
        /// Every item, existing or added, is recorded as an after stage, so the request describes
        /// the order as it will look once approved.
        /// </summary>
        private static IEnumerable<BeverageDepositRequestOrderStage> BuildAfterStages(BeverageDepositOrderDto order)
        {
            foreach (var item in EnumerateOrderItems(order.items))
                yield return BuildStage(item, OperationStageAfter);
            foreach (var item in EnumerateOrderItems(order.addItems))
                yield return BuildStage(item, OperationStageAfter);
        }

        private static BeverageDepositRequestOrderStage BuildStage(
            BeverageDepositOrderItem item,
            int operationStage)
        {
            // When remainQuantity is zero the deposited quantity is used instead. For example,
            // remain 0 and deposit 3 gives a stage remainQuantity of 3.
            return new BeverageDepositRequestOrderStage
            {
                beverageDepositOrderItemId = item.id,
                operationStage = operationStage,
                productUid = item.productUid,
                remainQuantity = item.remainQuantity != 0m ? item.remainQuantity : item.depositQuantity,
                residualRate = item.residualRate,
                operateType = item.operateType,
                markNumber = item.markNumber,
                depositQuantity = item.depositQuantity,
                remark = item.remark,
                depositDateTime = item.depositDateTime,
                expiredDateTime = item.expiredDateTime,
                backToProductStock = item.backToProductStock
            };
        }

        private static IEnumerable<BeverageDepositRequestOrderStage> CloneStages(
            IEnumerable<BeverageDepositRequestOrderStage> stages,
            int operationStage)
        {
            // A null sequence gives no stages, and null entries are skipped. Each stage is a new
            // object, so the caller's stages are left unchanged.
            foreach (var stage in stages ?? Enumerable.Empty<BeverageDepositRequestOrderStage>())
            {
                if (stage == null)
                    continue;

                // operationStage is always overwritten with the given stage number, whatever the
                // source stage held. This keeps the before and after lists consistent even if
                // callers pass mislabelled stages.
                yield return new BeverageDepositRequestOrderStage
                {
                    beverageDepositOrderItemId = stage.beverageDepositOrderItemId,
                    operationStage = operationStage,
                    productUid = stage.productUid,
                    remainQuantity = stage.remainQuantity,
                    residualRate = stage.residualRate,
                    operateType = stage.operateType,
                    markNumber = stage.markNumber,
                    depositQuantity = stage.depositQuantity,
                    remark = stage.remark,
                    depositDateTime = stage.depositDateTime,
                    expiredDateTime = stage.expiredDateTime,
                    backToProductStock = stage.backToProductStock
                };
            }
        }

        public static BeverageDepositRequestOrderDto ToRequest(
            BeverageDepositOrderDto order,
            int requestType,
            string requesterCashierName,
            IEnumerable<BeverageDepositRequestOrderStage> beforeOperateStages,
            IEnumerable<BeverageDepositRequestOrderStage> afterOperateStages)
        {
            // A null order gives a null request, before any of the lazy stage iterators are
            // enumerated.
            if (order == null) return null;

            var operateItems = BuildOperateItems(order).ToList();

            // The clones are built into lists once. The same instances are then stored in
            // beforeOperateStages and afterOperateStages and fed to BuildRequestItems, so request
            // items match the stored stages exactly.
            var beforeList = CloneStages(beforeOperateStages, OperationStageBefore).ToList();
            var afterList = CloneStages(afterOperateStages, OperationStageAfter).ToList();

            return new BeverageDepositRequestOrderDto
            {
                requestType = requestType,
                requesterCashierUid = order.cashierUid,
                requesterCashierName = requesterCashierName,

                beverageDepositOrderUid = order.orderUid,
                beverageDepositOrderNo = order.orderNo,

                customerName = order.customerName,
                customerTel = order.customerTel,
                customerUid = order.customerUid,
                customerNumber = order.customerNumber,
                tableNo = order.tableNo,
                tableCardNo = order.tableCardNo,
                areaNumber = order.areaNumber,
                ticketSn = order.ticketSn,
                remark = order.remark,

                items = BuildRequestItems(order, requestType, beforeList, afterList).ToList(),
                operateItems = operateItems,
                beforeOperateStages = beforeList,
                afterOperateStages = afterList
            };
        }

        /// <summary>
        /// 审核通过后确认。优先使用申请中 after 阶段的 items，为空时使用 afterOperateStages。
        /// </summary>
        public static BeverageDepositOrderDto ToConfirmedOrder(
            BeverageDepositRequestOrderDto requestOrder,
            long operationUid)
        {
            // A null request gives a null order.
            if (requestOrder == null) return null;

            // Only after-stage request items with a status of zero or above count. If that leaves
            // nothing, the items are rebuilt from afterOperateStages instead.
            var orderItems = BuildItemsFromRequestItems(requestOrder.items).ToList();
            // uid is the caller-supplied operation uid. The request's uid is kept as
            // requestOrderUid, and the requester becomes the order's cashier.
            return new BeverageDepositOrderDto
            {
                uid = operationUid,
                orderUid = requestOrder.beverageDepositOrderUid,
                orderNo = requestOrder.beverageDepositOrderNo,
                requestOrderUid = requestOrder.uid,
                auditorCashierUid = requestOrder.auditorCashierUid,
                cashierUid = requestOrder.requesterCashierUid,
                customerName = requestOrder.customerName,
                customerTel = requestOrder.customerTel,
                customerUid = requestOrder.customerUid,
                customerNumber = requestOrder.customerNumber,
                tableNo = requestOrder.tableNo,
                tableCardNo = requestOrder.tableCardNo,
                areaNumber = requestOrder.areaNumber,
                ticketSn = requestOrder.ticketSn,
                remark = requestOrder.remark,

                items = orderItems.Any() ? orderItems : BuildItemsFromStages(requestOrder.afterOperateStages).ToList()
            };
        }

        /// <summary>
        /// 将 before/after 阶段转换为 BeverageDepositRequestOrderItem，并关联原单明细。
        /// </summary>
        private static IEnumerable<BeverageDepositRequestOrderItem> BuildRequestItems(
            BeverageDepositOrderDto order,
            int requestType,
            IEnumerable<BeverageDepositRequestOrderStage> beforeStages,
            IEnumerable<BeverageDepositRequestOrderStage> afterStages)
        {
            // The source list is built once because FindSourceItem scans it again for every stage.
            var sourceItems = EnumerateOrderItems(order.items)
                .Concat(EnumerateOrderItems(order.addItems))
                .ToList();

            // Before-stage items are emitted first, then after-stage items. Each carries its own
            // stage number, which ToConfirmedOrder later filters on.
            foreach (var stage in EnumerateStages(beforeStages))
                yield return BuildRequestItem(stage, requestType, FindSourceItem(sourceItems, stage));

            foreach (var stage in EnumerateStages(afterStages))
                yield return BuildRequestItem(stage, requestType, FindSourceItem(sourceItems, stage));
        }

        private static BeverageDepositRequestOrderItem BuildRequestItem(
            BeverageDepositRequestOrderStage stage,
            int requestType,
            BeverageDepositOrderItem sourceItem)
        {
            // Zero or missing stage values fall back to the matched order item. For example, a
            // stage with operateType 0 and no matched item gets requestType, which is 1 for a
            // create request. depositQuantity falls back to remainQuantity when it is zero.
            var productUid = stage.productUid != 0 ? stage.productUid : sourceItem?.productUid ?? 0;
            var depositQuantity = stage.depositQuantity != 0m ? stage.depositQuantity : stage.remainQuantity;
            var operateType = stage.operateType != 0 ? stage.operateType : sourceItem?.operateType ?? requestType;

            // An item id of zero or below is stored as null. Nullable fields such as markNumber,
            // remark, the two dates and backToProductStock take the source item's value when the
            // stage's is null.
            return new BeverageDepositRequestOrderItem
            {
                operationStage = stage.operationStage,
                depositOrderItemId = stage.beverageDepositOrderItemId > 0 ? (long?)stage.beverageDepositOrderItemId : null,
                productUid = productUid,
                operateType = operateType,
                markNumber = stage.markNumber ?? sourceItem?.markNumber,
                residualRate = stage.residualRate,
                depositQuantity = depositQuantity,
                remainQuantity = stage.remainQuantity,
                remark = stage.remark ?? sourceItem?.remark,
                depositDateTime = stage.depositDateTime ?? sourceItem?.depositDateTime,
                expiredDateTime = stage.expiredDateTime ?? sourceItem?.expiredDateTime,
                backToProductStock = stage.backToProductStock ?? sourceItem?.backToProductStock
            };
        }

        private static BeverageDepositOrderItem FindSourceItem(
            IEnumerable<BeverageDepositOrderItem> sourceItems,
            BeverageDepositRequestOrderStage stage)
        {
            // The item is matched by a non-zero id first, then by productUid. A stage with id 0
            // therefore always falls through to the product match. When several items share a
            // product, the first one in items-then-addItems order wins, and null is returned when
            // nothing matches.
            return sourceItems.FirstOrDefault(o => o.id != 0 && o.id == stage.beverageDepositOrderItemId)
                   ?? sourceItems.FirstOrDefault(o => o.productUid == stage.productUid);
        }

        /// <summary>
        /// Used by ToConfirmedOrder only when no usable after-stage request item exists. The long
        /// stage item id is cast to int, and a null backToProductStock becomes 0.
        /// </summary>
        private static IEnumerable<BeverageDepositOrderItem> BuildItemsFromStages(
            IEnumerable<BeverageDepositRequestOrderStage> stages)
        {
            foreach (var stage in stages ?? Enumerable.Empty<BeverageDepositRequestOrderStage>())
            {
                if (stage == null) continue;

                yield return new BeverageDepositOrderItem
                {
                    id = (int)stage.beverageDepositOrderItemId,
                    productUid = stage.productUid,
                    depositQuantity = stage.depositQuantity != 0m ? stage.depositQuantity : stage.remainQuantity,
                    remainQuantity = stage.remainQuantity,
                    residualRate = stage.residualRate,
                    operateType = stage.operateType,
                    markNumber = stage.markNumber,
                    remark = stage.remark,
                    depositDateTime = stage.depositDateTime,
                    expiredDateTime = stage.expiredDateTime,
                    backToProductStock = stage.backToProductStock ?? 0
                };
            }
        }

        private static IEnumerable<BeverageDepositOrderItem> BuildItemsFromRequestItems(
            IEnumerable<BeverageDepositRequestOrderItem> requestItems)
        {
            foreach (var item in requestItems ?? Enumerable.Empty<BeverageDepositRequestOrderItem>())
            {
                // Null items, before-stage items and items with a negative status are dropped, so
                // only the approved after state becomes order items.
                if (item == null || item.operationStage != OperationStageAfter || item.status < 0)
                    continue;

                // A null depositOrderItemId becomes id 0. A null remainQuantity takes
                // depositQuantity, and a null backToProductStock becomes 0.
                yield return new BeverageDepositOrderItem
                {
                    id = (int)(item.depositOrderItemId ?? 0),
                    productUid = item.productUid,
                    depositQuantity = item.depositQuantity,
                    remainQuantity = item.remainQuantity ?? item.depositQuantity,
                    residualRate = item.residualRate,
                    operateType = item.operateType,
                    markNumber = item.markNumber,
                    remark = item.remark,
                    depositDateTime = item.depositDateTime,
                    expiredDateTime = item.expiredDateTime,
                    backToProductStock = item.backToProductStock ?? 0
                };
            }
        }

        private static IEnumerable<BeverageDepositRequestOrderStage> EnumerateStages(
            IEnumerable<BeverageDepositRequestOrderStage> stages)
        {
            // Lets callers loop over a possibly null stage sequence without a null check.
            return stages ?? Enumerable.Empty<BeverageDepositRequestOrderStage>();
        }

        private static IEnumerable<BeverageDepositOrderItem> EnumerateOrderItems(
            IEnumerable<BeverageDepositOrderItem> items)
        {
            // Lets callers loop over possibly null items or addItems lists without a null check.
            return items ?? Enumerable.Empty<BeverageDepositOrderItem>();
        }
    }
}
