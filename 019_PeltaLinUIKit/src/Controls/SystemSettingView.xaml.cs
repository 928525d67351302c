using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 系统设置子项的修改回调
    /// </summary>
    public delegate void SystemValueChange(Object oldValue, Setting.SystemSettingItemChildViewModel changeItem, SystemSettingGroupViewModel groupViewModel);
}
