using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class RequestVTicketItemEvent : BaseEvent<RequestVTicketItemArgs>
    {
    }

    /// <summary>
    /// One args type serves adding and editing: v_TicketItem carries the item when modifying, and
    /// promotionComboGroupUid above zero marks a combo item.
    /// </summary>
    public class RequestVTicketItemArgs : BaseWindowOwner
    {
        /// <summary>
        /// 目标商品
        /// </summary>
        public Product p { get; set; }

        /// <summary>
        /// 目标数量
        /// </summary>
        public decimal? quantity { get; set; }

        /// <summary>
        /// 套餐商品分组Uid
        /// 值大于0为组合商品
        /// </summary>
        public long promotionComboGroupUid { get; set; }

        /// <summary>
        /// 商品分组批次Uid，复杂商品类型
        /// </summary>
        public long groupBatchUid { get; set; }

        /// <summary>
        /// 选择的商品属性(属性列表)
        /// </summary>
        public List<ProductAttribute> productAttributes { get; set; }

        /// <summary>
        /// 修改商品
        /// </summary>
        public V_TicketItem v_TicketItem { get; set; }
    }
}
