/*
 * Converts order address status values to localized display text for bindings, and back again. The
 * constructor fills a map from six statuses to their text. Convert looks a status up in that map,
 * turns null into the NormalStatus text that stands for all statuses, and returns any other value
 * unchanged. ConvertBack reverses this by scanning the map for matching text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ExpressServiceManageModule.Views
{
    /// <summary>
    /// 订单配送状态转换
    /// </summary>
    public class OrderAddressStatusConverter : IValueConverter
    {
        /// <summary>
        /// 正常状态（代表全部）
        /// </summary>
        private const string NormalStatus = "全部";

        System.Collections.Generic.Dictionary<PeltaLin.Domain.Objects.OrderAddressStatus, string> map = new Dictionary<PeltaLin.Domain.Objects.OrderAddressStatus, string>();

        public OrderAddressStatusConverter()
        {
            map.Add(OrderAddressStatus.Deleted, LocalizeExtensions.Localize("已删除"));
            map.Add(OrderAddressStatus.Unconfirmed, LocalizeExtensions.Localize("待确认"));
            map.Add(OrderAddressStatus.Confirmed, LocalizeExtensions.Localize("已确认"));
            map.Add(OrderAddressStatus.ToBeShipped, LocalizeExtensions.Localize("待发货"));
            map.Add(OrderAddressStatus.Shipped, LocalizeExtensions.Localize("已发货"));
            map.Add(OrderAddressStatus.ShippingFailed, LocalizeExtensions.Localize("发货失败"));
        }

        public virtual object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str;
            if (value is OrderAddressStatus)
            {
                OrderAddressStatus status = (OrderAddressStatus)value;

                // A status with no map entry is shown as the localized unknown-status text
                // followed by the status's string form.
                if (!this.map.TryGetValue(status, out str))
                    return LocalizeExtensions.Localize("未知状态") + status;
                return str;
            }
            if (value == null)
                return NormalStatus;

            return value;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // NormalStatus text maps back to null, matching what Convert does with null. A
            // non-string value, or text that matches no entry, is returned unchanged.
            if (value.Equals(NormalStatus))
                return null;

            if (value is string)
            {
                string str = (string)value;
                // Returns the key of the first entry whose text equals the value.
                foreach (var pair in this.map)
                {
                    if (pair.Value == str)
                        return pair.Key;
                }
            }
            return value;
        }
    }
}
