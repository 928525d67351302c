using System;
using PosTouch.Views;
using System.ComponentModel;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// 小票商品明细的备注信息
    /// 备注最重要的是他有一个类型
    /// </summary>
    public interface ITicketItemRemark : IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// 备注内容
        /// </summary>
        string Content { get; set; }

        /// <summary>
        /// 备注类型
        /// </summary>
        TicketItemRemarkType RemarkType { get; set; }

        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        DateTime UpdateTime { get; set; }
    }
}
