/*
 * Rejects a partial return when any returned item carries a point-deduction or point-exchange
 * discount, or when every item with a positive return quantity is one of the two product ids held
 * in the constants. It is the CheckCore that the base class Check calls after it has validated the
 * inputs, and it reports its reason through the out message.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.TicketModule.Models
{
    internal class DefaultReturnPartialProductCondition : ReturnPartialProductConditionBase
    {
        private const long TablePlaceProductUid = 88881238886947888L;
        private const long ServiceProductUid = 999912388869479999L;

        /// <summary>
        /// 校验条件
        /// </summary>
        /// <param name="allTicketItems"></param>
        /// <param name="returnProducts"></param>
        /// <returns></returns>
        protected override bool CheckCore(IEnumerable<TicketItem> allTicketItems, IEnumerable<ReturnProductInfo> returnProducts, out string message)
        {
            message = string.Empty;
            // The first item carrying a point discount stops the check, so the point message is
            // returned before the fee-only rule is looked at.
            foreach (var product in returnProducts)
            {
                var ticketItem = product.TicketItem;
                // Items with no recorded discount types cannot carry a point discount, so they are
                // skipped without parsing.
                if (string.IsNullOrEmpty(ticketItem.DiscountTypes))
                    continue;

                // DiscountTypes holds a JSON array of strings, and each entry is compared exactly
                // against the enum names.
                var discountTypes = JsonHelper.ToObject<List<string>>(ticketItem.DiscountTypes);
                if (!discountTypes.Contains(DiscountType.POINT_TO_DEDUCTION.ToString()) && !discountTypes.Contains(DiscountType.POINT_EXCHANGE.ToString()))
                    continue;

                message = "积分兑换的商品或积分支付的商品不允许退货！".Localize();
                return false;
            }

            // Lines with a zero quantity are ignored by both flags. For example, a service-fee
            // line with quantity 1 plus a dish with quantity 0 gives hasProduct false and
            // hasOtherService true, so the return is rejected.
            var hasProduct = returnProducts.Any(o => o.ReturnQuantity > 0 && !(o.TicketItem.ProductUId == TablePlaceProductUid || o.TicketItem.ProductUId == ServiceProductUid));
            var hasOtherService = returnProducts.Any(o => o.ReturnQuantity > 0 && (o.TicketItem.ProductUId == TablePlaceProductUid || o.TicketItem.ProductUId == ServiceProductUid));
           
            //餐位 or 服务费
            if (!hasProduct && hasOtherService)
            {
                message = "不支持只退餐位费或服务费！".Localize();
                return false;
            }

            return true;
        }
    }
}
