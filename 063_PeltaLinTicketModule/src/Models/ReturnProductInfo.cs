using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 退货商品信息
    /// </summary>
    public class ReturnProductInfo
    {
        /// <summary>
        /// A null ticket item throws at construction, so every instance has a TicketItem.
        /// </summary>
        public ReturnProductInfo(TicketItem ticketItem, long ticketItemId, decimal returnQuantity, decimal refundTotalAmount, bool consumeByPassPayment)
        {
            if (ticketItem == null)
            {
                throw new ArgumentException("ticketItem");
            }
            // A negative quantity is clamped rather than rejected: for example, -2 becomes 0, and
            // such an entry then counts as nothing returned in the condition checks.
            if (returnQuantity < 0)
            {
                returnQuantity = 0;
            }

            TicketItemId = ticketItemId;
            TicketItem = ticketItem;
            ReturnQuantity = returnQuantity;
            RefundTotalAmount = refundTotalAmount;
            ConsumeByPassPayment = consumeByPassPayment;
        }

        /// <summary>
        /// Chains to the public constructor so the null check and clamping still apply. A package
        /// sub-item gets TicketItemId 0 and ConsumeByPassPayment false, and is identified by
        /// TicketPackageItemId instead.
        /// </summary>
        private ReturnProductInfo(TicketItem ticketItem, long ticketPackageItemId, decimal returnQuantity, decimal refundTotalAmount)
            : this(ticketItem, 0, returnQuantity, refundTotalAmount, false)
        {
            IsPackageItem = true;
            TicketPackageItemId = ticketPackageItemId;
        }

        /// <summary>
        /// The only way to build a package sub-item, since that constructor's signature would
        /// otherwise differ from the public one only in its last parameter.
        /// </summary>
        public static ReturnProductInfo CreatePackageItem(TicketItem ticketItem, long ticketPackageItemId, decimal returnQuantity, decimal refundTotalAmount)
        {
            return new ReturnProductInfo(ticketItem, ticketPackageItemId, returnQuantity, refundTotalAmount);
        }

        /// <summary>
        /// 单据明细
        /// </summary>
        public TicketItem TicketItem { get; private set; }
        /// <summary>
        /// 退货数量
        /// </summary>
        public decimal ReturnQuantity { get; private set; }


        /// <summary>
        /// 源单据项目标识
        /// </summary>
        public long TicketItemId { get; private set; }

        /// <summary>
        /// 是否套餐子项
        /// </summary>
        public bool IsPackageItem { get; private set; }

        /// <summary>
        /// 套餐项目单据企业标识
        /// </summary>
        public long TicketPackageItemId { get; private set; }


        public decimal RefundTotalAmount { get; private set; }


        public bool ConsumeByPassPayment { get; private set; }

        public override string ToString()
        {
            // Prints a name and product id of 0 if the item is missing, so logging never throws
            // here.
            return $"[{TicketItem?.Name ?? String.Empty}({TicketItem?.ProductUId ?? 0}),数量:{ReturnQuantity},金额:{RefundTotalAmount}]";
        }
    }
}
