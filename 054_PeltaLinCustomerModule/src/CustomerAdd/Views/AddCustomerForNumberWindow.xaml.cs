/*
 * Page for adding a customer by phone number, bound to the AddCustomerViewModel passed in. After
 * load, the view model gets the page's navigation service, and unloading releases the SMS
 * validation code. A successful send moves focus to the code box. The add button opens
 * AddCustomerPage as a child window and closes this page when that child reports a true
 * DialogResult. A second template selector picks the sub-content template from the industry
 * versions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.CustomerModule.CustomerAdd.Views
{
    /// <summary>
    /// 根据手机号新增客户
    /// </summary>
    public partial class AddCustomerForNumberWindow : WindowPage
    {
        AddCustomerViewModel addCustomerViewModel;

        /// <summary>
        /// With this constructor addCustomerViewModel stays null, so the load, unload and send-code
        /// handlers do nothing with a view model.
        /// </summary>
        public AddCustomerForNumberWindow()
        {
            InitializeComponent();
        }

        public AddCustomerForNumberWindow(AddCustomerViewModel model)
        {
            InitializeComponent();
            addCustomerViewModel = model;
            this.DataContext = addCustomerViewModel;
        }

        protected override void OnLoaded()
        {
            if (addCustomerViewModel is not null)
            {
                addCustomerViewModel.navigationWindowService = this.NavigationWindowService;
            }
        }

        protected override void OnUnloaded()
        {
            if (addCustomerViewModel is not null)
            {
                // Called on each unload while a view model is held, before the base handler runs.
                addCustomerViewModel.ReleaseSmsValidateCode();
            }

            base.OnUnloaded();
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            if (popup.IsOpen == false)
            {
                popup.IsOpen = true;
            }
        }

        private void TitleBar_Back(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void btnSendSmsValidateCode_Click(object sender, RoutedEventArgs e)
        {
            if (addCustomerViewModel is not null && addCustomerViewModel.SendSmsValidateCode())
            {
                // Focus is queued on the dispatcher instead of set at once, so it runs after the
                // current click handling has finished.
                txtSmsValidateCode.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var focusSuccess = txtSmsValidateCode.Focus();
                    System.Windows.Input.Keyboard.Focus(txtSmsValidateCode);
                }));
            }
        }

        private void btnAddCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is AddCustomerViewModel)
            {
                // AddCustomerPage receives this same view model instance, so both pages work on
                // one object.
                AddCustomerPage pg = new AddCustomerPage((this.DataContext as AddCustomerViewModel));
                INavigationWindowService? subPage;

                //使用“编辑客户”界面
                this.NavigationWindowService.ShowChildWindow(pg, true, out subPage);
                // Only a child whose DialogResult is true closes this page. A null service, window
                // or result leaves it open.
                if (subPage is not null && true == subPage.CurrentWindow?.DialogResult)
                {
                    this.CloseWindow();
                }
            }
        }
    }
}


namespace PeltaLin.CustomerModule.CustomerAdd.Views
{
    internal class AddCustomerSubTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public override System.Windows.DataTemplate? SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var param = container as System.Windows.FrameworkElement;

            // The OldPeople second industry version is checked before the industry versions. Any
            // other combination returns null.
            if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.OldPeople)
            {                             
                return param.FindResource("OldPeopleSubContent") as System.Windows.DataTemplate;
            }
            else if (PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby)
            {
                return param.FindResource("MotherAndBabySubContent") as System.Windows.DataTemplate;
            }
            else if (PosClientContext.IndustryVersion == IndustryVersion.Pet)
            {
                return param.FindResource("PetSubContent") as System.Windows.DataTemplate;
            }
            return null;
        }
    }
}
