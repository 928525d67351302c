/*
 * Defines a message-notice setting record and a builder extension. The extension tags a
 * notification with a message type and subtype, then sets an icon and a style read from each
 * enum's "Icon" and "Style" descriptions, preferring the subtype's over the type's.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 消息通知类
    /// 
    /// </summary>
    public class MessageNoticeSetting
    {
        /// <summary>
        /// 设置主键，记录当前设置类型的UID
        ///1.【开台消息】：开台账号UID
        ///2.【点菜消息】：点菜账号UID
        ///3.【催菜消息】：催菜账号UID
        ///4.【保留消息】：店长接收留言账号UID
        ///  保留消息发送部门需要设置成全局权限部门，缺省设置是“店铺默认设置无需登录部门”
        ///5.【全局消息】：全局消息消息无发送部门UID，只有消息类型UID
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 设置类型：打开，点菜，催菜，留言，全局
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        ///  数值 默认为：0 摧菜设置的数值为时间 秒
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 备注 客户端描述信息
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否播放声音,buyao 提醒，默认是
        /// </summary>
        public bool IsPlayVoice { get; set; }
    }

    /// <summary>
    /// 包通知构造器扩展
    /// </summary>
    public static class NotificationBuilderExtension
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        /// <param name="builder">通知构建器</param>
        /// <param name="msgType">消息类型</param>
        /// <param name="msgSubType">消息子类型</param>
        public static NotificationBuilder<Notification> SetMessageType(this NotificationBuilder<Notification> builder, MessageNoticeType msgType, MessageNoticeSubType? msgSubType)
        {
            // A null subtype falls back to Default, so the builder always gets a subtype name and
            // the lookups below always have a subtype to query.
            if (msgSubType == null) msgSubType = MessageNoticeSubType.Default;
            // Both enums are passed as their names, so a null subtype arrives as "Default".
            builder.SetMessageType(msgType.ToString(), msgSubType.ToString());

            // The subtype's description wins; the type's "Icon" description is read only when the
            // subtype's is null or empty.
            var icon = msgSubType.GetDescription("Icon");
            if (string.IsNullOrEmpty(icon))
            {
                icon = msgType.GetDescription("Icon");
            }
            // When neither enum supplies an icon, SetIcon is not called and the builder keeps any
            // icon it already had.
            if (!string.IsNullOrEmpty(icon))
            {
                builder.SetIcon(icon);
            }

            // Uses the same subtype-then-type fallback as the icon, decided on its own, so the
            // icon may come from the subtype and the style from the type.
            var style = msgSubType.GetDescription("Style");
            if (string.IsNullOrEmpty(style))
            {
                style = msgType.GetDescription("Style");
            }
            if (!string.IsNullOrEmpty(style))
            {
                builder.SetStyle(style);
            }
            return builder;
        }
    }
}
