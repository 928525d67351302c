using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The place of the intelligent recharge entry beside the privilege cards button of the payment
    /// page's navigation buttons (held in no part; named by NavigationButtonsView, which only lays the
    /// two out by their visibility). No part holds the entry's content, so it stays collapsed and empty
    /// until content is put in it.
    /// </summary>
    public class ShowIntelligenceRechargeView : ContentControl
    {
        public ShowIntelligenceRechargeView()
        {
            Visibility = Visibility.Collapsed;
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            Visibility = newContent != null ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
