using System;

namespace PosTouch.ViewModels.Ticket
{
    /// <summary>
    /// 产品属性选择模式
    /// </summary>
    [Serializable]
    public enum ProductAttringSelectionMode
    {
        /// <summary>
        /// 单选
        /// </summary>
        Single=2,
        /// <summary>
        /// 多选
        /// </summary>
        Multiple=1,
        /// <summary>
        /// 单选必选
        /// </summary>
        SingleRequired=4,
        /// <summary>
        /// 多选必选
        /// </summary>
        MultipleRequired=3
    }
}
