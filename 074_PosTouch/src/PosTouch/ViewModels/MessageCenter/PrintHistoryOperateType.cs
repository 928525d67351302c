/*
 * Lists the two operations on a print history record: Retry and Ignore.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.Menus;
using System.Windows;

namespace PosTouch.ViewModels.MessageCenter
{
    public enum PrintHistoryOperateType
    {
        Retry,
        Ignore
    }
}
