/*
 * Lists the displayable promotion matches of a checkout response and can apply them all at once.
 * UseAll auto-applies each match not yet ignored and marks those that succeed. It then starts an
 * async checkout and waits, under a loading window, up to 30 seconds for the cart's checkout
 * response. A timeout or any other non-true result aborts the checkout and shows an alert.
 */
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Models;
using PeltaLin.Domain.Events;
using System.Threading;
using System.Windows;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartPromotionMatchListViewModel : Bindable {
		
		private IShoppingcart shoppingcart;
		
		public ShoppingcartPromotionMatchListViewModel(global::PeltaLin.Domain.Objects.IShoppingcart shoppingcart, global::PeltaLin.Domain.Objects.ICheckoutResponseModel checkoutResponse) {
			Init(shoppingcart, checkoutResponse);
		}
		
		public System.Collections.Generic.IEnumerable<ShoppingcartPromotionMatchItemViewModel> PromotionMatchItems {
			get;
			private set;
		}
		
		private void Init(global::PeltaLin.Domain.Objects.IShoppingcart shoppingcart, global::PeltaLin.Domain.Objects.ICheckoutResponseModel checkoutResponse) {
			this.shoppingcart = shoppingcart;
			var promotionMatchs = checkoutResponse?.GetPromotionMatchs();
			// A null response or match list leaves an empty list, so UseAll then applies nothing
			// and shows its alert.
			if(promotionMatchs == null) {
				PromotionMatchItems = new List<ShoppingcartPromotionMatchItemViewModel>();
				return;
			}
			// ToList creates the item view models once, so the Ignore flags set by UseAll persist
			// between enumerations.
			PromotionMatchItems = promotionMatchs.Where(o => o.IsDisplay()).Select(o => new ShoppingcartPromotionMatchItemViewModel(o, shoppingcart)).ToList();
		}
		
		public bool UseAll(nint owner) {
			if (PromotionMatchItems == null)
			{
				return true;
			}

			int autoDiscountCount = 0;
			string lastErrorMessage = string.Empty;
			// The snapshot of unignored items is taken before the loop, which then sets Ignore on
			// the items it applies.
			foreach (ShoppingcartPromotionMatchItemViewModel item in PromotionMatchItems.Where(o => !o.Ignore).ToList())
			{
				PromotionMatch promotionMatch = item.PromotionMatch;
				string errorMessage;
				if (PromotionMatchHandler.AutoDiscount(shoppingcart, promotionMatch, owner, out errorMessage))
				{
					autoDiscountCount++;
					item.Ignore = true;
				}
				else if (!string.IsNullOrEmpty(errorMessage))
				{
					lastErrorMessage = errorMessage;
				}
			}

			// With nothing applied, no checkout runs; the alert shows the last non-empty error, or
			// a localized fallback message when there was none.
			if (autoDiscountCount <= 0)
			{
				IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
				messageController.SetOwner(owner);
				messageController.Alert(string.IsNullOrEmpty(lastErrorMessage) ? LocalizeExtensions.Localize("暂无可一键使用的促销，请逐条点击使用。") : lastErrorMessage, null, null, null);
				return false;
			}

			bool flag;
			using (ManualResetEventSlim checkoutCompletedEvent = new ManualResetEventSlim(false))
			{
				object waitLock = new object();
				// The flag is cleared under the lock after the wait ends, so a late response
				// cannot Set the event once the using block disposes it.
				bool waiting = true;
				EventHandler<ShoppingcartCheckoutResponsedEventArgs> eventHandler = delegate(object sender, ShoppingcartCheckoutResponsedEventArgs args)
				{
					lock (waitLock)
					{
						if (waiting)
						{
							checkoutCompletedEvent.Set();
						}
					}
				};
				// Subscribing before Checkout keeps a fast response from being missed.
				shoppingcart.ShoppingcartCheckoutResponsed += eventHandler;
				bool? flag2;
				try
				{
					shoppingcart.Checkout(ShoppingcartCheckoutMode.AsyncCheckout);
					IMessageController messageController2 = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
					messageController2.SetOwner(owner);
					flag2 = messageController2.LoadingWindow(owner, LocalizeExtensions.Localize("正在应用促销，请稍后..."), () => checkoutCompletedEvent.Wait(TimeSpan.FromSeconds(30.0)), null);
				}
				finally
				{
					shoppingcart.ShoppingcartCheckoutResponsed -= eventHandler;
					object obj = waitLock;
					lock (obj)
					{
						waiting = false;
					}
				}
				bool? flag3 = flag2;
				bool flag4 = true;
				// Only an exact true from the loading window counts, and false or null takes the
				// abort path.
				flag = (((flag3.GetValueOrDefault() == flag4) & (flag3 != null)));
			}

			if (flag)
			{
				return true;
			}

			shoppingcart.AbortCheckout();
			IMessageController messageController3 = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
			messageController3.SetOwner(owner);
			messageController3.Alert(LocalizeExtensions.Localize("促销计算超时，请重试。"), null, null, null);
			return false;
		}
	}
}
