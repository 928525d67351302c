/*
 * Code-behind for a window bound to a KaiTaiActionViewModel. The constructor links the window and
 * the view model both ways and sets the people-count box's minimum from a user config value.
 * Pressing Return in the guider box runs a search, and the people-count box takes focus after the
 * grid loads.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.LorroDor
{
    /// <summary>
    /// KaiTaiActionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class KaiTaiActionWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        /// <summary>
        /// Kept so the key handler can reach the view model without casting DataContext.
        /// </summary>
        private KaiTaiActionViewModel tempViewModel;
        public KaiTaiActionWindow(KaiTaiActionViewModel kaiTaiActionViewModel)
        {
            InitializeComponent();
            tempViewModel = kaiTaiActionViewModel;
            this.DataContext = kaiTaiActionViewModel;
            kaiTaiActionViewModel.KaiTaiActionWindow = this;
            var configService = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            // A count of 0 is allowed only when AllowZeroInput equals "1"; any other stored value
            // gives a minimum of 1.
            if (!configService.EqualsValue(UserConfigKeys.AllowZeroInput, "1"))
            {
                txtPeopleCount.InputConstraint = new IntegerInputConstraint()
                {
                    MinValue = 1
                };
            }
            else
            {
                txtPeopleCount.InputConstraint = new IntegerInputConstraint()
                {
                    MinValue = 0
                };
            }
        }

        private void txtGuider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tempViewModel?.SearchGuider();
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // 人数输入框获得焦点
            ThreadManager.OnUiThread(() =>
            {
                txtPeopleCount.Focus();
            }, false, DispatcherPriority.Background);
        }
    }
}
