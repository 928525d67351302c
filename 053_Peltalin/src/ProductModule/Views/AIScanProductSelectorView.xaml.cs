/*
 * Hosts the AI scan product selector. The given AiProductSelector is kept and used as DataContext.
 * A shopping cart change handler refreshes the selector's range from the new cart, and a button
 * raises a direct routed event asking a parent to switch to the category selector view.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductModule.Views
{
	/// <summary>
	/// AIScanProductSelectorView.xaml 的交互逻辑
	/// </summary>
	public partial class AIScanProductSelectorView : UserControl
	{
		public AIScanProductSelectorView(AiProductSelector aiProductSelector)
		{
			this.InitializeComponent();

			this.AiProductSelector = aiProductSelector;
			this.DataContext = this.AiProductSelector;

			var shoppingcartChanged = new ShoppingcartChangedEvent();
			shoppingcartChanged.AddEventHandler(RefreshAIBatchRange);
		}

		private AiProductSelector AiProductSelector { get; set; }

		private void RefreshAIBatchRange(ShoppingcartChangedEventArgs args)
		{
			var aiSelector = this.AiProductSelector;
			// A null selector skips the refresh; otherwise the cart from the event args is passed
			// on unchanged.
			if (aiSelector == null) return;

			var shoppingcart = args.Shoppingcart;
			aiSelector.RefreshRange(shoppingcart);
		}

		/// <summary>
		/// Direct routing means only handlers attached to this control itself receive the event.
		/// </summary>
		public static readonly RoutedEvent GotoProductCategroySelectorViewEvent = EventManager.RegisterRoutedEvent("GotoProductCategroySelectorView", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(AIScanProductSelectorView));

		public event RoutedEventHandler GotoProductCategroySelectorView
		{
			add { AddHandler(GotoProductCategroySelectorViewEvent, value); }
			remove { RemoveHandler(GotoProductCategroySelectorViewEvent, value); }
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			this.RaiseEvent(new RoutedEventArgs(GotoProductCategroySelectorViewEvent, this));
		}
	}
}
