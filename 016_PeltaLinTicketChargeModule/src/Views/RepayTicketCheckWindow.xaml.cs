/*
 * Binds the repay ticket check window to an optional view model, handles date selection as the
 * repay history window does, and sets IsKeyboardEnabled from a system setting once the window has
 * loaded.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeltaLin.TicketChargeModule.Views
{
    public partial class RepayTicketCheckWindow : WindowEx
    {
        public RepayTicketCheckWindow(ViewModels.RepayTicketCheckViewModel viewModel)
        {
            InitializeComponent();
            if (viewModel != null)
            {
                viewModel.RepayTicketCheckWindow = this;
                this.DataContext = viewModel;
            }
            // The keyboard flag is set only when the window loads, not in the constructor.
            this.Loaded += RepayTicketCheckWindowLoadedHandler;
        }

        /// <summary>
        /// Reads false until the Loaded handler has run.
        /// </summary>
        public bool IsKeyboardEnabled
        {
            get { return (bool)GetValue(IsKeyboardEnabledProperty); }
            set { SetValue(IsKeyboardEnabledProperty, value); }
        }

        public static readonly DependencyProperty IsKeyboardEnabledProperty =
            DependencyProperty.Register("IsKeyboardEnabled", typeof(bool), typeof(RepayTicketCheckWindow), new PropertyMetadata(false));

        /// <summary>
        /// Same picker behaviour as in RepayHistoryWindow. A null result leaves the text box
        /// unchanged.
        /// </summary>
        private void SelectDateClick(object sender, MouseButtonEventArgs e)
        {
            var textbox = sender as DateTimePickerTextBox;
            var date = DateTime.Now;
            var ret = SelectDateTimeService.SelectDay(new DateTime(date.Year, date.Month, date.Day),
                DateTimeRange.Year.CreateBeforeAndAfterYear(2, 3),
                DateTimeRange.Month.All,
                null,
                Window.GetWindow(this),
                "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (ret != null)
            {
                textbox.DateTime = ret;
            }
        }

        /// <summary>
        /// The keyboard is on only when the setting equals "1". With PosClientContextWelvebex
        /// enabled, a missing setting defaults to "1" and so turns it on; otherwise a missing
        /// setting turns it off.
        /// </summary>
        private void RepayTicketCheckWindowLoadedHandler(object sender, RoutedEventArgs e)
        {
            var systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if (PosClientContextWelvebex.Enabled)
            {
                // For example, with the setting stored as "0" the keyboard is off even in this
                // branch.
                this.IsKeyboardEnabled = systemSettingRepo.GetValue(SystemSettingKey.TakingStockRefundCheckShowKeyboard, "1") == "1";
            }
            else
            {
                this.IsKeyboardEnabled = systemSettingRepo.GetValue(SystemSettingKey.TakingStockRefundCheckShowKeyboard, "") == "1";
            }
        }
    }
}
