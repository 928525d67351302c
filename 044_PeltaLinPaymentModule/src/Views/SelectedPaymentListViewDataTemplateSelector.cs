/*
 * Picks the WPF data template for each entry in a selected-payments list. An optional
 * customization object from InstanceFactory is asked first, and any template it returns wins.
 * Otherwise the item's view-model type selects a resource key, resolved from the container's
 * resources, with a record template as the fallback.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule.Views
{
	public class SelectedPaymentListViewDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var models = InstanceFactory.Current.GetInstance<Models.ISelectedPaymentListViewCustomable>(null, true);
			// When no customization exists, or it returns null for this item, the built-in type
			// mapping below decides.
			if (models != null)
			{
				var templateReturn = models.SelectTemplate(item, container);
				if (templateReturn != null)
				{
					return templateReturn;
				}
			}
			// FindResource searches the element's resource tree up through application resources
			// and throws if the key is absent.
			var frameworkElement = container as FrameworkElement;
            // The first matching type returns, so a subclass of a listed view model gets its base
            // type's template unless it is tested earlier.
            if (item is CommonCouponPaymentViewModel)
            {
				//优惠券
                return frameworkElement.FindResource("SelectedCouponListView") as DataTemplate;
            }
            if (item is ShoppingcardPaymentViewModel)
            {
                return frameworkElement.FindResource("SelectedShoppingCardListView") as DataTemplate;
            }
            if (item is PrepaidCardPaymentViewModel)
            {
                return frameworkElement.FindResource("SelectedPrepaidCardListView") as DataTemplate;
            }
            if (item is ThirdPayMultipleCardPaymentViewModel)
            {
                return frameworkElement.FindResource("SelectedPayCardListView") as DataTemplate;
            }
            if (item is PassProductPaymentViewModel)
            {
                return frameworkElement.FindResource("SelectedPassProductPaymentListView") as DataTemplate;
            }
            if (item is PeltaLinPayCouponPaymentViewModel)
            {
                return frameworkElement.FindResource("SelectedPaymentsOfPeltaLinPayCouponListView") as DataTemplate;
            }
            if (item is StoredValueCardPaymentViewModel)
            {
                return frameworkElement.FindResource("SelectedStoredValueCardPaymentListView") as DataTemplate;
            }
            else if (item is PaidPaymentsPaymentViewModel)
            {
                return frameworkElement.FindResource("PaidPaymentsPaymentListView") as DataTemplate;
            }
            else if (item is ChangeOrderPaidPaymentsPaymentViewModel)
            {
                return frameworkElement.FindResource("ChangeOrderPaidPaymentsView") as DataTemplate;
            }
            // Any unmatched item, including null, gets the record template.
            return frameworkElement.FindResource("SelectedRecordPaymentListView") as DataTemplate;
        }
	}
}
