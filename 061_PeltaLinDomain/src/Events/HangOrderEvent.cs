/*
 * Carries hang-order (held order) requests on a lazily created shared event. HangOrderEventArgs
 * must be built with an operation type. It may also carry the held order, a display mode and the
 * table in use, plus a HangOrderCountEntity whose three nullable counts cover held orders,
 * self-service orders and service-desk requests. HangOrderUsingTable identifies the table by area
 * and table UID strings plus a display name.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class HangOrderEvent : BaseEvent<HangOrderEventArgs>
    {
        private static HangOrderEvent current;
        public static HangOrderEvent Current
        {
            get
            {
                if (current == null)
                    current = new HangOrderEvent();
                return current;
            }
        }
    }
    public class HangOrderEventArgs : BaseWindowOwner
    {
        #region - Contructor -
        /// <summary>
        /// The operation type is the only required input; every other property stays null or
        /// default until it is set.
        /// </summary>
        public HangOrderEventArgs(HangOrderOprateType oprateType)
        {
            OprateType = oprateType;
        }
        #endregion - Contructor -
        /// <summary>
        /// 挂单
        /// </summary>
        public HangOrder HangOrder { get; set; }
        /// <summary>
        /// 操作
        /// </summary>
        public HangOrderOprateType OprateType { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public HangOrderCountEntity CountEntity { get; set; }
        /// <summary>
        /// 显示的模式(主要是区分是否是开台)
        /// </summary>
        public HangOrderOperateMode Mode { get; set; }

        /// <summary>
        /// Has no initializer, so it is null unless a caller sets it.
        /// </summary>
        public HangOrderUsingTable UsingTable { get; set; }
    }

    /// <summary>
    /// 挂单数量
    /// </summary>
    public class HangOrderCountEntity
    {
        /// <summary>
        /// 挂单单数
        /// </summary>
        public int? HangOrderCount { get; set; }
        /// <summary>
        /// 自助单数
        /// </summary>
        public int? SelfServiceOrderCount { get; set; }
        /// <summary>
        /// 服务台请求个数
        /// </summary>
        public int? ServiceNoticeCount { get; set; }
    }

    /// <summary>
    /// 当前使用的餐桌
    /// </summary>
    public class HangOrderUsingTable
    {
        /// <summary>
        /// 区段UID
        /// </summary>
        public string AreaUid { get; set; }
        /// <summary>
        /// 餐桌Uid
        /// </summary>
        public string TableUid { get; set; }
        /// <summary>
        /// 桌位名称
        /// </summary>
        public string TableName { get; set; }
    }


}
