/*
 * Sends a notice to a KDS device. DoNotice turns a kitchen order and the target UserPrinter into a
 * CommonProperty, then queues it with the printer address and the text through
 * AppPrinter.AddKdsTask. The description holds the order's number name and, when items exist, an
 * item-count line. ProductInfo lists each named item as "name x qty".
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch;
using System;

namespace PeltaLin.HostService.Services.Print
{
    /// <summary>
    /// [主机] 通知消息（KDS...）
    /// </summary>
    public class KDSCommonService
    {
        public KDSCommonService()
        {

        }

        /// <summary>
        /// 通知消息（KDS...）
        /// </summary>
        /// <param name="up"></param>
        /// <param name="kitchenOrder"></param>
        /// <param name="text"></param>
        public void DoNotice(UserPrinter up, KitchenOrder kitchenOrder, string text)
        {
            // A null printer means no task is queued. The kitchen order is read without a null
            // check, so callers must pass one.
            if (up == null) return;
            AppPrinter.AddKdsTask(BuildCommonProperty(kitchenOrder, up), up.Address, text);
        }

        private CommonProperty BuildCommonProperty(KitchenOrder kitchenOrder, UserPrinter userPrinter)
        {
            CommonProperty commonProperty = new CommonProperty();
            string orderInfo = string.Empty;
            // With no items, orderInfo stays empty and ProductInfo is never set. The count
            // includes unnamed items, but only named ones appear in ProductInfo. For example, A×2
            // plus one unnamed item gives "共2个商品" and "A x 2".
            if (kitchenOrder.OrderItems?.Count>0)
            {
                orderInfo = "共" + kitchenOrder.OrderItems.Count + "个商品";
                var productInfo = "";
                foreach (var item in kitchenOrder.OrderItems)
                {
                    if (!string.IsNullOrEmpty(item.name))
                    {
                        productInfo += $"{item.name} x {item.qty}，";
                    }
                }
                // Removes the trailing full-width comma that the loop leaves after the last item.
                productInfo=productInfo.TrimEnd('，');
                commonProperty.ProductInfo = productInfo;
            }
            commonProperty.OrderSN = kitchenOrder.OrderSn;
            commonProperty.Description = $"{kitchenOrder.NumberName}{Environment.NewLine}{orderInfo}";

            commonProperty.DeviceName = userPrinter.Name;
            commonProperty.DeviceId = userPrinter.UId;
            commonProperty.Address = userPrinter.Address;
            commonProperty.TableInfo = kitchenOrder.NumberName;
            commonProperty.CashierInfo = kitchenOrder.CashierName;

            return commonProperty;
        }

    }
}
