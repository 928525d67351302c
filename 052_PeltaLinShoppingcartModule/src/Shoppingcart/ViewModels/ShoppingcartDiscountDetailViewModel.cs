/*
 * Keeps a read-only list of discount rows and the discount totals in step with the cart's checkout
 * results. UpdateShoppingcart subscribes to ShoppingcartCheckoutResponsed through a weak event,
 * and each response runs RefreshShoppingcartDiscountDetails. That method filters the discount
 * items, sets DiscountSubtotal, CouponCount and OrderOriginalAmount, then rebuilds the row view
 * models inside PeltalinApplication.Invoke. Rows call DisableDiscount, which needs
 * UpdateShoppingcart to have supplied a cart first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartDiscountDetailViewModel : Bindable {
		
		private IShoppingcart _shoppingcart;
		
		/// <summary>
		/// One delegate instance is kept so that RemoveHandler receives the same delegate that
		/// AddHandler registered.
		/// </summary>
		private EventHandler<ShoppingcartCheckoutResponsedEventArgs> _shoppingcartCheckoutResponsedHandler;
		
		private ObservableCollection<ShoppingcartDiscountDetailItemViewModel> _shoppingcartDiscountDetails;
		
		private decimal _discountSubtotal;

		public decimal _orderOriginalAmount;
		
		private int pieces;

		private int _couponCount;
		
		public ShoppingcartDiscountDetailViewModel() {
			_shoppingcartCheckoutResponsedHandler = _shoppingcart_ShoppingcartCheckoutResponsed;
			_shoppingcartDiscountDetails = new ObservableCollection<ShoppingcartDiscountDetailItemViewModel>();
			// Outside code sees only the read-only wrapper, and rows change solely through the
			// private collection behind it.
			ShoppingcartDiscountDetails = new ReadOnlyObservableCollection<ShoppingcartDiscountDetailItemViewModel>(_shoppingcartDiscountDetails);
		}
		
		internal void UpdateShoppingcart(global::PeltaLin.Domain.Objects.IShoppingcart shoppingcart) {
			if (_shoppingcart != null) {
				WeakEventManager<IShoppingcart, ShoppingcartCheckoutResponsedEventArgs>.RemoveHandler(_shoppingcart, "ShoppingcartCheckoutResponsed", _shoppingcartCheckoutResponsedHandler);
			}
			_shoppingcart = shoppingcart;
			// Removing first keeps repeated calls with the same cart from adding duplicate
			// handlers. The handler on an earlier cart is removed as well.
			WeakEventManager<IShoppingcart, ShoppingcartCheckoutResponsedEventArgs>.RemoveHandler(shoppingcart, "ShoppingcartCheckoutResponsed", _shoppingcartCheckoutResponsedHandler);
			WeakEventManager<IShoppingcart, ShoppingcartCheckoutResponsedEventArgs>.AddHandler(shoppingcart, "ShoppingcartCheckoutResponsed", _shoppingcartCheckoutResponsedHandler);
		}
		
		private void _shoppingcart_ShoppingcartCheckoutResponsed(object sender, ShoppingcartCheckoutResponsedEventArgs e) {
			RefreshShoppingcartDiscountDetails(e.CheckoutResponse);
		}
		
		public System.Collections.ObjectModel.ReadOnlyObservableCollection<ShoppingcartDiscountDetailItemViewModel> ShoppingcartDiscountDetails {
			get;
		}
		
		public decimal DiscountSubtotal {
			get {
				return _discountSubtotal;
			}
			set {
				_discountSubtotal = value;
				RaiseNotifyPropertyChanged(nameof(DiscountSubtotal));
			}
		}
		
		public decimal OrderOriginalAmount {
			get {
				return _orderOriginalAmount;
			}
			set {
				_orderOriginalAmount = value;
				RaiseNotifyPropertyChanged(nameof(OrderOriginalAmount));
			}
		}
		
		public int Pieces {
			get {
				return pieces;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref pieces, value, nameof(Pieces));
			}
		}
		
		public int CouponCount {
			get {
				return _couponCount;
			}
			set {
				_couponCount = value;
				RaiseNotifyPropertyChanged(nameof(CouponCount));
			}
		}
		
		internal void RefreshShoppingcartDiscountDetails(global::PeltaLin.Domain.Objects.ICheckoutResponseModel checkoutResponse) {
			var displayItems = new global::System.Collections.Generic.List<global::cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem>();
			if (checkoutResponse != null)
			{
				var all = checkoutResponse.GetDiscountItems()?.ToList() ??
				          new global::System.Collections.Generic.List<cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem>();
				foreach (var discountDisplayItem in all)
				{
					// An item is dropped only when it is a manual order amount and its
					// DiscountMoney is zero, so a manual amount of 10, or any other kind of item,
					// is kept.
					if (discountDisplayItem.DiscountMoney != decimal.Zero || !discountDisplayItem.IsManualOrderAmount())
					{
						displayItems.Add(discountDisplayItem);
					}
				}
				// A null response leaves OrderOriginalAmount unchanged, while the subtotal, the
				// coupon count and the rows below are reset to zero or empty.
				OrderOriginalAmount = checkoutResponse.GetOriginalAmount();
			}
			// The sum is taken without the sign flip the rows use, so items of 5 and 3 give a
			// subtotal of 8 while the rows show -5 and -3.
			DiscountSubtotal = displayItems.Sum(o => o.DiscountMoney);
			// This counts coupon uses, not coupon items: a coupon used twice plus another used
			// once gives 3.
			CouponCount = displayItems.Where(o => o.IsCoupon).Sum(o => o.UsedTimes);
			RefreshShoppingcartDiscountDetails(displayItems);
		}
		
		internal void DisableDiscount(global::cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem) {
			_shoppingcart.SetDisableDiscountItem(discountDisplayItem);
		}
		
		private void RefreshShoppingcartDiscountDetails(global::System.Collections.Generic.List<global::cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem> discountItems) {
			PeltalinApplication.Invoke(delegate {
				// Every refresh discards the old rows and builds new ones, so no row outlives a
				// checkout response.
				_shoppingcartDiscountDetails.Clear();
				if ((discountItems != null) && discountItems.Any()) {
					discountItems.ForEach(delegate (global::cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem o) {
						_shoppingcartDiscountDetails.Add(new ShoppingcartDiscountDetailItemViewModel(this, o));
					});
				}
			});
		}
	}
}
