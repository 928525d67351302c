/*
 * A shopping card picker window that shows the view model's enabled cards in List1 and its
 * disabled cards in List2.
 */
using PeltaLin.UIKit.Controls;
using System.Linq;
using System.Windows;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectShoppingCardPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectShoppingCardPage : WindowPage
    {
        public SelectShoppingCardPage()
        {
            InitializeComponent();
        }

        public void SetPageData(ShoppingcardPaymentViewModel shoppingcardPaymentViewModel)
        {
            // A null argument leaves the existing DataContext and lists unchanged.
            if (shoppingcardPaymentViewModel is null)
                return;

            this.DataContext = shoppingcardPaymentViewModel;
            // Where is lazy, so each list filters the cards when WPF enumerates it. If
            // ShoppingCards is null, both ItemsSource values become null.
            this.List1.ItemsSource = shoppingcardPaymentViewModel.ShoppingCards?.Where(item => item.Enable);
            this.List2.ItemsSource = shoppingcardPaymentViewModel.ShoppingCards?.Where(item => !item.Enable);
        }

        /// <summary>
        /// Closes the on-screen keyboard each time the event wired to this handler fires.
        /// </summary>
        private void HideScreenKeyboardOnPressEnter(object sender, System.EventArgs e)
        {
            ScreenKeyboard.Close();
        }
    }
}
