/*
 * Lists the prepaid cards marked as selected in a PrepaidCardPaymentViewModel and rebuilds that
 * list whenever the view model raises UsedPrepaidCardsChanged. The view model is cached on load.
 * It is subscribed then and unsubscribed on unload, and that cached reference is the one each
 * refresh and the popup handler use.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectedPrepaidCardListView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectedPrepaidCardListView : UserControlEx
    {
        private PrepaidCardPaymentViewModel _prepaidCardPaymentViewModel = null;

        public SelectedPrepaidCardListView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            _prepaidCardPaymentViewModel = this.DataContext as PrepaidCardPaymentViewModel;
            if (_prepaidCardPaymentViewModel != null)
            {
                // Removing the handler before adding it keeps a single subscription when Loaded
                // fires more than once. Without this, each change would refresh the list several
                // times.
                _prepaidCardPaymentViewModel.UsedPrepaidCardsChanged -= this.UsedPrepaidCardsChanged;
                _prepaidCardPaymentViewModel.UsedPrepaidCardsChanged += this.UsedPrepaidCardsChanged;

                this.RefreshSelectedPrepaidCardsList();
            }
        }

        protected override void OnUnloaded()
        {
            if (_prepaidCardPaymentViewModel != null)
            {
                _prepaidCardPaymentViewModel.UsedPrepaidCardsChanged -= this.UsedPrepaidCardsChanged;
            }
        }

        private void UsedPrepaidCardsChanged(object sender, EventArgs e)
        {
            this.RefreshSelectedPrepaidCardsList();
        }

        private void RefreshSelectedPrepaidCardsList()
        {
            if (_prepaidCardPaymentViewModel != null)
            {
                // ItemsSource gets a new filtered list each time, so a card's selection change
                // appears only after the event fires or the control reloads.
                var result = _prepaidCardPaymentViewModel.PrepaidCards.Where(item => item.IsSelected).ToList();
                this.SelectedCardsList.ItemsSource = result;
            }
        }

        private void PopupOpened(object sender, EventArgs e)
        {
            if (_prepaidCardPaymentViewModel != null)
            {
                _prepaidCardPaymentViewModel.RestoreSelectedPrepaidCardsInfo();
            }
        }
    }
}
