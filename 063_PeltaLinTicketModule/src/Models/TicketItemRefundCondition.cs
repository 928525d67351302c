/*
 * Blocks a partial refund when any source item has a point-deduction or point-exchange discount,
 * or when any item matches the package pass-card condition. In any mode other than PartialRefund,
 * and when TicketSourceItems is null, it passes without checking.
 */
using System;
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.TicketModule.Models
{
    internal class TicketItemRefundCondition : TicketRefundConditionBase
    {
        protected override bool CheckCore(TicketRefundServiceRequestModel request, out string message)
        {
            message = string.Empty;
            //部分退货
            if (request.TicketSourceItems != null && request.Mode == TicketRefundServiceMode.PartialRefund)
            {
                foreach (var ticketItem in request.TicketSourceItems)
                {
                    if (ticketItem.discountDetails != null)
                    {
                        //积分抵现 不允许退货
                        if (ticketItem.discountDetails.Any(o => !string.IsNullOrEmpty(o.discountType) && o.discountType.Contains(DiscountType.POINT_TO_DEDUCTION.ToString())))
                        {
                            message = "积分抵现的单据不支持部分退！".Localize();

                            return false;
                        }

                        //积分兑换 不允许退货
                        if (ticketItem.discountDetails.Any(o => !string.IsNullOrEmpty(o.discountType) && o.discountType.Contains(DiscountType.POINT_EXCHANGE.ToString())))
                        {
                            message = "积分兑换商品的单据不支持部分退！".Localize();

                            return false;
                        }
                    }
                }

                // All three must hold on the same item: GroupUId above 0, a non-empty PackageUid
                // and CustomerPassProductCost above 0. One such item rejects the whole partial
                // refund.
                if (request.TicketSourceItems.Any(o => o.GroupUId > 0 && !string.IsNullOrEmpty(o.PackageUid) && o.CustomerPassProductCost > 0 ))
                {
                    message = "存在套餐次卡商品，不支持部分退货，请重新选择！".Localize();
                    return false;
                }
            }
            return true;
        }
    }
}
