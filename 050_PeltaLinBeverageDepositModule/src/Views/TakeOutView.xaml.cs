/*
 * Runs the take-out dialog for deposited beverages, where staff either confirm the quantities they
 * entered or take everything out at once. Both confirm paths run the same sequence against the
 * OrderEditorViewModel in DataContext: report a usage counter, validate the items, optionally
 * verify the customer through a raised RequestCustomerEvent, commit the take-out, print, show a
 * completion message and close. Any step that fails returns early and leaves the window open. The
 * remark and table buttons edit the same view model before confirmation.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// TakeOutView.xaml 的交互逻辑
    /// </summary>
    public partial class TakeOutView : WindowPage
    {
        public TakeOutView()
        {
            InitializeComponent();
        }

       

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Confirms the quantities already entered per item. Nothing happens when DataContext is
        /// not an OrderEditorViewModel. The counter is reported before validation, so it counts
        /// every attempt, including ones that are later rejected.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = DataContext as OrderEditorViewModel;
                if (viewModel != null)
                {
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.BeverageDepositTackOuting, 1);
                    IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    messageController.SetOwner(this);
                    string errMsg;
                    // Validation runs before any customer verification, so a rejected item list
                    // never opens the verify step; the returned errMsg is shown as it is.
                    if (!viewModel.CheckTakeOutItemConfirm(out errMsg))
                    {
                        messageController.Alert(errMsg, null, null);
                        return;
                    }

                    // DataContext is read a second time, as ICustomerSelectorActionHander; if it
                    // does not implement that interface the property access throws and the catch
                    // block below reports it.
                    var customerItem = (DataContext as ICustomerSelectorActionHander).Customer;
                    var ucRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
                    string customerValidateJson = ucRepository.GetValue(UserConfigKeys.CustomerValidateType);
                    // Verification is required only for a saved customer (UId above zero) and only
                    // when the stored config text contains both names. This is a substring test on
                    // the raw JSON, so it passes whenever both names appear, whatever their
                    // values; the deserialized CustomerValidateType carries the actual settings to
                    // the verify step.
                    if (customerItem != null && customerItem.UId > 0 &&!string.IsNullOrEmpty(customerValidateJson) && customerValidateJson.Contains("verifyPhoneCode") && customerValidateJson.Contains("verifyCustomerCode"))
                    {
                        System.Web.Script.Serialization.JavaScriptSerializer jser = new System.Web.Script.Serialization.JavaScriptSerializer();
                        var customerValidateType = jser.Deserialize<CustomerValidateType>(customerValidateJson);
                        var requestCustomerEvent = new RequestCustomerEvent();
                        var args = new RequestCustomerArgs()
                        {
                            OwnerWindow = CurrentWindow,
                            SelectorStyle = CustomerOperationType.Verify,
                            Customer = customerItem,
                            CustomerValidateType = customerValidateType
                        };
                        // IsSuccess is read as soon as RaiseEvent returns, so the handler must
                        // finish verifying within that call; a failed or cancelled verification
                        // ends the click silently with the window still open.
                        requestCustomerEvent.RaiseEvent(args);
                        if (!args.IsSuccess)
                        {
                            return;
                        }
                    }
                    // The take-out is committed here; a false result with an empty errMsg returns
                    // without any alert.
                    if (!viewModel.OnTackOutConfirm(out errMsg))
                    {
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            messageController.Alert(errMsg, null, null);
                        }
                        return;
                    }
                    // Printing runs only after a successful commit, followed by the completion box
                    // and closing the window.
                    viewModel.Print(OperateType.TackOut);
                    MessageBox.OKShow(Window.GetWindow(this), "取出完成！".Localize(), "", "完成".Localize(), "Theme.MessageBoxWindowPage.OkStyle2");
                    CloseWindow();
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and shown to staff. The window stays open.
                LoggerFactory.GetLogger().ErrorAsync("取酒出错:".Localize() + ex.ToString());
                // A fresh controller is fetched because the one above is scoped to the try block
                // and may not exist yet when the exception occurred.
                IMessageController errController = InstanceFactory.Current.GetInstance<IMessageController>();
                errController.SetOwner(this);
                errController.Alert("取酒出错:".Localize() + ex.Message, null, null);
            }
        }

        /// <summary>
        /// Opens RemarkView as a dialog over this window with the same view model as its
        /// DataContext, so a remark entered there is stored directly on the order being edited.
        /// </summary>
        private void btnRemark_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as OrderEditorViewModel;
            if (viewModel != null)
            {
                INavigationWindowService navService;
                NavigationWindowService.ShowDialogWindow(new RemarkView()
                {
                    Title = "取出备注".Localize(),
                    DataContext = viewModel
                }, CurrentWindow, out navService);
            }
        }

        /// <summary>
        /// Lets staff pick a table through a raised RequestRestaurantTableEvent and stores it on
        /// the view model only when one was chosen.
        /// </summary>
        private void btnTableNo_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as OrderEditorViewModel;
            if (viewModel != null)
            {
                var rTableEvent = new RequestRestaurantTableEvent();
                var rArgs = new RequestRestaurantTableArgs()
                {
                    OwnerWindow = CurrentWindow,
                    AreaType = RestaurantAreaStatus.Null, //选择全部的,包括变形的,需要选择变形的源
                    TableType = RestaurantTableType.Null,//选择全部的,包括拼台的，需要选择拼台中的桌台
                };
                rTableEvent.RaiseEvent(rArgs);

                if (rArgs.HasSelected)
                {
                    viewModel.SetTable(rArgs.SelectedTable, rArgs.SelectedArea);
                }
                // The caption is recomputed even when nothing was selected, so it always reflects
                // whether the view model already holds a table number: empty gives the select
                // caption, otherwise the change caption.
                btnTableNo.Content = string.IsNullOrEmpty(viewModel.TableNo) ? "选择桌台".Localize() : "更换桌台".Localize();
            }
        }

        /// <summary>
        /// Take-all variant: fills every item's take-out quantity with its remaining quantity, then
        /// runs the same validate, verify, commit, print and close sequence as btnConfirm_Click.
        /// </summary>
        private void btnGetAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = DataContext as OrderEditorViewModel;
                if (viewModel != null)
                {
                    // 全部取出
                    foreach (var item in viewModel.Items)
                    {
                        
                        // The cast to int drops any fractional part if RemainQuantity holds one,
                        // so 2.5 becomes 2. Quantities are overwritten before validation, so a
                        // rejected attempt still leaves them set to the full amounts.
                        item.TakeoutQuantity = (int)item.RemainQuantity;
                    }
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.BeverageDepositTackOuting, 1);
                    IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    messageController.SetOwner(this);
                    string errMsg;
                    if (!viewModel.CheckTakeOutItemConfirm(out errMsg))
                    {
                        messageController.Alert(errMsg, null, null);
                        return;
                    }

                    var customerItem = (DataContext as ICustomerSelectorActionHander).Customer;
                    var ucRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
                    string customerValidateJson = ucRepository.GetValue(UserConfigKeys.CustomerValidateType);
                    if (customerItem != null && customerItem.UId > 0 && !string.IsNullOrEmpty(customerValidateJson) && customerValidateJson.Contains("verifyPhoneCode") && customerValidateJson.Contains("verifyCustomerCode"))
                    {
                        System.Web.Script.Serialization.JavaScriptSerializer jser = new System.Web.Script.Serialization.JavaScriptSerializer();
                        var customerValidateType = jser.Deserialize<CustomerValidateType>(customerValidateJson);
                        var requestCustomerEvent = new RequestCustomerEvent();
                        var args = new RequestCustomerArgs()
                        {
                            OwnerWindow = CurrentWindow,
                            SelectorStyle = CustomerOperationType.Verify,
                            Customer = customerItem,
                            CustomerValidateType = customerValidateType
                        };
                        requestCustomerEvent.RaiseEvent(args);
                        if (!args.IsSuccess)
                        {
                            return;
                        }
                    }
                    if (!viewModel.OnTackOutConfirm(out errMsg))
                    {
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            messageController.Alert(errMsg, null, null);
                        }
                        return;
                    }
                    viewModel.Print(OperateType.TackOut);
                    MessageBox.OKShow(Window.GetWindow(this), "取出完成！".Localize(), "", "完成".Localize(), "Theme.MessageBoxWindowPage.OkStyle2");
                    CloseWindow();
                }
            }
            catch (Exception ex)
            {
                // Errors are handled as in the confirm path: the full exception is logged, and
                // only its message is shown to staff.
                LoggerFactory.GetLogger().ErrorAsync("取酒出错:".Localize() + ex.ToString());
                IMessageController errController = InstanceFactory.Current.GetInstance<IMessageController>();
                errController.SetOwner(this);
                errController.Alert("取酒出错:".Localize() + ex.Message, null, null);
            }
        }

    }
}
