/*
 * Handles pending SyncCancelProductOrder sync items by marking the matching order as cancelled,
 * first through SocketManager and then in the product order repository, both keyed by the entity's
 * order number.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.Config.SyncFilters
{
    class SyncCancelProductOrderFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new[] { typeof(SyncCancelProductOrder).Name }; }
        }



        public SyncState FilterInState
        {
            get { return SyncState.PENDING; }
        }

        /// <summary>
        /// Returns false only for a null item; every other item, even one whose conversion yields
        /// no entity, returns true and so counts as handled.
        /// </summary>
        public bool Filter(SyncDefinitionItem data)
        {
            if (data == null) return false;
            var entity = data.ToSyncEntity<SyncCancelProductOrder>();
            if (entity != null)
            {
                // The repository is resolved on each call rather than kept in a field.
                var productOrderRepo = ObjectsContainer.GetObject<IProductOrderRepository>();
                // 更新状态
                SocketManager.ModifySocketOrderState(entity.orderNo, SocketOrderState.CANCEL);
                //更新状态
                productOrderRepo.ModifyStatusByProductOrderUid(new ProductOrderStatus()
                {
                    OrderNo = entity.orderNo,
                    Status = SocketOrderState.CANCEL
                });
            }
            return true;
        }
    }
}
