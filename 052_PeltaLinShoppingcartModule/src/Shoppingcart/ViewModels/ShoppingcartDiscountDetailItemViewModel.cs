/*
 * Turns one DiscountDisplayItem into a bindable row of the discount breakdown, holding its display
 * name, its amount with the sign flipped, and a points description. Disabling the discount is
 * handed back to the parent ShoppingcartDiscountDetailViewModel, which passes the item to the
 * cart.
 */
using System;
using System.Windows.Input;
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Core;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartDiscountDetailItemViewModel : Bindable {
		
		private string _name;
		
		private string _description = string.Empty;
		
		private decimal _discountAmount;
		
		private ShoppingcartDiscountDetailViewModel _shoppingcartDiscountDetailViewModel;
		
		public ShoppingcartDiscountDetailItemViewModel(global::PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels.ShoppingcartDiscountDetailViewModel discountDetailViewModel, cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem) {
			DiscountDisplayItem = discountDisplayItem;
			Description = string.Empty;
			_shoppingcartDiscountDetailViewModel = discountDetailViewModel;
			Name = DiscountDisplayItem.DisplayName ?? string.Empty;
			// The amount is negated for display, so a DiscountMoney of 5 shows as -5.
			DiscountAmount = -DiscountDisplayItem.DiscountMoney;
			// The command captures the parent view model, so it acts on whatever cart that parent
			// holds when the command runs.
			DisableDiscountCommand = new ActionCommand(delegate () {
				_shoppingcartDiscountDetailViewModel.DisableDiscount(DiscountDisplayItem);
			});
			ShowEditDialogCommand = new ActionCommand(delegate () {
			});
			// Only items the checkout marks Operable offer the disable action.
			IsSupportDisableDiscount = DiscountDisplayItem.Operable;
			// The description is filled only when points were used: 200 points goes into the {0}
			// slot of the localized template, and otherwise the description stays empty.
			if (DiscountDisplayItem.UsePoint > System.Decimal.Zero) {
				Description = string.Format(LocalizeExtensions.Localize("使用{0}积分"),
					discountDisplayItem.UsePoint);
			}
		}
		
		private DiscountDisplayItem DiscountDisplayItem {
			get;
		}
		
		public string Name {
			get {
				return _name;
			}
			private set {
				_name = value;
				RaiseNotifyPropertyChanged("Name");
			}
		}
		
		public string Description {
			get {
				return _description;
			}
			private set {
				_description = value;
				RaiseNotifyPropertyChanged(nameof(Description));
			}
		}
		
		public decimal DiscountAmount {
			get {
				return _discountAmount;
			}
			private set {
				_discountAmount = value;
				RaiseNotifyPropertyChanged(nameof(DiscountAmount));
			}
		}
		
		public ICommand DisableDiscountCommand {
			get;
		}
		
		public ICommand ShowEditDialogCommand {
			get;
		}
		
		public bool IsSupportDisableDiscount {
			get;
		}
	}
}
