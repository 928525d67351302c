/*
 * Serializable envelope pairing a NoticeType with its content object; the constructor sets both,
 * and both stay settable afterwards.
 */
using System;

namespace PeltaLin.HostExtension.Objects
{
    [Serializable]
    public class ForwardBody
    {
        public ForwardBody(NoticeType noticeType, object noticeContent)
        {
            NoticeType = noticeType;
            NoticeContent = noticeContent;
        }
        /// <summary>
        /// 类型 1餐桌锁定 2清台
        /// </summary>
        public NoticeType NoticeType { get; set; }
        /// <summary>
        /// json字符串
        /// </summary>
        public object NoticeContent { get; set; }
    }
}
