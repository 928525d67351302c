/*
 * Carries the arguments for a routed system-setting change: the page plus the groups and items
 * that changed. It is always raised as FunctionSystemSettingControl.SettingChangedEvent.
 */
using PeltaLin.Domain.Objects;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin.SystemModule.Settings
{
    /// <summary>
    /// 系统设置项数值修改事件参数
    /// </summary>
    public class SystenSettingChangedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The base call ties every instance to SettingChangedEvent, so handlers of that event
        /// receive it without setting RoutedEvent themselves.
        /// </summary>
        public SystenSettingChangedRoutedEventArgs()
            : base(FunctionSystemSettingControl.SettingChangedEvent)
        {
        }

        public string Page { get; set; }

        /// <summary>
        /// 当前修改所在的分组
        /// </summary>
        public IEnumerable<string> Groups { get; set; }

        /// <summary>
        /// 当前修改的所有设置项目
        /// </summary>
        public IEnumerable<string> Items { get; set; }
    }
}
