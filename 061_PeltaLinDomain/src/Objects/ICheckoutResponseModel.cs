/*
 * Exposes a checkout result: its discount display items, its original amount and its matched
 * promotions.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    public interface ICheckoutResponseModel
    {
        List<DiscountDisplayItem> GetDiscountItems();
        decimal GetOriginalAmount();
        List<PromotionMatch> GetPromotionMatchs();
    }
}
