/*
 * Asks for a system settings page to be loaded into a container element. The args name the page,
 * the industry and an optional second industry, and say whether the request is OEM. SettingConfig
 * is created with each args object and has a private setter, so it is never null and cannot be
 * replaced from outside.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using PeltaLin.UIKit.Util;

namespace PeltaLin.Domain.Events
{
    public class SystemSettingLoadEvent : BaseEvent<SystemSettingLoadEventArgs> { }

    public class SystemSettingLoadEventArgs
    {
        public SystemSettingConfig SettingConfig { get; private set; } = new SystemSettingConfig();

        public IndustryVersion RequestIndustry { get; set; }

        public SecondIndustryVersion? RequestSecondIndustry { get; set; }

        public UIElement Containter { get; set; }

        /// <summary>
        /// 要打开的页面的名称
        /// </summary>
        public string Function { get; set; }

        /// <summary>
        /// 请求是OEM
        /// </summary>
        public bool IsOEM { get; set; }

        #region 设置指定IntPtr的窗口用于设置参数窗口的Owner，用于解决主机显示回话窗口的焦点问题
        /// <summary>
        /// 获取或设置指定的IntPtr的窗口Owner
        /// </summary>
        public IntPtr GetWindowOwner()
        {
            // A handle that was set explicitly wins; otherwise the handle of Containter's window
            // is used, and IntPtr.Zero when that lookup yields null.
            if (CurrentIntPtr != IntPtr.Zero)
            {
                return CurrentIntPtr;
            }
            return WindowUtility.GetWindowHandle(Containter)??IntPtr.Zero;
        }

        /// <summary>
        /// 当前的IntPtr
        /// </summary>
        public IntPtr CurrentIntPtr { get; set; }
        #endregion
    }
}
