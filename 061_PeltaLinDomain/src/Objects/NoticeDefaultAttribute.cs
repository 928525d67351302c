/*
 * Marks members of MessageNoticeType and MessageNoticeSubType with whether to play speech and
 * whether to show a notice. The Get methods read that mark back by reflection, using the enum
 * value's name.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 消息通知的默认选项，一般只对消息类型消息进行控制，对于通知类的无效
    /// </summary>
    public class NoticeDefaultAttribute : Attribute
    {
        /// <summary>
        /// Both flags default to true when the attribute is written with no arguments.
        /// </summary>
        public NoticeDefaultAttribute(bool playTTS = true, bool showNotice = true)
        {
            this.PlayTTS = playTTS;
            this.ShowNotice = showNotice;
        }
        public bool PlayTTS { get; set; }
        public bool ShowNotice { get; set; }

        /// <summary>
        /// Looks up the public field whose name equals the enum value's text. An undefined value,
        /// whose text is a number, or a member without the attribute yields null, so callers must
        /// supply their own defaults.
        /// </summary>
        private static NoticeDefaultAttribute GetOptionAttribute(Type targetType, string targetValue)
        {
            var field = targetType.GetField(targetValue);
            var objs = field?.GetCustomAttributes(typeof(NoticeDefaultAttribute), false);
            return objs?.FirstOrDefault() as NoticeDefaultAttribute;
        }

        public static NoticeDefaultAttribute Get(MessageNoticeType type)
        {
            return GetOptionAttribute(typeof(MessageNoticeType), type.ToString());
        }
        public static NoticeDefaultAttribute Get(MessageNoticeSubType subType)
        {
            return GetOptionAttribute(typeof(MessageNoticeSubType), subType.ToString());
        }
    }
}
