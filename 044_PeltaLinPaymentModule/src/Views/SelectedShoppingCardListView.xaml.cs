/*
 * Shows the currently selected shopping cards, up to a fixed limit. On load it caches the
 * ShoppingcardPaymentViewModel from DataContext, subscribes to UsedShoppingCardsChanged and
 * refreshes the list. On unload it unsubscribes. Each refresh filters the cards by IsSelected and
 * shows at most five, making MoreBtn visible when there are more. Opening the popup asks the view
 * model to restore its selected-card info.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectedShoppingCardListView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectedShoppingCardListView : UserControlEx
    {
        private ShoppingcardPaymentViewModel _shoppingCardPaymentViewModel;
        /// <summary>
        /// This is the display cap used by RefreshSelectedShoppingCardsList. For example, seven
        /// selected cards show the first five and reveal MoreBtn.
        /// </summary>
        private int MAX_SHOPPING_CARD_LIST_COUNT = 5;
        public SelectedShoppingCardListView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            // Only the DataContext present at load time is cached. A later DataContext change is
            // not followed until the next load.
            _shoppingCardPaymentViewModel = DataContext as ShoppingcardPaymentViewModel;
            if (_shoppingCardPaymentViewModel != null)
            {
                // Removing the handler before adding it keeps repeated loads from attaching it
                // twice.
                _shoppingCardPaymentViewModel.UsedShoppingCardsChanged -= UsedShoppingCardsChanged;
                _shoppingCardPaymentViewModel.UsedShoppingCardsChanged += UsedShoppingCardsChanged;
                RefreshSelectedShoppingCardsList();
            }
        }

        protected override void OnUnloaded()
        {
            if (_shoppingCardPaymentViewModel != null)
            _shoppingCardPaymentViewModel.UsedShoppingCardsChanged -= UsedShoppingCardsChanged;
        }

        private void UsedShoppingCardsChanged(object sender, EventArgs e)
        {
            RefreshSelectedShoppingCardsList();
        }

        private void RefreshSelectedShoppingCardsList()
        {
            if(_shoppingCardPaymentViewModel != null)
            {
                // ToList takes a snapshot, so the displayed items do not change until the next
                // refresh.
                var list = _shoppingCardPaymentViewModel.ShoppingCards.Where(item => item.IsSelected).ToList();
                if (list.Count() > MAX_SHOPPING_CARD_LIST_COUNT)
                {
                    SelectedCardsList.ItemsSource = list.Take(MAX_SHOPPING_CARD_LIST_COUNT).ToList();
                    MoreBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    SelectedCardsList.ItemsSource = list;
                }
            }
        }

        /// <summary>
        /// Called when the popup opens; it calls RestoreSelectedShoppingCardsInfo on the cached
        /// view model, if there is one.
        /// </summary>
        private void PopupOpened(object sender, EventArgs e)
        {
            if (_shoppingCardPaymentViewModel != null)
            {
                _shoppingCardPaymentViewModel.RestoreSelectedShoppingCardsInfo();
            }
        }
    }
}
