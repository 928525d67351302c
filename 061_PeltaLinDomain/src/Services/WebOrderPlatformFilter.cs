/*
 * Filters web orders by platform settings. Each order is matched to the first setting whose
 * CheckPlatform accepts its OrderSource, and it is dropped only if that setting is unchecked.
 * Orders that match no setting are kept. A null order list yields null, and a null settings list
 * keeps every order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 订单平台过滤服务。
    /// 来源字段只保留原样的 OrderSource，展示和判断统一使用系统设置里的平台标签。
    /// </summary>
    public static class WebOrderPlatformFilter
    {
        public static IEnumerable<SocketOrder> Filter(IEnumerable<SocketOrder> orders, IEnumerable<WebOrderPlatformSettingItem> platformSettings)
        {
            if (orders == null)
            {
                return null;
            }

            var selectedSettings = platformSettings == null ? new List<WebOrderPlatformSettingItem>() : platformSettings.ToList();
            var result = new List<SocketOrder>();
            foreach (var order in orders)
            {
                // A null order counts as having no source, so it follows the "SELF" setting and
                // can be added to the result as null.
                var orderSource = order == null ? null : order.OrderSource;
                // The first match wins, so with duplicate PropertyName entries only the earliest
                // entry's IsChecked counts.
                var matchedSetting = selectedSettings.FirstOrDefault(T => T != null && T.CheckPlatform(orderSource));
                if (matchedSetting != null && !matchedSetting.IsChecked)
                {
                    continue;
                }

                result.Add(order);
            }

            return result;
        }
    }

    /// <summary>
    /// 平台搜索选项
    /// </summary>
    public class WebOrderPlatformSettingItem
    {
        /// <summary>
        /// 系统设置列菜单标签
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 系统设置实体上的平台复选框字段名
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// 对应的系统设置平台复选框是否勾选
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 判断订单平台是否属于当前系统设置里的平台标签
        /// </summary>
        public bool CheckPlatform(string orderSource)
        {
            // Empty sources, and any source containing "ZIYIN" in any letter case, map to the
            // setting whose PropertyName is "SELF". Other sources need an exact, case-sensitive
            // match.
            if (string.IsNullOrEmpty(orderSource) || orderSource.IndexOf("ZIYIN", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return PropertyName == "SELF";
            }

            return orderSource == PropertyName;
        }
    }
}
