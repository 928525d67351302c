/*
 * Two WPF value converters turn message notice types and subtypes into localized display labels
 * for binding. Each Convert accepts the enum itself, its name as a string, or a plain int, and
 * first normalizes the input to the enum. A switch then maps known members to text localized in
 * the message-center module's resource scope. Null gives an empty string, and any input that
 * cannot be normalized, or an enum value without a label, is returned unchanged, so the binding
 * shows the raw value. Both converters are one-way: ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    public class MessageNoticeTypeToTextConverter : IValueConverter
    {
        #region IValueConverter 成员

        /// <summary>
        /// Returns either a localized string, an empty string or the original value object, and
        /// never a converted enum, so a binding can receive mixed types.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            MessageNoticeType messageNoticeType;
            // A boxed enum is matched here before the Int32 check, because a boxed
            // MessageNoticeType does not pass an "is Int32" test.
            if (value is MessageNoticeType)
            {
                messageNoticeType = (MessageNoticeType)value;
            }
            else if (value is string)
            {
                string stringValue = value.ToString();
                // Parsing is handed to the TryEnumPrase extension, and when it reports failure the
                // string itself is returned, so an unknown name is shown as it was given.
                if (!stringValue.TryEnumPrase<MessageNoticeType>(out messageNoticeType))
                {
                    return value; 
                }
            }
            else
            {
                // Any other type, such as long or byte, is not converted and passes through
                // unchanged.
                if (value is Int32)
                {
                    // The int cast accepts any number, including numbers with no declared member.
                    // Those reach the default branch, and the original int is returned.
                    messageNoticeType = (MessageNoticeType)(int)value;
                }
                else
                {
                    return value;
                }
            }

            switch (messageNoticeType)
            {
                case MessageNoticeType.InventoryWarning:
                    return "库存预警".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.ProductTransfer:
                    return "货流通知".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.WebOrder:
                    return "网络订单".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.SelfServiceOrder:
                    return "自助订单".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.ProductPriceSchedule:
                    return "调价单".Localize("PeltaLin.MessageCenterModule"); ;
                case MessageNoticeType.Appointment:
                    return "预约".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.Phonicubox:
                    return "来电通".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.CrossStorePrint:
                    return "裱花间通知".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.ChargeOrder:
                    return "挂账".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.PeltaLinNotice:
                    return "银豹通知".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.ProductRequest:
                    return "订货提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.PrintMessage:
                    return "打印消息".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.MingDangCanPan:
                    return "明档餐盘".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.ServiceBell:
                    return "服务呼叫".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.SemiFinishedProduct:
                    return "生产制作".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeType.Host:
                    return "主机通知".Localize("PeltaLin.MessageCenterModule");
                // TakeOutRemind is labeled as drink storage, the same notice type that
                // BeverageDepositMessageViewModel registers under.
                case MessageNoticeType.TakeOutRemind:
                    return "酒水寄存".Localize("PeltaLin.MessageCenterModule");
                // Members left out of this switch show the input exactly as it was given: the
                // string if a string came in, the int if an int came in.
                default:
                    return value;
            }
        }

        /// <summary>
        /// Labels cannot be mapped back to enum values, so this converter works only in OneWay
        /// bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// Uses the same normalization and fallback rules as the notice-type converter, applied to
    /// MessageNoticeSubType and its own label table.
    /// </summary>
    public class MessageNoticeSubTypeToTextConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            MessageNoticeSubType messageNoticeSubType;
            if (value is MessageNoticeSubType)
            {
                messageNoticeSubType = (MessageNoticeSubType)value;
            }
            else if (value is string)
            {
                string stringValue = value.ToString();
                if (!stringValue.TryEnumPrase<MessageNoticeSubType>(out messageNoticeSubType))
                {
                    return value;
                }
            }
            else
            {
                if (value is Int32)
                {
                    // As above, an int with no matching member reaches the default branch and is
                    // returned as the int.
                    messageNoticeSubType = (MessageNoticeSubType)(int)value;
                }
                else
                {
                    return value;
                }
            }

            switch (messageNoticeSubType)
            {
                case MessageNoticeSubType.TransferOrder:
                    return "调货单".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.PurchaseOrder:
                    return "进货单".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.RequestOrder:
                    return "订货单".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.StockFlowOutReturnNotify:
                    return "调拨退货出库单".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.RefuseStockFlowOutReturnNotify:
                    return "拒绝调拨退货通知".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.PrintFailedMessage:
                    return "打印失败提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.SemiFinishedRemind:
                    return "半成品提前提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.SemiFinishedOverdueRemind:
                    return "半成品到时提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.HostSyncMessage:
                    return "主机消息提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.RequestForBev:
                    return "顾客取酒通知".Localize("PeltaLin.MessageCenterModule");
                // Default is a real subtype member with its own label, not the switch fallback.
                // Only unlisted values reach the default branch.
                case MessageNoticeSubType.Default:
                    return "默认".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.OrderNotice:
                    return "接单通知".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.DispatchingNotice:
                    return "配送通知".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.ProductOrderAppointmentNotice:
                    return "预约网单时间提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.CancelNetworkOrder:
                    return "网单取消订单通知".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.NetOrderMgsNotice:
                    return "网单消息提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageNoticeSubType.NetOrderOrderExceptionNotice:
                    return "网单异常提醒".Localize("PeltaLin.MessageCenterModule");
                default:
                    return value;
            }
        }

        /// <summary>
        /// One-way only, like the notice-type converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
