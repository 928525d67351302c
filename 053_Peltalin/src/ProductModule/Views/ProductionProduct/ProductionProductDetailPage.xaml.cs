/*
 * Code-behind for the production detail page, with a ProductionProductViewModel as its
 * DataContext. While loaded, it listens for electronic scale weight events and applies only the
 * newest reading through the dispatcher. Adding materials goes through a product selector event,
 * then each returned product is offered to the view model and distinct rejection reasons are
 * collected. Focus handlers tell the view model which quantity field is active. Submit asks for
 * confirmation, calls the view model, shows the result and closes the window only on success.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.ProductModule.ViewModels.ProductionProduct;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule.Views.ProductionProduct
{
    public partial class ProductionProductDetailPage : WindowPage
    {
        private readonly ProductionProductViewModel viewModel;
        /// <summary>
        /// Created once per page; ReceiveWeight is added to it on Loaded and removed on Unloaded.
        /// </summary>
        private readonly ElectrionicScaleModuleChangeEvent scaleEvent;
        /// <summary>
        /// The dispatcher operation queued by ReceiveWeight, or null when none is waiting.
        /// </summary>
        private System.Windows.Threading.DispatcherOperation pendingWeightOperation;

        public ProductionProductDetailPage(ProductionProductViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            this.DataContext = viewModel;
            this.scaleEvent = new ElectrionicScaleModuleChangeEvent();
            this.Loaded += Page_Loaded;
            this.Unloaded += Page_Unloaded;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes with the UI-thread option. Selecting the quantity text lets typing
            // replace it straight away.
            this.scaleEvent.AddEventHandler(this.ReceiveWeight, ThreadOption.UIThread);
            this.QuantityTextBox.SelectAll();
            this.QuantityTextBox.Focus();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler and aborting a queued weight keeps readings from reaching the
            // view model after the page has gone.
            this.scaleEvent.RemoveEventHandler(this.ReceiveWeight);
            if (this.pendingWeightOperation != null
                && this.pendingWeightOperation.Status == System.Windows.Threading.DispatcherOperationStatus.Pending)
            {
                this.pendingWeightOperation.Abort();
            }
            this.pendingWeightOperation = null;
        }

        private void ReceiveWeight(ElectrionicScaleModuleChangeArgs args)
        {
            // Null arguments are ignored.
            if (args == null)
            {
                return;
            }

            // Latest wins: drop any stale pending weight bind before queuing the newest one.
            if (this.pendingWeightOperation != null
                && this.pendingWeightOperation.Status == System.Windows.Threading.DispatcherOperationStatus.Pending)
            {
                this.pendingWeightOperation.Abort();
            }

            // The callback clears the field before applying, so the field does not hold a finished
            // operation. If three readings arrive before the dispatcher runs, the first two are
            // aborted and only the last weight is applied.
            this.pendingWeightOperation = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.pendingWeightOperation = null;
                this.viewModel.ApplyWeight(args.Weight);
            }));
        }

        private void AddMaterial_Click(object sender, RoutedEventArgs e)
        {
            // The parameter object is disposed when the method ends, after its results have been
            // read.
            using (SearchProductF5Param param = new SearchProductF5Param())
            {
                param.FormTitle = "选择生产原料".Localize("PeltaLin.ProductModule");
                param.NotSelectHideProduct = true;
                param.IsFilterAttribute9 = true;
                param.IsFilterCaseProduct = true;
                param.ExcludeStopSupplyProduct = true;
                // Collects the uIds of materials that have a product, plus the selected product,
                // without duplicates. SelectedProduct and its Product must not be null here.
                param.LimitProductUids = this.viewModel.Materials
                    .Where(o => o.Product != null)
                    .Select(o => o.Product.uId)
                    .Concat(new[] { this.viewModel.SelectedProduct.Product.uId })
                    .Distinct()
                    .ToList();

                RequestProductSelectorEventArgs args = new RequestProductSelectorEventArgs
                {
                    ProductSelectorDialogStyle = ProductSelectorDialogStyle.SearchProductF5View,
                    SearchProductF5Param = param,
                    OwnerWindow = Window.GetWindow(this)
                };

                new RequestProductSelectorEvent().RaiseEvent(args);

                // The set folds identical reasons into one line. A failure with a blank reason is
                // not reported.
                System.Collections.Generic.HashSet<string> rejectReasons = new System.Collections.Generic.HashSet<string>();
                // ReturnProducts is read right after the event is raised; null is treated as
                // nothing selected.
                foreach (PeltaLin.Domain.Objects.Product product in param.ReturnProducts ?? new System.Collections.Generic.List<PeltaLin.Domain.Objects.Product>())
                {
                    string reason;
                    if (!this.viewModel.AddMaterial(product, out reason) && !string.IsNullOrWhiteSpace(reason))
                    {
                        rejectReasons.Add(reason);
                    }
                }

                // The message appears only when at least one product failed with a reason.
                if (rejectReasons.Count > 0)
                {
                    this.ShowMessage("部分商品未能添加：".Localize("PeltaLin.ProductModule") + Environment.NewLine + string.Join(Environment.NewLine, rejectReasons));
                }
            }
        }

        private void MainQuantity_GotFocus(object sender, RoutedEventArgs e)
        {
            this.viewModel.IsMainFocusItem = true;
        }

        private void MainQuantity_LostFocus(object sender, RoutedEventArgs e)
        {
            this.viewModel.IsMainFocusItem = false;
        }

        private void MainQuantity_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Only a move into an element whose DataContext is a material view model is
            // redirected; any other target, or no target, keeps normal focus handling.
            System.Windows.FrameworkElement newFocusElement = e.NewFocus as System.Windows.FrameworkElement;
            if (newFocusElement == null || !(newFocusElement.DataContext is PeltaLin.ProductModule.ViewModels.ProductionProduct.ProductionProductMaterialViewModel))
            {
                return;
            }

            // Cancels the move and sends focus to the submit button instead.
            e.Handled = true;
            this.SubmitButton.Focus();
        }

        private void MaterialQuantity_GotFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.FrameworkElement element = sender as System.Windows.FrameworkElement;
            // Passes the row's material view model, or null when the sender or its DataContext is
            // not one.
            this.viewModel.SetMaterialFocus(element == null ? null : element.DataContext as ProductionProductMaterialViewModel);
        }

        private void MaterialQuantity_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.FrameworkElement element = sender as System.Windows.FrameworkElement;
            this.viewModel.ClearMaterialFocus(element == null ? null : element.DataContext as ProductionProductMaterialViewModel);
        }

        private void PrintPriceTag_Click(object sender, MouseButtonEventArgs e)
        {
            // Each mouse click flips the print price tag flag.
            this.viewModel.IsPrintPriceTag = !this.viewModel.IsPrintPriceTag;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ((IWindowService)this.NavigationWindowService).CloseWindow();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Guards against submitting again while a submit is already in progress.
            if (this.viewModel.IsSubmitting)
            {
                return;
            }

            // Anything other than OK cancels without calling the view model.
            if (PeltaLin.UIKit.Controls.MessageBox.OKCancelShow(Window.GetWindow(this), "确认提交本次生产制作？".Localize("PeltaLin.ProductModule"), "系统消息".Localize("PeltaLin.ProductModule")) != PeltaLin.UIKit.Controls.MessageBoxResult.OK)
            {
                return;
            }

            string message;
            // On failure, the view model's message is shown and the window stays open.
            if (!this.viewModel.Submit(out message))
            {
                this.ShowMessage(message);
                return;
            }

            // A non-blank message from the view model replaces the default success text; the
            // window closes after the message box.
            string successMessage = string.IsNullOrWhiteSpace(message) ? "生产制作成功".Localize("PeltaLin.ProductModule") : message;
            this.ShowMessage(successMessage);
            ((IWindowService)this.NavigationWindowService).CloseWindow();
        }

        private void ShowMessage(string message)
        {
            PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(this), message, "系统消息".Localize("PeltaLin.ProductModule"));
        }
    }
}
