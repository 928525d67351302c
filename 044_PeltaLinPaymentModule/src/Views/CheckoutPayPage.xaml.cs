using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 刷卡的读取方式
    /// </summary>
    public enum CardReadMode
    {
        /// <summary>
        /// 常规
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 以键盘读取方式读卡
        /// </summary>
        KeyboardRead = 1,

        /// <summary>
        /// 直接读卡
        /// </summary>
        DirectRead = 2,

        /// <summary>
        /// 同时允许键盘输入方式输入和直接读卡
        /// </summary>
        Both = 3,
    }
}
