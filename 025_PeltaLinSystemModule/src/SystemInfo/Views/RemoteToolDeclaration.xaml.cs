/*
 * Code-behind for a notice dialog with three buttons. One saves the IsRemoteToolDeclarationNotice
 * setting as "1" before closing, and the other two only close the window. A size handler keeps an
 * element's height matching the news panel up to a limit.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;

namespace PeltaLin.SystemModule.SystemInfo.Views
{
    /// <summary>
    /// RemoteToolDeclaration 的交互逻辑
    /// </summary>
    public partial class RemoteToolDeclaration : WindowEx
    {
        public RemoteToolDeclaration()
        {
            InitializeComponent();
        }

        private void btnNoNotice_Click(object sender, RoutedEventArgs e)
        {
            //设置不再显示
            ISystemSettingRepository mSystemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            mSystemSettingRepository.Set(SystemSettingKey.IsRemoteToolDeclarationNotice, "1");
            Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnYesIKnow_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void pNews_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // The height is copied only when finite, a number and below 382. A panel of 300 sets
            // 300, while one of 400 leaves the last copied height in place.
            if (!double.IsInfinity(e.NewSize.Height) && !double.IsNaN(e.NewSize.Height) && e.NewSize.Height < 382)
            {
                rect.Height = e.NewSize.Height;
            }
        }
    }
}
