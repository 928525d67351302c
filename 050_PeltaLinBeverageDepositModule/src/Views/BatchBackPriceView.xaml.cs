/*
 * Code-behind for the batch return confirmation page over a BatchBackToInventoryViewModel. Loading
 * the page calls the view model's InitSetting. The confirm button shows a loading overlay and runs
 * the batch confirm on a worker task. It then marshals back through the Dispatcher to hide the
 * overlay and, on success, to show completion, set DialogResult to true and close. An input filter
 * accepts only digit and dot characters.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// BatchBackPriceView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchBackPriceView : WindowPage
    {
        public BatchBackPriceView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            if (vm != null)
            {
                // InitSetting runs before base.OnLoaded, so the view model is prepared before the
                // base load logic executes.
                vm.InitSetting();
            }
            base.OnLoaded();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as BatchBackToInventoryViewModel;
            if (vm != null)
            {
                loading.Visibility = Visibility.Visible;
                // The batch confirm runs off the UI thread, so the page stays responsive while the
                // overlay is shown.
                Task.Factory.StartNew(() =>
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.BatchCallWarehouseBeverageConfirm, 1);
                    var messager = InstanceFactory.Current.GetInstance<IMessageController>();
                    messager.SetOwner(this);

                    var msg = string.Empty;
                    if (!vm.OnBatchTackToBackConfirm(out msg))
                    {
                        messager.Alert(msg);
                        // The overlay is hidden through the Dispatcher because controls may only
                        // be touched on the UI thread; on failure the window stays open for
                        // another try.
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            loading.Visibility = Visibility.Hidden;
                        }));
                        return;
                    }
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        loading.Visibility = Visibility.Hidden;
                        MessageBox.OKShow(Window.GetWindow(this), "批量回库完成！".Localize(), "", "完成".Localize(), "Theme.MessageBoxWindowPage.OkStyle2");
                        // Setting DialogResult to true before closing tells whoever showed this
                        // window as a dialog that the batch return succeeded.
                        this.CurrentWindow.DialogResult = true;
                        this.CloseWindow();
                    }));
                });
            }
        }

        private void TextBoxEx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any character other than a digit or '.', and Handled=true
            // discards it; "7" passes and "a" is dropped. Each keystroke is checked alone, so
            // "1.2.3" can still be typed.
            Regex reg = new Regex("[^0-9.]+");
            e.Handled = reg.IsMatch(e.Text);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
    }
}
