using System;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// 口味数量选择模式
    /// </summary>
    [Serializable]
    public enum ProductAttringSelectionMode
    {
        /// <summary>
        /// 多选
        /// </summary>
        Multiple = 1,

        /// <summary>
        /// 单选
        /// </summary>
        Single = 2,

        /// <summary>
        /// 多选，并且必选
        /// </summary>
        MultipleRequired = 3,

        /// <summary>
        /// 单选，并且必选
        /// </summary>
        SingleRequired = 4,
    }
}
