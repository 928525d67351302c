/*
 * Scan page where Enter in the code box sends the scanned text to the view model's SearchScanCode
 * and closes the page when it returns true; the view model is stored but not made the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// MeiTuanMaiDanScanPage.xaml 的交互逻辑
    /// </summary>
    public partial class MeiTuanMaiDanScanPage : WindowPage
    {
        private MeiTuanMaiDanPaymentViewModel _meiTuanMaiDanPaymentViewModel;

        public MeiTuanMaiDanScanPage()
        {
            InitializeComponent();
        }

        public void SetPageData(MeiTuanMaiDanPaymentViewModel meiTuanMaiDanPaymentViewModel)
        {
            _meiTuanMaiDanPaymentViewModel = meiTuanMaiDanPaymentViewModel;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void ScanCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox != null && _meiTuanMaiDanPaymentViewModel != null)
            {
                // Read-only during the lookup so further input cannot enter the box. The text is
                // cleared first so the next scan starts empty even when the lookup fails, and
                // whitespace-only input is never searched.
                textBox.IsReadOnly = true;

                var input = textBox.Text;

                textBox.Text = string.Empty;

                if (!string.IsNullOrWhiteSpace(input) && _meiTuanMaiDanPaymentViewModel.SearchScanCode(input))
                {
                    CloseWindow();
                }

                textBox.IsReadOnly = false;
            }
        }

        /// <summary>
        /// The log tolerates a missing view model through the null-conditional access.
        /// </summary>
        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            //按键记录,用于视图按钮走查
            Logger.Info(LogBuilder.Create(_meiTuanMaiDanPaymentViewModel?.PaymentPageViewModel)
                .AddUIBehavior(GetType().Name, nameof(Recorder)).AddMessage(Recorder.PressedKeysInfo));
        }
    }
}
