namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// H5消息 有通知window，有消息卡片
    /// </summary>
    public class H5Message : H5Page
    {
        /// <summary>
        /// 首页展示消息体
        /// </summary>
        public string notifyMessage { get; set; }

        /// <summary>
        /// 是否展示window形式，自动弹出
        /// </summary>
        public bool notifyH5Window { get; set; }

        /// <summary>
        /// 是否通知，默认为true
        /// </summary>
        public bool notify { get; set; } = true;
    }
}
