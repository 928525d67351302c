/*
 * Page for paying with a deposit, bound to the DepositPaymentViewModel from SetPageData. Pressing
 * Enter in the search box passes its text to SearchDeposit and clears the box. A use button takes
 * the deposit item from its DataContext and asks the view model to apply it by Uid. On success the
 * page closes; otherwise the view model's controller shows the returned message.
 */
using System;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectDepositPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectDepositPage : WindowPage
    {
        private DepositPaymentViewModel _depositPaymentViewModel;
        public SelectDepositPage()
        {
            InitializeComponent();
        }

        public void SetPageData(DepositPaymentViewModel depositPaymentViewModel)
        {
            _depositPaymentViewModel = depositPaymentViewModel;
            DataContext = _depositPaymentViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // SetPageData must run before load, because the view model is dereferenced here
            // without a null check.
            Logger.Info(LogBuilder.Create(_depositPaymentViewModel.PaymentPageViewModel).AddMessage("显示订金窗口"));
        }

        private void SearchBoxPressEnterHandler(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                string searchStr = textBox.Text;

                if (_depositPaymentViewModel != null)
                {
                    _depositPaymentViewModel.SearchDeposit(searchStr);
                }

                // The box is cleared even when no view model is set, so that search text is
                // dropped.
                textBox.Text = string.Empty;
            }
        }

        private void UseDepositClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button != null)
            {
                DepositItemViewModel depositItemViewModel = button.DataContext as DepositItemViewModel;

                if (depositItemViewModel != null)
                {
                    string msg = string.Empty;

                    // Unlike the search handler, this one dereferences the view model without
                    // checking it, so SetPageData must have run first.
                    if (!_depositPaymentViewModel.UseDeposit(depositItemViewModel.Uid, out msg))
                    {
                        _depositPaymentViewModel.Controller.ShowMessage(msg);
                    }
                    else
                    {
                        CloseWindow();
                    }
                }
            }
        }
    }
}
