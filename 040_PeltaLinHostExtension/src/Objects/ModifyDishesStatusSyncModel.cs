/*
 * Builds sync-log copies of dish-status change requests, a batch wrapper for such requests, and a
 * data bundle used for hash comparison. The bundle holds a table uid, the order extends, the table
 * statuses and the stock occupation details. Create copies only the request fields. It leaves
 * PendingOrderNewRowVersion at 0 until something assigns it after the order is saved.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 特意分开的类，用于生成主控数据同步日志
    /// </summary>
    public class ModifyDishesStatusSyncModel : ModifyDishesStatusRequestModel
    {
        /// <summary>
        /// The copy takes seven fields from the request, so any field added to
        /// ModifyDishesStatusRequestModel later is left at its default here. The request object
        /// itself is not changed.
        /// </summary>
        public static ModifyDishesStatusSyncModel Create(ModifyDishesStatusRequestModel requestModel)
        {
            return new ModifyDishesStatusSyncModel
            {
                DishesStatus = requestModel.DishesStatus,
                DishesStatusOrderItemUids = requestModel.DishesStatusOrderItemUids,
                PendingOrderItemUids = requestModel.PendingOrderItemUids,
                PendingOrderItemProductUids = requestModel.PendingOrderItemProductUids,
                PendingOrderRowVersion = requestModel.PendingOrderRowVersion,
                PendingOrderUid = requestModel.PendingOrderUid,
                TableStatusUid = requestModel.TableStatusUid,
            };
        }

        /// <summary>
        /// 临时存储下单后订单的版本号
        /// </summary>
        public long PendingOrderNewRowVersion { get; set; }
    }

    public class LorroDorModifyDishesStatusRequestModel
    {
        public PeltaLin.Domain.Objects.DishesStatus DishesStatus { get; set; }
        /// <summary>
        /// Every entry in Models shares the single DishesStatus set at the batch level.
        /// </summary>
        public List<ModifyDishesStatusRequestModel> Models { get; set; } = new List<ModifyDishesStatusRequestModel>();
    }

    /// <summary>
    /// 用于HASH比较的数据包
    /// </summary>
    public class SyncHostData
    {
        /// <summary>
        /// Together with the collections below, this forms the payload whose hash is compared.
        /// </summary>
        public long TableUid { get; set; }
        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderExtend> OrderExtends { get; set; }
        public IEnumerable<PeltaLin.Domain.Objects.TableStatus> Tables { get; set; }

        public IEnumerable<ProductStockOccupationDetail> ProductStockOccupationDetails { get; set; }
    }
}
