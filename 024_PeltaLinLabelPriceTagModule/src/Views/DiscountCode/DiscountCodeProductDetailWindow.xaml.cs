/*
 * Modal editor for one discount card product row, bound to the same DiscountCodePrintViewModel as
 * the main print window. Focus starts in the special price input, and the on-screen numeric
 * keyboard follows whichever of the two inputs gains focus, while ActiveEditField on the edited
 * item records that field. Closing works both ways: when IsProductDetailVisible turns false, the
 * window closes itself with closingByViewModel set. When the user closes the window, OnClosed runs
 * CloseProductDetailCommand so the view model matches. While loaded, the window takes stable
 * electronic scale readings and writes them into the quantity of weighed products.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode;
using PeltaLin.LabelPriceTagModule.Views.Controls;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views.DiscountCode
{
    public partial class DiscountCodeProductDetailWindow : WindowEx
    {
        private readonly DiscountCodePrintViewModel viewModel;
        private readonly ProductImageLoader productImageLoader;
        /// <summary>
        /// Set only when the view model asked for the close; OnClosed then skips running
        /// CloseProductDetailCommand a second time.
        /// </summary>
        private bool closingByViewModel;

        public DiscountCodeProductDetailWindow(DiscountCodePrintViewModel viewModel)
        {
            this.viewModel = viewModel;
            this.productImageLoader = new ProductImageLoader();
            this.InitializeComponent();
            this.DataContext = viewModel;
            // Gives the numeric keyboard a target even before any input has received focus.
            this.ProductDetailNumericKeyboard.FocusElement = this.ProductDetailSpecialPriceInput;
            this.Loaded += this.DiscountCodeProductDetailWindow_Loaded;
            this.viewModel.PropertyChanged += this.ViewModel_PropertyChanged;

            // 订阅秤重事件，当秤重商品的称重数量发生变化时，自动更新称重数量输入框
            Extensions.ExecuteOneTimeTaskOnControlLoaded(this, () =>
            {
                // The handler is added on load, and its removal is registered on unload inside the
                // same callback, so scale events reach this window only while it is in the tree.
                ElectrionicScaleModuleChangeEvent electrionicScaleModuleChangeEvent = new ElectrionicScaleModuleChangeEvent();
                electrionicScaleModuleChangeEvent.AddEventHandler(this.OnScaleWeightChanged, ThreadOption.UIThread);
                Extensions.ExecuteOneTimeTaskOnControlUnloaded(this, () =>
                {
                    electrionicScaleModuleChangeEvent.RemoveEventHandler(this.OnScaleWeightChanged);
                });
            });
        }

        private void DiscountCodeProductDetailWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The special price is the default field when the dialog opens.
            this.FocusInput(this.ProductDetailSpecialPriceInput, DiscountCodeProductEditField.SpecialPrice);
        }

        /// <summary>
        /// 商品明细图片加载
        /// </summary>
        private void ProductDetailImage_Loaded(object sender, RoutedEventArgs e)
        {
            // Without an edited item there is no source path, so no image is requested.
            if (!(sender is Image target) || this.viewModel.ProductDetailItem == null)
            {
                return;
            }

            this.productImageLoader.CheckProductImagePath(
                target,
                Controls.ProductType.Product,
                this.viewModel.ProductDetailItem.SourceProductPath);
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsProductDetailVisible changing to false closes the window; every other
            // property change, and a change to true, returns early.
            if (e.PropertyName != nameof(DiscountCodePrintViewModel.IsProductDetailVisible) || this.viewModel.IsProductDetailVisible)
            {
                return;
            }

            // The flag is set before Close so that OnClosed sees it and does not run the close
            // command again.
            this.closingByViewModel = true;
            this.Close();
        }

        private void ProductDetailQuantityInput_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            this.FocusInput(this.ProductDetailQuantityInput, DiscountCodeProductEditField.Quantity);
        }

        private void ProductDetailSpecialPriceInput_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            this.FocusInput(this.ProductDetailSpecialPriceInput, DiscountCodeProductEditField.SpecialPrice);
        }

        private void FocusInput(System.Windows.Controls.TextBox input, DiscountCodeProductEditField editField)
        {
            if (input == null)
            {
                return;
            }

            // Digits from the numeric keyboard go to this input from now on.
            this.ProductDetailNumericKeyboard.FocusElement = input;
            if (this.viewModel.ProductDetailItem != null)
            {
                // With no edited item, only the focus moves.
                this.viewModel.ProductDetailItem.ActiveEditField = editField;
            }

            input.Focus();
            input.SelectAll();
        }

        /// <summary>
        /// 秤重商品联动秤重数量改变事件
        /// </summary>
        /// <param name="scaleArgs">秤重模块事件参数</param>
        private void OnScaleWeightChanged(ElectrionicScaleModuleChangeArgs scaleArgs)
        {
            // Unstable, still-changing readings are ignored; only a settled weight updates the
            // quantity.
            if (scaleArgs == null || !scaleArgs.IsStable)
            {
                return;
            }

            DiscountCodeProductEditViewModel editViewModel = this.viewModel.ProductDetailItem;
            if (editViewModel == null || !editViewModel.IsWeightProduct)
            {
                return;
            }

            // 按电子秤运行单位换算本次秤重数量
            decimal stableWeight = PosTouch.ConversionHelper.GetConversionQty(scaleArgs.Weight, editViewModel.ScaleUnitName);
            // An equal value causes no dispatch and no property write.
            if (editViewModel.ProductQuantity == stableWeight)
            {
                return;
            }

            // The item is read again inside the dispatched action, because the window may have
            // closed or the edited item may have changed before it runs; the weight goes to the
            // item current at that moment.
            PeltalinApplication.BeginInvoke(() =>
            {
                if (!this.IsLoaded)
                {
                    return;
                }

                DiscountCodeProductEditViewModel activeEditViewModel = this.viewModel.ProductDetailItem;
                if (activeEditViewModel == null || !activeEditViewModel.IsWeightProduct)
                {
                    return;
                }

                activeEditViewModel.ProductQuantity = stableWeight;
            });
        }

        protected override void OnClosed()
        {
            this.Loaded -= this.DiscountCodeProductDetailWindow_Loaded;
            this.viewModel.PropertyChanged -= this.ViewModel_PropertyChanged;
            // Stops image refreshing started by ProductDetailImage_Loaded.
            this.productImageLoader.StopImageRefresher();
            // On a user close, the command keeps the view model in sync; it is skipped when the
            // view model started the close, when the detail is already hidden, or when the command
            // cannot run.
            if (!this.closingByViewModel && this.viewModel.IsProductDetailVisible && this.viewModel.CloseProductDetailCommand.CanExecute(null))
            {
                this.viewModel.CloseProductDetailCommand.Execute(null);
            }

            base.OnClosed();
        }
    }
}
