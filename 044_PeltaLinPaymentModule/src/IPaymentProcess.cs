#region << 命 名 空 间 >>


using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;


#endregion


namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Contract for the checkout payment step. It extends INotifyPropertyChanged so a bound view
    /// can observe state such as IsProcessing, IsPaying and NotPrintTicket.
    /// </summary>
    public interface IPaymentProcess : INotifyPropertyChanged
    {
        /// <summary>
        /// OrderSn of the order being paid. It is get-only here, so callers cannot reassign it.
        /// </summary>
        string OrderSn { get; }

        /// <summary>
        /// Returns whether the process may run, with text in msg. As an out parameter, msg is
        /// assigned on every return path, so callers get a value whether the result is true or
        /// false.
        /// </summary>
        bool CanExecute(out string msg);

        #region Pay

        /// <summary>
        ///     开始支付命令
        /// </summary>
        ICommand StartPayCommand { get; }

        /// <summary>
        ///     取消交易的命令
        /// </summary>
        ICommand ExitTransactionCommand { get; }

        /// <summary>
        ///     支付方式列表
        /// </summary>
        ReadOnlyObservableCollection<ISinglePayment> PaymentMethods { get; }

        //是不是不打印付款小票
        bool? NotPrintTicket { get; set; }

        /// <summary>
        ///     付款成功后手动打印小票的设置是不是启用了
        /// </summary>
        bool ManualPrintTicketOnPayCompletedEnable { get; }

        /// <summary>
        ///     设置付款成功后是否手动打印小票
        /// </summary>
        void SetPrintTicketOnPayCompleted(bool isEnabled);

        //控制界面付款开始付款按钮
        bool IsProcessing { get; }

        //开始处理时触发的事件
        event EventHandler ProcessStarted;

        // 是否处理完成
        bool IsProcessCompleted { get; }

        // 处理完成时触发的事件
        event EventHandler<PaymentOperationCompletedEventArgs> ProcessCompleted;

        /// <summary>
        ///     当前正在支付那一个支付方式
        /// </summary>
        ISinglePayment CurrentPayingPaymentMethod { get; }

        // 当前正在支付的方式发生变化时触发的事件
        event EventHandler<CurrentPayingPaymentMethodChangedEventArgs> CurrentPayingPaymentMethodChanged;

        /// <summary>
        ///     支付过程产生的相关的结果信息
        /// </summary>
        PaymentOperation CurrentPaymentOperation { get; }

        /// <summary>
        ///     支付是否成功
        /// </summary>
        bool IsPaymentOperationSuccessful { get; }

        #region IsPaying

        /// <summary>
        ///     是否正在支付
        /// </summary>
        bool IsPaying { get; }

        /// <summary>
        ///     开始支付
        /// </summary>
        void StartPay();

        /// <summary>
        ///     是否正在退出订单。
        /// </summary>
        bool IsExitingTransaction { get; }

        /// <summary>
        ///     退出订单操作
        /// </summary>
        void ExitTransactionAsync();

        /// <summary>
        ///     是否可以退出
        /// </summary>
        bool CanExitTransaction { get; }

        #endregion

        #endregion
    }
}
