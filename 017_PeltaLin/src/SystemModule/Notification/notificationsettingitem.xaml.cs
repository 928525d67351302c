/*
 * Code-behind for a WPF user control that only loads its XAML layout in the constructor and adds
 * no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.Domain.Objects;
using System.Windows.Media.Animation;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.SystemModule.Notification
{
    /// <summary>
    /// NotificationSettingItem.xaml 的交互逻辑
    /// </summary>
    public partial class NotificationSettingItem : UserControl
    {
        public NotificationSettingItem()
        {
            InitializeComponent();

        }
    }
}
