using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 退款过程
    /// </summary>
    public interface IRefundProcess : INotifyPropertyChanged
    {
        /// <summary>
        /// 开始退款指令
        /// </summary>
        ICommand StartRefundCommand { get; }

        /// <summary>
        /// 相关退款方式
        /// </summary>
        ReadOnlyObservableCollection<ISingleRefund> RefundMethods { get; }

        /// <summary>
        /// 是否正在处理
        /// </summary>
        bool IsProcessing { get; }

        /// <summary>
        /// 处理文档已开始
        /// </summary>
        event EventHandler ProcessStarted;

        /// <summary>
        /// 处理文档是否已完成
        /// </summary>
        bool IsProcessCompleted { get; }

        /// <summary>
        /// 处理文档已完成
        /// </summary>
        event EventHandler<RefundCompletedEventArgs> ProcessCompleted;

        /// <summary>
        /// 当前退款方式
        /// </summary>
        ISingleRefund CurrentRefundMethod { get; }

        /// <summary>
        /// 当前退款方式发生变化
        /// </summary>
        event EventHandler<CurrentRefundMethodChangedEventArgs> CurrentRefundMethodChanged;

        /// <summary>
        /// 是否退款成功
        /// </summary>
        bool IsRefundSuccessful { get; }

        /// <summary>
        /// 异步退款 
        /// </summary>
        void RefundAsync();

        /// <summary>
        /// 是否可以退出退款流程
        /// </summary>
        bool CanExitRefundProcess { get; }

        /// <summary>
        /// 支持手动打印小票
        /// </summary>
        bool ManualPrintTicketOnRefundCompletedEnable { get; }

        /// <summary>
        /// 设置打印小票属性
        /// </summary>
        /// <param name="isEnabled"></param>
        void SetPrintTicketOnRefundCompleted(bool isEnabled);
    }
}
