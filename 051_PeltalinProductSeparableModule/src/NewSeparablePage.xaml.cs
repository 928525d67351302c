/*
 * Code-behind for the page where an entered total quantity is split across the view model's
 * NewItemViewModels. The constructor binds the view model, subscribes to electronic-scale weight
 * events and sets up a 300 ms delay for keyword search. The total-quantity box writes to
 * ViewModel.Quantity only after parse and stock checks. Confirm validates that total and each
 * child quantity, asks for confirmation and calls the view model's Btn_Confirm. On success the
 * page closes through the back handler, which also drops the scale subscription.
 */
using Peltalin.ProductSeparableModule.ViewModels;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace Peltalin.ProductSeparableModule {
    /// <summary>
    /// NewSeparablePage.xaml 的交互逻辑
    /// </summary>
    public partial class NewSeparablePage : WindowPage {

        /// <summary>
        /// 搜索关键词延时。
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Normal);

        private ElectrionicScaleModuleChangeEvent eventSource;
        NewSeparableViewModel ViewModel;

        public NewSeparablePage(NewSeparableViewModel viewModel) {
            InitializeComponent();
            this.DataContext = viewModel;
            ViewModel = viewModel;
            eventSource = new ElectrionicScaleModuleChangeEvent();
            // Weights arrive through a background-thread handler; the subscription is removed only
            // in BackCommand_MouseUp.
            eventSource.AddEventHandler(GetElectronicScaleWeight, ThreadOption.BackgroundThread, false);

            timer.Interval = TimeSpan.FromMilliseconds(300);
            timer.Tick += OnSearchKeyword;
            // Clearing the keyword searches at once instead of waiting for the timer.
            this.txtKeyword.ClearCommand = new ActionCommand(() => {
                txtKeyword.Text = string.Empty;
                this.OnSearchKeyword(null, null);
            });
        }

        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackCommand_MouseUp(object sender, RoutedEventArgs e) {
            this.NavigationWindowService.CloseWindow();
            // Reached from the back button and after a successful confirm, so both paths
            // unsubscribe from scale events.
            eventSource?.RemoveEventHandler(GetElectronicScaleWeight);
        }

        /// <summary>
        /// 读取电子秤数据。
        /// </summary>
        /// <param name="args">电子秤数据</param>
        private void GetElectronicScaleWeight(ElectrionicScaleModuleChangeArgs args) {
            // Scale readings are ignored unless weighing is turned on in the view model, so the
            // weight box is not overwritten otherwise.
            if (!ViewModel.IsGetWeight) { return; }
            if (args == null) { return; }
            ViewModel.SetWeightToTextBox(args.Weight);
        }

        /// <summary>
        /// 单据确认
        /// </summary>
        private void Btn_Confirm(object sender, RoutedEventArgs e) {
            // A non-positive total is rejected before any child item is checked.
            if (ViewModel.Quantity <= 0) {
                MessageBox.Show(Window.GetWindow(this), "未维护任何分割商品数量，请确认！".Localize("Peltalin.ProductSeparableModule"), "系统消息".Localize("Peltalin.ProductSeparableModule"));
                return;
            }
            decimal newTotalQty = 0;
            foreach (var item in ViewModel.NewItemViewModels) {

                if (item.Quantity < 0) {
                    MessageBox.Show(Window.GetWindow(this), string.Format("子分割商品{0}，数量不允许小于0，请确认！".Localize("Peltalin.ProductSeparableModule"), item.ProductName), "系统消息".Localize("Peltalin.ProductSeparableModule"));
                    return;
                }
                // A null child quantity counts as 0; for example, children 2, null and 3 give
                // newTotalQty 5.
                newTotalQty += item.Quantity ?? 0;
            }
            // Rejects the case where every child is zero or empty, even though no child is
            // negative.
            if (newTotalQty == 0) {
                MessageBox.Show(Window.GetWindow(this), "分割子商品数量总和不能为0，请确认！".Localize("Peltalin.ProductSeparableModule"), "系统消息".Localize("Peltalin.ProductSeparableModule"));
                return;
            }
            if (MessageBox.OKCancelShow(Window.GetWindow(this), "确认分割商品".Localize("Peltalin.ProductSeparableModule"), "") == MessageBoxResult.OK) {
                string outStr = "";
                // outStr carries the view model's message, which is shown whether or not the split
                // succeeded.
                bool succeeded = ViewModel.Btn_Confirm(out outStr);
                MessageBox.Show(Window.GetWindow(this), outStr, "系统消息".Localize("Peltalin.ProductSeparableModule"));
                if (succeeded) {
                    BackCommand_MouseUp(null, null);
                }
            }
        }

        private void Grid_Load(object sender, RoutedEventArgs e) {
            TextBoxExTotalQty.SelectAll();
            TextBoxExTotalQty.Focus();
        }

        private void TextBoxExTotalQty_TextChanged(object sender, TextChangedEventArgs e) {
            decimal newQty = 0;
            // Text that does not parse, including an empty box, sets the quantity to 0.
            if (!decimal.TryParse(TextBoxExTotalQty.Text, out newQty)) {
                ViewModel.Quantity = 0;
                return;
            }
            // Allows a decimal point to be typed: "12." parses to 12, splits into one part and
            // ends with '.', so Quantity keeps its earlier value until more digits follow.
            if (TextBoxExTotalQty.Text.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length == 1 && TextBoxExTotalQty.Text.EndsWith(".")) {
                return;
            }
            // Stock is enforced only when IsMinuStockSeparable is false; with Stock 10, typing 12
            // shows the message and keeps the earlier quantity.
            if (!ViewModel.IsMinuStockSeparable && newQty > ViewModel.Stock) {
                MessageBox.Show(Window.GetWindow(this), "分割商品数量不允许超过库存，请确认！".Localize("Peltalin.ProductSeparableModule"), "系统消息".Localize("Peltalin.ProductSeparableModule"));
                ViewModel.Quantity = ViewModel.Quantity;
                return;
            }
            ViewModel.Quantity = newQty;

        }

        /// <summary>
        /// 搜索关键字商品。
        /// </summary>
        /// <param name="sender">发起者</param>
        /// <param name="e">事件参数</param>
        private void OnSearchKeyword(object sender, EventArgs e) {
            // Stopping the timer here means each timer start produces at most one search.
            this.timer.Stop();
            this.ViewModel?.SelectProductFromKey();
        }

        /// <summary>
        /// 当键盘按键。
        /// </summary>
        /// <param name="sender">发起者</param>
        /// <param name="e">事件参数</param>
        private void txtKeyword_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                this.OnSearchKeyword(null, null);
            }
            else {
                this.timer.Stop();
                this.timer.Start();
            }
        }
    }
}
