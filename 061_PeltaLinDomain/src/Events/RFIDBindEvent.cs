namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 会员卡绑定事件
    /// </summary>
    public class RFIDBindEvent : BaseEvent<RFIDBindEventArgs>
    {
    }

    /// <summary>
    /// 会员卡绑定参数
    /// </summary>
    public class RFIDBindEventArgs
    {
        /// <summary>
        /// 初试化
        /// <param name="type">窗口类型，默认是绑定界面</param>
        /// </summary>
        public RFIDBindEventArgs(RFIDBindViewType type = RFIDBindViewType.RFIDBind)
        {
            // Defaults to the bind screen when no view type is given.
            rfidBindViewType = type;
        }

        /// <summary>
        /// 窗口类型
        /// </summary>
        public RFIDBindViewType rfidBindViewType { get; private set; }
    }
}
