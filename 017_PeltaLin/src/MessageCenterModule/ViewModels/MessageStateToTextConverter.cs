/*
 * Converts a message's processing state to a localized label and back for WPF bindings. Convert
 * falls back to the enum name for unlisted states, and ConvertBack recognizes only the seven
 * labelled states.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.UIKit;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    public class MessageStateToTextConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast gives null for a null input and for objects of unrelated types such as
            // strings. Both cases display as an empty string.
            MessageState? messageState = value as MessageState?;
            if (messageState == null) return string.Empty;

            switch (messageState.Value)
            {
                case MessageState.All:
                    return "全部".Localize("PeltaLin.MessageCenterModule");
                case MessageState.Todo:
                    return "待处理".Localize("PeltaLin.MessageCenterModule");
                case MessageState.Pending:
                    return "待提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageState.Scheduled:
                    return "延迟提醒".Localize("PeltaLin.MessageCenterModule");
                case MessageState.Notified:
                    return "已提醒未处理".Localize("PeltaLin.MessageCenterModule");
                case MessageState.Processed:
                    return "已处理".Localize("PeltaLin.MessageCenterModule");
                case MessageState.Ignored:
                    return "已忽略".Localize("PeltaLin.MessageCenterModule");
                default:
                    // An unlisted state shows its enum name. ConvertBack does not recognize that
                    // name, so the round trip for such a state gives null.
                    return messageState.Value.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            // Null or empty text maps to null rather than to a state.
            if (string.IsNullOrEmpty(text)) return null;

            // Trimming lets padded text such as " 已处理 " still match. Apart from that, the
            // comparison against the localized labels is exact and ordinal, and any unmatched text
            // returns null.
            text = text.Trim();

            if (text == "全部".Localize("PeltaLin.MessageCenterModule")) return MessageState.All;
            else if (text == "待处理".Localize("PeltaLin.MessageCenterModule")) return MessageState.Todo;
            else if (text == "待提醒".Localize("PeltaLin.MessageCenterModule")) return MessageState.Pending;
            else if (text == "延迟提醒".Localize("PeltaLin.MessageCenterModule")) return MessageState.Scheduled;
            else if (text == "已提醒未处理".Localize("PeltaLin.MessageCenterModule")) return MessageState.Notified;
            else if (text == "已处理".Localize("PeltaLin.MessageCenterModule")) return MessageState.Processed;
            else if (text == "已忽略".Localize("PeltaLin.MessageCenterModule")) return MessageState.Ignored;
            else return null;
        }

        #endregion
    }
}
