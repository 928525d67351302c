/*
 * Runs the deposit order editor window on top of OrderEditorViewModel. The footer mode picks the
 * title and the save button text, and in view-only mode it hides the editing controls. Saving runs
 * off the UI thread behind a loading overlay: it calls SendRequest in request mode, or Save
 * followed by Print, and then returns to the dispatcher to alert the error or close with Saved
 * set. The customer and expiry-date pickers write into the same view model.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// The deposit order editor (开单, 续期, 更多编辑, a deposit request, or an audited request
    /// shown read only): the customer, the storage area and cabinet, the bottles (added through
    /// the product selector), the remark; saving sends the order and prints its ticket, a request
    /// is sent for approval instead. Saved tells the caller the order changed. Held in no part;
    /// written from its caller (the view controller).
    /// </summary>
    public partial class OrderEditorPage : WindowPage
    {
        /// <summary>
        /// Also the DataContext, so bindings and the click handlers share one state.
        /// </summary>
        private readonly OrderEditorViewModel viewModel;
        private readonly NewDepositFooterMode mode;

        public OrderEditorPage(OrderEditorViewModel viewModel, NewDepositFooterMode mode)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            this.mode = mode;
            DataContext = viewModel;
            // Depends on both mode and view model, so it is set after both are stored.
            Title = TitleOf(viewModel, mode);
            btnSave.Content = mode == NewDepositFooterMode.CreateRequest ? "提交申请".Localize() : "保存并打印".Localize();
            if (mode == NewDepositFooterMode.ViewOnly)
            {
                footer.Visibility = Visibility.Collapsed;
                btnAddProduct.Visibility = Visibility.Collapsed;
                btnCustomer.Visibility = Visibility.Collapsed;
                datagrid.IsReadOnly = true;
            }
        }

        /// <summary>
        /// The order (or the request) was sent.
        /// </summary>
        public bool Saved { get; private set; }

        private static string TitleOf(OrderEditorViewModel viewModel, NewDepositFooterMode mode)
        {
            // The mode decides first; OperateType chooses the title only in the normal editing
            // modes.
            if (mode == NewDepositFooterMode.CreateRequest)
            {
                return "酒水寄存申请".Localize();
            }
            if (mode == NewDepositFooterMode.ViewOnly)
            {
                return "酒水寄存单详情".Localize();
            }
            switch (viewModel.OperateType)
            {
                case Models.OperateType.Renew:
                    return "续存".Localize();
                case Models.OperateType.Edit:
                    return "编辑寄存单".Localize();
                default:
                    return "酒水寄存".Localize();
            }
        }

        private void BackClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CustomerClick(object sender, RoutedEventArgs e)
        {
            // The view model is passed as the selector's action handler, and the selector's result
            // goes straight to it.
            new RequestCustomerEvent().RaiseEvent(new RequestCustomerArgs
            {
                OwnerWindow = CurrentWindow,
                SelectorStyle = CustomerOperationType.Search,
                CustomerSelectorActionHander = viewModel
            });
        }

        private void ExpiredDateClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the line; a click outside a line does nothing.
            var item = (sender as FrameworkElement)?.DataContext as OrderItemEditorViewModel;
            if (item == null)
            {
                return;
            }
            // Opens at the line's expiry or today, within ten years either way. A null result,
            // such as a cancel, leaves the expiry as it was.
            var day = SelectDateTimeService.SelectDay(item.ExpiredDateTime ?? DateTime.Today, DateTimeRange.Year.CreateBeforeAndAfterYear(10), DateTimeRange.Month.All, null, CurrentWindow, "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (day != null)
            {
                item.ExpiredDateTime = day.Value;
            }
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // The overlay stays until the dispatcher callback below hides it.
            loading.Visibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                string msg;
                bool ok;
                try
                {
                    // A request is only sent and never printed. A saved order is printed for the
                    // editor's OperateType.
                    ok = mode == NewDepositFooterMode.CreateRequest ? viewModel.SendRequest(out msg) : viewModel.Save(out msg);
                    if (ok && mode != NewDepositFooterMode.CreateRequest)
                    {
                        viewModel.Print(viewModel.OperateType);
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("保存酒水寄存单出错:".Localize() + ex);
                    ok = false;
                    msg = ex.Message;
                }
                // Controls may be touched only on the UI thread, so the result is handled there.
                Extensions.BeginInvoke(Dispatcher, () =>
                {
                    loading.Visibility = Visibility.Hidden;
                    if (!ok)
                    {
                        var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                        messageController.SetOwner(this);
                        messageController.Alert(msg);
                        return;
                    }
                    // Set before the window closes so the caller can read it afterwards.
                    Saved = true;
                    DialogResult = MessageBoxResult.OK;
                    CloseWindow();
                });
            });
        }
    }
}
