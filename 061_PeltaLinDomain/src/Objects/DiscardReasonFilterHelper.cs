using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// POS 退货原因过滤辅助类
    /// </summary>
    public static class DiscardReasonFilterHelper
    {
        /// <summary>
        /// 根据 DiscardType 和菜品性质过滤退货原因列表
        /// - DiscardType: 0=全部, 1=门店退货菜, 2=门店退货单, 3=总部退货菜, 4=总部退货单
        /// - CateringProductAttr: 0=普通菜, 1=套餐菜, 2=打包单品
        /// </summary>
        /// <typeparam name="TReason">退货原因类型（可能是 discardReasonModel 或 V_ReasonList）</typeparam>
        /// <param name="allReasons">所有退货原因</param>
        /// <param name="cateringProductAttr">菜品性质 (0=普通菜, 1=套餐菜, 2=打包单品)</param>
        /// <param name="discardTypeSelector">用于提取 DiscardType 的选择器函数</param>
        /// <param name="cateringProductAttrSelector">用于提取 CateringProductAttr 的选择器函数</param>
        /// <returns>过滤后的退货原因列表</returns>
        public static List<TReason> FilterForStoreDiscard<TReason>(
            IEnumerable<TReason> allReasons,
            int? cateringProductAttr,
            Func<TReason, int?> discardTypeSelector,
            Func<TReason, int?> cateringProductAttrSelector)
        {
            // Null input yields an empty list, not null.
            if (allReasons == null)
            {
                return new List<TReason>();
            }

            // 类型筛选：只保留未设置类型、全部或门店退货菜类型的退货原因 (空, 0=全部, 1=门店退货菜)
            List<TReason> categoryFiltered = allReasons.Where(o =>
            {
                // A null selector counts every reason as untyped, so all of them pass the type
                // filter.
                int? type = discardTypeSelector != null ? discardTypeSelector(o) : null;
                return IsStoreDiscardType(type);
            }).ToList();

            // A null or unknown dish kind skips the second filter and returns the type-filtered
            // list.
            if (!IsValidCateringProductAttr(cateringProductAttr))
            {
                return categoryFiltered;
            }

            // 按照门店菜品性质筛选
            List<TReason> filteredList = categoryFiltered.Where(o =>
            {
                int? catAttr = cateringProductAttrSelector != null ? cateringProductAttrSelector(o) : null;
                // The explicit null check means reasons without a dish kind never match here.
                return catAttr == cateringProductAttr.Value && catAttr != null;
            }).ToList();

            // 兼容旧数据/旧门店：如果筛选为0条，则使用类型筛选后的数据兜底
            return filteredList.Count > 0 ? filteredList : categoryFiltered;
        }

        /// <summary>
        /// 判断 DiscardType 是否为门店退货菜可用类型
        /// - 空: 未设置
        /// - 0: 全部
        /// - 1: 门店退货菜
        /// </summary>
        /// <param name="discardType">退货原因类型</param>
        /// <returns>是否为门店退货菜可用类型</returns>
        public static bool IsStoreDiscardType(int? discardType)
        {
            // A null type is treated like 0 (all), so untyped reasons are always offered.
            return discardType == null || discardType == 0 || discardType == 1;
        }

        /// <summary>
        /// 判断 CateringProductAttr 是否有效
        /// - 0: 普通菜
        /// - 1: 套餐菜
        /// - 2: 打包单品
        /// </summary>
        /// <param name="cateringProductAttr">菜品性质</param>
        /// <returns>是否为有效菜品性质</returns>
        public static bool IsValidCateringProductAttr(int? cateringProductAttr)
        {
            // Only 0, 1 and 2 count as valid; any other value turns off dish-kind filtering.
            return cateringProductAttr != null &&
                   (cateringProductAttr == 0 || cateringProductAttr == 1 || cateringProductAttr == 2);
        }
    }
}
