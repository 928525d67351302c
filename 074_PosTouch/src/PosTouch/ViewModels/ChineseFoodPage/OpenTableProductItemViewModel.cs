/*
 * A bindable tile in the open-table product picker that wraps either a product (DishType 0) or a
 * combo group (DishType 1). Its select command passes the wrapped uid to the parent
 * OpenTableProductViewModel, which then sets IsSelected on every tile.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.ComponentModel;
using System.Windows.Media;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class OpenTableProductItemViewModel : Bindable
	{
		public OpenTableProductItemViewModel(Product product, OpenTableProductViewModel openTableProductViewModel)
		{
			this.parentViewModel = openTableProductViewModel;
			this.BelongProduct = product;
			this.Name = product.name;
			// Name, price and cover image are copied once here, so later changes to the product or
			// group do not show on the tile.
			this.SellPrice = AppConvert.ToMoney(this.BelongProduct.sellPrice, false);
			this.ProductCoverSource = ProductImage.GetProductImageSourceWithIndustryVersion(product.path, false, true);
			this.DishType = 0;
		}

		public OpenTableProductItemViewModel(PromotionComboGroup group, OpenTableProductViewModel openTableProductViewModel)
		{
			this.parentViewModel = openTableProductViewModel;
			this.CurrentPromotionComboGroup = group;
			this.Name = group.comboName;
			this.SellPrice = AppConvert.ToMoney(group.comboPrice, false);
			this.ProductCoverSource = ProductImage.GetProductImageSourceWithIndustryVersion(group.defaultImagePath, false, true);
			this.DishType = 1;
		}

		/// <summary>
		/// 0 for a product tile and 1 for a combo tile; SelectCommand and the parent's Refresh both
		/// branch on this value.
		/// </summary>
		public int DishType { get; set; }

		public Product BelongProduct { get; set; }

		/// <summary>
		/// Only product tiles have a spec; combo tiles show an empty string.
		/// </summary>
		public string Spec
		{
			get
			{
				if (this.BelongProduct != null)
				{
					return this.BelongProduct.attribute6;
				}
				return string.Empty;
			}
		}

		public PromotionComboGroup CurrentPromotionComboGroup { get; set; }

		public string Name { get; set; }

		public string SellPrice { get; set; }

		/// <summary>
		/// A product with base unit "bowl" yields " / bowl" to follow the price. Combo tiles and
		/// products without a unit yield an empty string.
		/// </summary>
		public string UnitInfo
		{
			get
			{
				if (this.BelongProduct != null)
				{
					if (string.IsNullOrEmpty(this.BelongProduct.baseUnitName))
					{
						return "";
					}
					return " / " + this.BelongProduct.baseUnitName;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public ImageSource ProductCoverSource { get; set; }

		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				this.isSelected = value;
				base.RaiseNotifyPropertyChanged("IsSelected");
			}
		}

		/// <summary>
		/// A new command is built on each read. It goes through the parent so that all other tiles
		/// are deselected at the same time.
		/// </summary>
		public IViewCommand SelectCommand
		{
			get
			{
				return new ActionCommand(delegate (object obj)
				{
					if (this.DishType == 1)
					{
						this.parentViewModel.Refresh(this.CurrentPromotionComboGroup.uid);
						return;
					}
					this.parentViewModel.Refresh(this.BelongProduct.uId);
				});
			}
		}

		private OpenTableProductViewModel parentViewModel;

		private bool isSelected;
	}
}
