/*
 * Compares two ticket items field by field, so that separate instances with matching data count as
 * equal, and gives a hash for use in hashed collections.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PosCheckout;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.CheckoutManage
{
    public class ShoppingcartItemEqualityComparer : EqualityComparer<V_TicketItem>
    {
        public override bool Equals(V_TicketItem x, V_TicketItem y)
        {

            // The same instance, including two nulls, is equal; a single null is not.
            if (Object.ReferenceEquals(x, y)) return true;

            //Check whether any of the compared objects is null.
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;

            // The scalar fields are checked first, so most mismatches return before the costlier
            // batch, tag and property bag comparisons.
            if (x.ProductUId != y.ProductUId)
                return false;

            if (x.Price != y.Price)
                return false;
           

            if (x.ManualDiscount != y.ManualDiscount)
                return false;

            if (x.ManualPrice != y.ManualPrice)
                return false;

            if (x.ManualPrice != y.ManualPrice)
                return false;

            if (x.DisableDiscount != y.DisableDiscount)
                return false;

            if (x.DisableMergeAndSplit != y.DisableMergeAndSplit)
                return false;

            if (x.DisableMergeAndSplit != y.DisableMergeAndSplit)
                return false;

            if (x.batchCosts.ToMatchDatasEx<ProductBatchCost>() != y.batchCosts.ToMatchDatasEx<ProductBatchCost>())
                return false;

            if (x.Tags.ToMatchDatasEx<ProductAttribute>() != y.Tags.ToMatchDatasEx<ProductAttribute>())
                return false;

            // A fresh request model is built only to reach GetPropertyBag; the items match only if
            // both bags give equal match keys.
            CheckoutRequestModel tmp = new CheckoutRequestModel();
            PropertyBag propertyBagx = tmp.GetPropertyBag(x);
            PropertyBag propertyBagy = tmp.GetPropertyBag(y);
            if (!propertyBagx.getMatchKey().Equals(propertyBagy.getMatchKey()))
                return false;

            return true;
        }

        public override int GetHashCode(V_TicketItem obj)
        {
            // A null item hashes to 0; any other item returns its own GetHashCode.
            if (Object.ReferenceEquals(obj, null)) return 0;

            int hashProductCode = obj == null ? 0 : obj.GetHashCode();
            return hashProductCode;
        }
    }
}
