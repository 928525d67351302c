/*
 * Copies product attribute lists between two ProductAttribute types of the same shape, one from
 * the Domain namespace and one from HostExtension. The two GetAttributes overloads are chosen by
 * the element type of the list passed in. Each builds new item objects and copies the same
 * fourteen fields property by property. A null or empty input returns null rather than an empty
 * list, so callers must check for null before iterating.
 */
using System.Collections.Generic;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class ChineseFoodOrderDataTransferBase
    {
        /// <summary>
        /// 将产品属性型的产品属性信息导入统一的扩展产品属性型中
        /// </summary>
        public static List<PeltaLin.HostExtension.Objects.ProductAttribute> GetAttributes(List<PeltaLin.Domain.Objects.ProductAttribute> attributes)
        {
            // Null and empty inputs are treated the same way. A caller that loops over the result
            // without a null check will throw.
            if ((null == attributes) || (attributes.Count == 0))
            {
                return null;
            }
            List<PeltaLin.HostExtension.Objects.ProductAttribute> reAtt = new List<PeltaLin.HostExtension.Objects.ProductAttribute>();

            // One output entry is made per input entry, in the same order, so two attributes in
            // give two out at the same positions.
            foreach (var a in attributes)
            {
                // A field added to either ProductAttribute type has to be added here and in the
                // reverse overload, or it is dropped when the list is converted.
                reAtt.Add(new PeltaLin.HostExtension.Objects.ProductAttribute()
                {
                    uid = a.uid,
                    attributeGroup = a.attributeGroup,
                    attributeName = a.attributeName,
                    attributeValue = a.attributeValue,
                    packageUid = a.packageUid,
                    sortValue = a.sortValue,
                    enjoyDiscount = a.enjoyDiscount,
                    discountPrice = a.discountPrice,
                    discountMoney = a.discountMoney,
                    AttributeSortOrder = a.AttributeSortOrder,
                    PackageSortOrder = a.PackageSortOrder,
                    quantity = a.quantity,
                    fixedPrice = a.fixedPrice,
                    minSellQuantity = a.minSellQuantity
                });
            }

            return reAtt;
        }

        /// <summary>
        /// 将扩展产品属性型中的产品属性信息导入产品属性型
        /// </summary>
        public static List<PeltaLin.Domain.Objects.ProductAttribute> GetAttributes(List<PeltaLin.HostExtension.Objects.ProductAttribute> attributes)
        {
            // Follows the same null-for-empty rule as the overload above.
            if ((null == attributes) || (attributes.Count == 0))
            {
                return null;
            }
            List<PeltaLin.Domain.Objects.ProductAttribute> reAtt = new List<PeltaLin.Domain.Objects.ProductAttribute>();

            foreach (var a in attributes)
            {
                // This field list mirrors the one above, so converting a list one way and back
                // gives items with the same values for these fourteen fields.
                reAtt.Add(new PeltaLin.Domain.Objects.ProductAttribute()
                {
                    uid = a.uid,
                    attributeGroup = a.attributeGroup,
                    attributeName = a.attributeName,
                    attributeValue = a.attributeValue,
                    packageUid = a.packageUid,
                    sortValue = a.sortValue,
                    enjoyDiscount = a.enjoyDiscount,
                    discountPrice = a.discountPrice,
                    discountMoney = a.discountMoney,
                    AttributeSortOrder = a.AttributeSortOrder,
                    PackageSortOrder = a.PackageSortOrder,
                    quantity = a.quantity,
                    fixedPrice = a.fixedPrice,
                    minSellQuantity = a.minSellQuantity
                });
            }

            return reAtt;
        }
    }
}
