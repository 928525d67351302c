using PeltaLin.Domain.DTOs;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.MVVM;
using PosTouch.ViewModels.Base;
using PosTouch.ViewModels.Menus;
using System.Web.Script.Serialization;
using System.Windows;

namespace PosTouch.ViewModels.MessageCenter
{
    /// <summary>
    /// Action chosen for a failed print job in the detail window.
    /// </summary>
    public enum PrintHistoryOperateType
    {
        Retry,
        Ignore
    }
}
