/*
 * Lets the operator pick a customer card. SetPageData attaches a CustomerEditViewModel as the
 * DataContext and uses it to decide whether the on-screen keyboard may be shown. Customers read by
 * the card reader are passed on to that view model, and load and unload are logged with the
 * selected member. SetPageData must run before the reader raises customers, and unloading drops
 * the view model reference.
 */
using PeltaLin.PaymentModule.ViewModels.PaymentPages;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 选择客户卡
    /// </summary>
    public partial class SelectCustomerPage : WindowPage
    {
        /// <summary>
        /// Set by SetPageData and cleared on unload, so it is null before page data is set and
        /// after unload.
        /// </summary>
        private CustomerEditViewModel _customerEditViewModel;

        public SelectCustomerPage()
        {
            InitializeComponent();
        }

        //是否允许使用屏幕小键盘。
        //1、系统设置允许
        //2、具有屏显小键盘权限。
        public bool AllowUseScreenKeyboard
        {
            get { return (bool)GetValue(AllowUseScreenKeyboardProperty); }
            set { SetValue(AllowUseScreenKeyboardProperty, value); }
        }
        /// <summary>
        /// Defaults to false and is recomputed only in SetPageData, so it stays false until page
        /// data is set.
        /// </summary>
        public static readonly DependencyProperty AllowUseScreenKeyboardProperty =
                                DependencyProperty.Register("AllowUseScreenKeyboard", typeof(bool), typeof(SelectCustomerPage),
                                new PropertyMetadata(false));

        public void SetPageData(CustomerEditViewModel customerEditViewModel)
        {
            // The field is assigned before the permission check because that check throws when it
            // is null.
            this.DataContext = _customerEditViewModel = customerEditViewModel;
            AllowUseScreenKeyboard = CheckUseScreenKeyboardPermission();
        }

        protected override void OnLoaded()
        {
            // When there is no customer, the comparison on the nullable UId is false, so the log
            // says no member is selected.
            Logger.Info(LogBuilder.Create(_customerEditViewModel?.PaymentPageViewModel).AddUIBehavior(nameof(SelectCustomerPage), "Loaded")
                .AddMessage($"{(_customerEditViewModel?.Context?.Customer?.UId > 0 ? $"已选择会员：{_customerEditViewModel?.Context?.Customer?.UId}" : "未选择会员")}"));
        }

        protected override void OnUnloaded()
        {
            Logger.Info(LogBuilder.Create(_customerEditViewModel?.PaymentPageViewModel).AddUIBehavior(nameof(SelectCustomerPage), "Unloaded")
                .AddMessage($"{(_customerEditViewModel?.Context?.Customer?.UId > 0 ? $"已选择会员：{_customerEditViewModel?.Context?.Customer?.UId}" : "未选择会员")}"));
            _customerEditViewModel = null;
        }

        /// <summary>
        /// 检查是否有显示虚拟键盘的权限
        /// </summary>
        /// <returns></returns>
        private bool CheckUseScreenKeyboardPermission()
        {
            if (_customerEditViewModel == null)
            {
                throw new InvalidOperationException();
            }
            //判断小键盘
            if (_customerEditViewModel.PaymentPageViewModel.PaymentSettingsViewModel.IsKeyboardEnabled
                && ObjectsContainer.GetObject<ICashierServices>().Authentication(CashierAuthKey.AuthDisplayKeyboard, false))
            {
                return true;
            }
            return false;
        }

        private void CardReader_CustomersChanged(object sender, RoutedEventArgs e)
        {
            if (e is CustomerChangedRoutedEventArgs args)
            {
                _customerEditViewModel.SetCustomers(args.customers, args.usedCustomer);
            }
        }
    }
}
