/*
 * Shows at most five of the pay cards marked IsSelected in the
 * ThirdPayMultipleCardPaymentViewModel, plus a More button when there are more. OnLoaded takes the
 * view model from the DataContext, subscribes to UsedPayCardsChanged and fills the list. Each
 * change event rebuilds the list, and OnUnloaded detaches the handler. Opening the popup asks the
 * view model to restore its selected-card info.
 */
using PeltaLin.Domain;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectedPayCardListView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectedPayCardListView : UserControlEx
    {
        private ThirdPayMultipleCardPaymentViewModel _thirdPayMultipleCardPaymentViewModel;
        /// <summary>
        /// Cap on visible cards. With 7 selected, the first 5 are shown and MoreBtn appears; with
        /// exactly 5, all are shown and MoreBtn is collapsed.
        /// </summary>
        private int MAX_PAYCARD_CARD_LIST_COUNT = 5;
        public SelectedPayCardListView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            // If the DataContext is not this view model type, the field becomes null and nothing
            // is subscribed or shown.
            _thirdPayMultipleCardPaymentViewModel = DataContext as ThirdPayMultipleCardPaymentViewModel;
            if (_thirdPayMultipleCardPaymentViewModel != null)
            {
                // Removing the handler before adding it keeps a repeated Loaded from subscribing
                // twice.
                _thirdPayMultipleCardPaymentViewModel.UsedPayCardsChanged -= UsedPayCardsChanged;
                _thirdPayMultipleCardPaymentViewModel.UsedPayCardsChanged += UsedPayCardsChanged;
                RefreshSelectedPayCardsList();
            }
        }

        protected override void OnUnloaded()
        {
            if (_thirdPayMultipleCardPaymentViewModel != null)
            {
                _thirdPayMultipleCardPaymentViewModel.UsedPayCardsChanged -= UsedPayCardsChanged;
            }
        }

        void UsedPayCardsChanged(object sender, EventArgs e)
        {
            RefreshSelectedPayCardsList();
        }

        private void RefreshSelectedPayCardsList()
        {
            if (_thirdPayMultipleCardPaymentViewModel != null)
            {
                // This Where query is lazy: Count runs it once, and the list runs it again
                // whenever it reads ItemsSource, using each card's IsSelected at that moment.
                var selectedPayCards = _thirdPayMultipleCardPaymentViewModel.PayCards.Where(item => item.IsSelected);
                if (selectedPayCards.Count() > MAX_PAYCARD_CARD_LIST_COUNT)
                {
                    SelectedCardsList.ItemsSource = selectedPayCards.Take(MAX_PAYCARD_CARD_LIST_COUNT);
                    MoreBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    SelectedCardsList.ItemsSource = selectedPayCards;
                    MoreBtn.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void PopupOpened(object sender, EventArgs e)
        {
            if (_thirdPayMultipleCardPaymentViewModel != null)
            {
                _thirdPayMultipleCardPaymentViewModel.RestoreSelectedPayCardsInfo();
            }
        }
    }
}
