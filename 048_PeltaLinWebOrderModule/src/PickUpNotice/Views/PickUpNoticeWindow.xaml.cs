/*
 * Code-behind for the pick-up notice window. It attaches itself to the shared
 * PickUpNoticeViewModel, initializes it and uses it as DataContext, and on load reads whether the
 * on-screen keyboard is enabled. It also handles the date picker clicks, shows the settings view
 * inside ChildContentControl and forwards the select-all checkbox to the view model.
 */
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.PickUpNotice.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.WebOrderModule.PickUpNotice.Views
{
    /// <summary>
    /// PickUpNoticeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PickUpNoticeWindow : WindowEx
    {
        public PickUpNoticeWindow()
        {
            InitializeComponent();
            this.Loaded += PickUpNoticeWindowLoadedHandler;
            // The window is assigned first so that CloseCommand and NotifyPickUp's message boxes
            // can use it; InitData loads the first page before DataContext is set.
            PickUpNoticeViewModel.Current.PickUpNoticeWindow = this;
            PickUpNoticeViewModel.Current.InitData();
            this.DataContext = PickUpNoticeViewModel.Current;
        }

        /// <summary>
        /// Defaults to false until the Loaded handler reads the setting.
        /// </summary>
        public static readonly DependencyProperty IsKeyboardEnabledProperty =
           DependencyProperty.Register("IsKeyboardEnabled", typeof(bool), typeof(PickUpNoticeWindow), new PropertyMetadata(false));

        /// <summary>
        /// 是否开启虚拟键盘模块
        /// </summary>
        public bool IsKeyboardEnabled
        {
            get { return (bool)GetValue(IsKeyboardEnabledProperty); }
            set { SetValue(IsKeyboardEnabledProperty, value); }
        }

        private void SelectDateClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var tb = sender as DateTimePickerTextBox;
            // Opens the date-time picker seeded with the box's current value and owned by this
            // window; when no value comes back, the box is left unchanged.
            var dt = SelectDateTimeService.SelectDayTime(tb.DateTime, DateTimeRange.Year.CreateBeforeAndAfterYear(2, 3), DateTimeRange.Month.All, null, DateTimeRange.Hour.All, DateTimeRange.Minute.All, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayTimeStyle1");
            if (dt.HasValue)
            {
                tb.DateTime = dt;
            }
        }

        private void PickUpNoticeWindowLoadedHandler(object sender, RoutedEventArgs e)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<Domain.Repositories.ISystemSettingRepository>();
            // Only the exact setting value '1' enables the keyboard.
            this.IsKeyboardEnabled = systemSettingRepository.GetValue(Domain.Objects.SystemSettingKey.KeyboardEnable) == "1";
        }

        private void btnSetting_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var view = new SettingView();
            // The callback hides the host control again when the settings view asks to close.
            view.CloseCallback = () =>
            {
                this.ChildContentControl.Visibility = System.Windows.Visibility.Collapsed;
                view = null;
            };
            ChildContentControl.Content = view;
            ChildContentControl.Visibility = System.Windows.Visibility.Visible;
        }

        private void Check_AllCheckClick(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox != null && this.DataContext != null && this.DataContext is PickUpNoticeViewModel)
            {
                var vm = this.DataContext as PickUpNoticeViewModel;
                // An indeterminate checkbox, with a null IsChecked, counts as unchecked.
                vm.AllCheckCommand(checkBox.IsChecked ?? false);
            }
        }
    }
}
