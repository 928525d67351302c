/*
 * Code-behind for the common-product window. On load, it shows the loading indicator while the
 * category view model fills its data, then hides it. The title-bar back button closes the window,
 * and a help button shows a localized hint about sorting common products.
 */
using PeltaLin.CommonProductModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CommonProductModule.Views
{
    /// <summary>
    /// CommonProductPage.xaml 的交互逻辑
    /// </summary>
    public partial class CommonProductPage : WindowPage
    {
        public CommonProductPage()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            // Data loads only when the DataContext is a CommonProductViewModel. Otherwise the page
            // loads empty.
            if (this.DataContext is CommonProductViewModel)
            {
                CommonProductViewModel vm =this.DataContext as CommonProductViewModel;
                this.loading.Visibility = Visibility.Visible;
                vm.CategoryViewModel.InitData();
                this.loading.Visibility = Visibility.Collapsed;
            }
            base.OnLoaded();
        }
        private void TitleBar_Back(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var controller = InstanceFactory.Current.GetInstance<IMessageController>();
            // The alert is owned by this window, so it appears over it.
            controller.SetOwner(this);
            controller.Alert(LocalizeExtensions.Localize("双击常点商品，输入序号进行排序"),null,null,null);
        }
    }
}
