/*
 * Code-behind for the page where a split is entered: a total quantity to split, quantities for
 * each child product, and an optional reading from the electronic scale. On construction it
 * subscribes to scale weight events and forwards readings to the view model, and it removes that
 * subscription when the page is closed through BackCommand_MouseUp. Keyword search is debounced:
 * each key-up restarts a 300 ms timer, while Return or the clear button searches at once.
 * Confirming checks the total and each child quantity, asks for confirmation, calls the view
 * model's Btn_Confirm, shows its message and closes the page only on success.
 */
using Peltalin.ProductSeparableModule.ViewModels;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace Peltalin.ProductSeparableModule
{
    /// <summary>
    /// NewSeparablePage.xaml 的交互逻辑
    /// </summary>
    public partial class NewSeparablePage : WindowPage
    {
        /// <summary>
        /// Kept as a field so BackCommand_MouseUp can remove the handler added in the constructor;
        /// that is the only place it is removed.
        /// </summary>
        ElectrionicScaleModuleChangeEvent eventSource;
        private NewSeparableViewModel ViewModel;

        /// <summary>
        /// Debounce timer: it ticks only once 300 ms pass with no further key-up, and
        /// OnSearchKeyword stops it so each pause gives a single search.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.Normal);// 重复器

        public NewSeparablePage(NewSeparableViewModel viewModel)
        {
            this.InitializeComponent();

            this.DataContext = viewModel;
            this.ViewModel = viewModel;
            eventSource = new ElectrionicScaleModuleChangeEvent();
            // ThreadOption.Main asks for the handler to run on the main thread, where it updates
            // view-model state bound to the UI.
            eventSource.AddEventHandler(GetElectronicScaleWeight, PeltaLin.Core.ThreadOption.Main, false);

            timer.Interval = TimeSpan.FromMilliseconds(300);
            timer.Tick += OnSearchKeyword;

            this.txtKeyword.ClearCommand = new PeltaLin.Core.ActionCommand(() =>
            {
                this.txtKeyword.Text = string.Empty;

                // Clearing the box searches at once with the empty keyword instead of waiting for
                // the timer.
                this.OnSearchKeyword(null, null);
            });
        }

        private void BackCommand_MouseUp(object sender, RoutedEventArgs e)
        {
            NavigationWindowService.CloseWindow();
            // Also reached from Btn_Confirm after a successful split with null arguments, so the
            // page closes and stops getting scale readings either way.
            eventSource?.RemoveEventHandler(GetElectronicScaleWeight);
        }

        private void GetElectronicScaleWeight(PeltaLin.Domain.Events.ElectrionicScaleModuleChangeArgs args)
        {
            // Scale readings are dropped unless the view model is in weighing mode; null arguments
            // are ignored too.
            if (!ViewModel.IsGetWeight)
            {
                return;
            }

            if (args == null)
            {
                return;
            }

            ViewModel.SetWeightToTextBox(args.Weight);
        }

        private void Btn_Confirm(object sender, RoutedEventArgs e)
        {
            //检查数据
            var caption = "系统消息".Localize("Peltalin.ProductSeparableModule");
            if (ViewModel.Quantity == null || ViewModel.Quantity <= 0)
            {
                MessageBox.Show(Window.GetWindow(this), "未维护任何分割商品数量，请确认！".Localize("Peltalin.ProductSeparableModule"), caption, MessageBoxButton.OK);
                return;
            }

            decimal qty = 0; //合计数量
            // Any null or negative child quantity stops the confirm. Zero is allowed per item, but
            // the sum must not be zero: children 0 and 0 give qty 0 and are rejected, while 0 and
            // 2.5 pass.
            foreach (var itemVM in ViewModel.NewItemViewModels)
            {
                if (itemVM.Quantity == null || itemVM.Quantity < 0)
                {
                    MessageBox.Show(Window.GetWindow(this), string.Format("子分割商品{0}，数量不允许小于0，请确认！".Localize("Peltalin.ProductSeparableModule"), itemVM.ProductName), caption, MessageBoxButton.OK);
                    return;
                }

                else
                { qty += itemVM.Quantity ?? 0; }
            }
            if (qty == 0)
            {
                MessageBox.Show(Window.GetWindow(this), "分割子商品数量总和不能为0，请确认！".Localize("Peltalin.ProductSeparableModule"), caption, MessageBoxButton.OK);
                return;
            }



            var result = MessageBoxResult.OK;
            // Both branches continue only on OK. A failed rate check shows a warning with a
            // "confirm split" button label; otherwise a plain confirmation is shown.
            if (!ViewModel.CheckSeparableRate())
            {
                result = MessageBox.OKCancelShow(Window.GetWindow(this), "出成率异常，请确认！".Localize("Peltalin.ProductSeparableModule"), caption, "确认分割".Localize("Peltalin.ProductSeparableModule"));
            }
            else
            {
                result = MessageBox.OKCancelShow(Window.GetWindow(this), "确认分割商品".Localize("Peltalin.ProductSeparableModule"), caption);
            }


            if (result == MessageBoxResult.OK)
            {
                string tip = "";
                // The returned tip is shown whether the split succeeded or failed.
                bool isSuccess = ViewModel.Btn_Confirm(out tip);

                MessageBox.Show(Window.GetWindow(this), tip, caption, MessageBoxButton.OK);
                if (isSuccess)
                {
                    BackCommand_MouseUp(null, null);//返回商品列表
                }
            }
        }

        private void Grid_Load(object sender, RoutedEventArgs e)
        {
            // Selecting the existing text means the first keystroke replaces it.
            TextBoxExTotalQty.SelectAll();
            TextBoxExTotalQty.Focus();
        }

        private void TextBoxExTotalQty_TextChanged(object sender, TextChangedEventArgs e)
        {
            //分割数量和库存对比
            decimal qty = 0;
            // Runs on every text change, and text that does not parse is ignored. If
            // negative-stock splitting is off and Stock is 5, typing "6" shows the warning and
            // resets Quantity to null.
            if (decimal.TryParse(TextBoxExTotalQty.Text, out qty))
            {
                if (!ViewModel.IsMinuStockSeparable && qty > ViewModel.Stock)
                {
                    MessageBox.Show(Window.GetWindow(this), "分割商品数量不允许超过库存，请确认！".Localize("Peltalin.ProductSeparableModule"), "系统消息".Localize("Peltalin.ProductSeparableModule"), MessageBoxButton.OK);
                    ViewModel.Quantity = null;
                }
            }
        }


        private void OnSearchKeyword(object sender, EventArgs e)
        {
            // Stopping first means a direct call, as on Return, also cancels a pending tick.
            timer.Stop();
            this.ViewModel?.SelectProductFromKey();
        }

        private void txtKeyword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.OnSearchKeyword(null, null);
                return;
            }

            // Stop followed by Start restarts the full 300 ms interval on each key-up.
            timer.Stop();
            timer.Start();
        }
    }
}
