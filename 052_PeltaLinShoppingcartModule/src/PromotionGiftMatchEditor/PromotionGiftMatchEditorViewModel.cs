/*
 * Backs a dialog where the user picks gift products for a promotion match. Init copies the title,
 * the selection rule and the allowed quantity from the match. Products chosen in the product
 * selector go through the shopping cart, either its item editor or a default-quantity add, and are
 * then wrapped as item view models in Items. Each change to the Items collection, and each item
 * edit reported through ItemsChanged(), recomputes the Quantity and Pieces totals. Those totals
 * drive Ended and the limits that Confirm checks.
 */
namespace PeltaLin.ShoppingcartModule.PromotionGiftMatchEditor
{
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Linq;
	using PeltaLin.Core;
	using PeltaLin.Domain.Objects;
	using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
	using PeltaLin.UIKit;
	using PeltaLin.UIKit.Controls;

	public class PromotionGiftMatchEditorViewModel : Bindable, PeltaLin.Domain.Objects.IProductHandler
	{
		public PromotionGiftMatchEditorViewModel()
		{
			// Only the collection created at field initialisation gets this subscription, so adds
			// and removes on it keep the totals current.
			items.CollectionChanged += OnItemsChanged;
		}

		public IShoppingcart Shoppingcart { get; set; }

		public System.IntPtr WindowHandle { get; set; }

		private string promotionName;
		public string PromotionName
		{
			get
			{
				return promotionName;
			}
			set
			{
				promotionName = value;
				RaiseNotifyPropertyChanged("PromotionName");
			}
		}

		/// <summary>
		/// Always succeeds with an empty message; a missing option quantity becomes zero, which
		/// makes Ended true at once.
		/// </summary>
		public bool Init(cn.dalrerio.peltalin.checkout.vo.PromotionMatch promotionMatch, out string msg)
		{
			msg = string.Empty;

			PromotionName = promotionMatch.GetTitle();
			GiftSelectionRule = promotionMatch.GetSelectionRule();
			OptionQuantity = promotionMatch.GetOptionQuantity() ?? decimal.Zero;
			return true;
		}

		private PeltaLin.Domain.Objects.PromotionProductSelectionRule giftSelectionRule;
		public PeltaLin.Domain.Objects.PromotionProductSelectionRule GiftSelectionRule
		{
			get
			{
				return giftSelectionRule;
			}
			set
			{
				giftSelectionRule = value;
				RaiseNotifyPropertyChanged("GiftSelectionRule");
			}
		}

		private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var items = sender as ObservableCollection<PromotionGiftMatchItemViewModel>;
			ItemsChanged(items);
		}

		/// <summary>
		/// Lets an item recompute the totals after an in-place edit, which raises no
		/// CollectionChanged.
		/// </summary>
		public void ItemsChanged()
		{
			ItemsChanged(items);
		}

		/// <summary>
		/// Totals are plain sums over the items, e.g. item quantities 1 and 2 give Quantity 3; a
		/// null collection leaves the totals unchanged.
		/// </summary>
		public void ItemsChanged(ObservableCollection<PromotionGiftMatchItemViewModel> items)
		{
			if (items != null)
			{
				Pieces = items.Sum(o => o.Pieces);
				Quantity = items.Sum(o => o.Quantity);
			}
		}

		void IProductHandler.OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
		{
			var productSelectedResult = productSelected as ProductSelectedResult;
			if (productSelectedResult != null)
			{
				// Only the first selected product is used.
				var product = productSelectedResult.Products.FirstOrDefault();
				if (product != null)
				{
					var addProductModel = new AddProductModel(product) { Owner = (BaseWindowOwner)WindowHandle };
					Domain.Objects.V_TicketItem shoppingcartItem;
					// With NoPreview, or when the cart asks for the item editor, the item is built
					// with quantity one and shown in the editor; cancelling the editor adds
					// nothing.
					if (entry == Domain.Objects.ProductSelectorEntry.NoPreview || this.Shoppingcart.RequestTicketItemEditor(addProductModel))
					{
						shoppingcartItem = this.Shoppingcart.BuildShoppingcartItem(product, decimal.One);
						if (!this.Shoppingcart.OpenItemEditor(shoppingcartItem, ShoppingcartCheckoutMode.DEFAULT, out shoppingcartItem))
						{
							return;
						}

						Items.Add(new PromotionGiftMatchItemViewModel(shoppingcartItem, this.Shoppingcart, this));
					}
					else
					{
						// Otherwise the cart adds the product at its default quantity, and the
						// item is listed only if that add succeeds.
						if (this.Shoppingcart.AddProductWithDefaultQuantity(addProductModel, ShoppingcartCheckoutMode.DEFAULT, out shoppingcartItem))
						{
							Items.Add(new PromotionGiftMatchItemViewModel(shoppingcartItem, this.Shoppingcart, this));
						}
					}
				}
			}
		}

		void IProductHandler.OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
		{
		}

		bool IProductHandler.OnSearchKeyChanged(string keyword)
		{
			return false;
		}

		/// <summary>
		/// The over-limit check runs before the empty check, e.g. OptionQuantity 2 and Quantity 3
		/// fail with an excess of 1; when Quantity is zero, the first check cannot fail, so the
		/// empty check decides.
		/// </summary>
		internal virtual bool Confirm(out string msg)
		{
			if (OptionQuantity < Quantity)
			{
				msg = string.Format("选择超出{0}件商品!".Localize(), Quantity - OptionQuantity);
				return false;
			}

			if (Quantity == decimal.Zero)
			{
				msg = "请选择商品!".Localize();
				return false;
			}

			msg = string.Empty;
			return true;
		}

		private ObservableCollection<PromotionGiftMatchItemViewModel> items = new ObservableCollection<PromotionGiftMatchItemViewModel>();
		public ObservableCollection<PromotionGiftMatchItemViewModel> Items
		{
			get
			{
				return items;
			}
			set
			{
				items = value;
				RaiseNotifyPropertyChanged("Items");
			}
		}

		/// <summary>
		/// Repeatedly takes the first item rather than enumerating, since each item's Remove
		/// deletes itself from Items, so the loop ends when the collection is empty.
		/// </summary>
		public void CancelItems()
		{
			PromotionGiftMatchItemViewModel promotionGiftMatchItemViewModel;

			while ((promotionGiftMatchItemViewModel = Items.FirstOrDefault()) != null)
			{
				promotionGiftMatchItemViewModel.Remove();
			}
		}

		/// <summary>
		/// Ended depends on this value, so its setter also raises the Ended notification.
		/// </summary>
		private decimal optionQuantity;
		public decimal OptionQuantity
		{
			get
			{
				return optionQuantity;
			}
			set
			{
				optionQuantity = value;
				RaiseNotifyPropertyChanged("OptionQuantity");
				RaiseNotifyPropertyChanged("Ended");
			}
		}

		private decimal onceRedemptionQuantity;
		public decimal OnceRedemptionQuantity
		{
			get
			{
				return onceRedemptionQuantity;
			}
			set
			{
				onceRedemptionQuantity = value;
				RaiseNotifyPropertyChanged("OnceRedemptionQuantity");
			}
		}

		/// <summary>
		/// Summed from the items in ItemsChanged; its setter also raises Ended.
		/// </summary>
		private decimal quantity;
		public decimal Quantity
		{
			get
			{
				return quantity;
			}
			set
			{
				quantity = value;
				RaiseNotifyPropertyChanged("Quantity");
				RaiseNotifyPropertyChanged("Ended");
			}
		}

		/// <summary>
		/// True once the summed quantity reaches the allowed quantity.
		/// </summary>
		public bool Ended
		{
			get
			{
				return quantity >= OptionQuantity;
			}
		}

		private decimal pieces;
		public decimal Pieces
		{
			get
			{
				return pieces;
			}
			set
			{
				pieces = value;
				RaiseNotifyPropertyChanged("Pieces");
			}
		}
	}
}
