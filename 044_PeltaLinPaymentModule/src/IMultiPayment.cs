using PeltaLin.PaymentModule.Models;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 多支付接口
    /// </summary>
    interface IMultiPayment : IDisposable
    {
        /// <summary>
        /// 消息控制器(界面中弹出消息一般需要通过此接口来实现)
        /// </summary>
        IMessageController MessageController { get; }

        /// <summary>
        /// 当前正在支付的效果
        /// </summary>
        ISinglePayment CurrentPayingPaymentMethod { get; }

        /// <summary>
        /// 当前正在支付的效果更改
        /// </summary>
        event EventHandler<CurrentPayingPaymentMethodChangedEventArgs> CurrentPayingPaymentMethodChanged;

        /// <summary>
        /// 当前正在取消支付的效果
        /// </summary>
        ISinglePayment CurrentCancelingPaymentMethod { get; }

        /// <summary>
        /// 当前正在取消支付的效果目标支付方式正在发生改变
        /// </summary>
        event EventHandler<CurrentCancelingPaymentMethodChangedEventArgs> CurrentCancelingPaymentMethodChanged;

        /// <summary>
        /// 支付方式
        /// </summary>
        ReadOnlyObservableCollection<ISinglePayment> Payments { get; }

        /// <summary>
        /// 当前支付操作
        /// </summary>
        PaymentOperation CurrentPaymentOperation { get; }

        /// <summary>
        /// 支付操作是否成功
        /// </summary>
        bool IsPaymentOperationSuccessful { get; }

        /// <summary>
        /// 支付操作完成
        /// </summary>
        event EventHandler<PaymentOperationCompletedEventArgs> PaymentOperationCompleted;

        /// <summary>
        /// 异步退出交易
        /// </summary>
        void ExitTransactionAsync();
    }
}
