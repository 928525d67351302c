/*
 * Builds the tiles for the open-table product picker from configured open-table entries and keeps
 * one selection across them. Each entry resolves to a combo group from
 * GlobalProperty.PromotionComboGroups or to a product from the supplied list. Entries that resolve
 * to nothing are dropped. Refresh is called back by a tile's select command.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class OpenTableProductViewModel : Bindable
	{
		public ObservableCollection<OpenTableProductItemViewModel> OpenTableProductItemViewModels
		{
			get
			{
				return this.openTableProductItemViewModels;
			}
			set
			{
				this.openTableProductItemViewModels = value;
				base.RaiseNotifyPropertyChanged("OpenTableProductItemViewModels");
			}
		}

		/// <summary>
		/// OpenTableProductItemViewModels is never left null: null or empty configuration gives an
		/// empty collection.
		/// </summary>
		public OpenTableProductViewModel(List<Product> products, List<RestaurantOpenTableProduct> openTableProducts)
		{
			if (openTableProducts != null && openTableProducts.Any<RestaurantOpenTableProduct>())
			{
				List<OpenTableProductItemViewModel> list = new List<OpenTableProductItemViewModel>();
				using (List<RestaurantOpenTableProduct>.Enumerator enumerator = openTableProducts.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						RestaurantOpenTableProduct openTableProduct = enumerator.Current;
						int? dishType = openTableProduct.DishType;
						int num = 1;
						// Only a DishType of exactly 1 counts as a combo; null or any other value
						// goes to the product lookup.
						if (dishType.GetValueOrDefault() == num & dishType != null)
						{
							if (GlobalProperty.PromotionComboGroups != null)
							{
								// Combos are matched on the promotion rule uid, and the first
								// match wins. If the global combo list is null, the entry is
								// skipped.
								PromotionComboGroup promotionComboGroup = GlobalProperty.PromotionComboGroups.FirstOrDefault((PromotionComboGroup T) => T.promotionRuleUId == openTableProduct.PromotionRuleUid);
								if (promotionComboGroup != null)
								{
									list.Add(new OpenTableProductItemViewModel(promotionComboGroup, this));
									continue;
								}
								continue;
							}
							continue;
						}
						else
						{
							if (products != null)
							{
								// Products are matched by uid against the supplied list; a null
								// list or a uid with no match adds no tile.
								Product product = products.FirstOrDefault((Product T) => T.uId == openTableProduct.ProductUid);
								if (product != null)
								{
									list.Add(new OpenTableProductItemViewModel(product, this));
								}
							}
						}
					}
				}
				this.OpenTableProductItemViewModels = new ObservableCollection<OpenTableProductItemViewModel>(list);
				return;
			}
			this.OpenTableProductItemViewModels = new ObservableCollection<OpenTableProductItemViewModel>();
		}

		/// <summary>
		/// Marks the tile whose uid equals productUid and clears every other. Combo tiles are
		/// compared by combo group uid and product tiles by product uid. A uid that matches nothing
		/// clears all tiles.
		/// </summary>
		public void Refresh(long productUid)
		{
			foreach (OpenTableProductItemViewModel openTableProductItemViewModel in this.OpenTableProductItemViewModels)
			{
				if (openTableProductItemViewModel.DishType == 1)
				{
					openTableProductItemViewModel.IsSelected = (productUid == openTableProductItemViewModel.CurrentPromotionComboGroup.uid);
				}
				else
				{
					openTableProductItemViewModel.IsSelected = (productUid == openTableProductItemViewModel.BelongProduct.uId);
				}
			}
		}

		private ObservableCollection<OpenTableProductItemViewModel> openTableProductItemViewModels;
	}
}
