/*
 * Wraps one PromotionMatch with its title for the promotion list. Ignore marks a match the list
 * has already applied, so UseAll skips it, and OnDiscount hands the match, the cart and the owner
 * handle to PromotionMatchHandler.Discount.
 */
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Models;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartPromotionMatchItemViewModel : Bindable {
		
		private IShoppingcart _shoppingcart;
		
		private bool _ignore;
		
		public ShoppingcartPromotionMatchItemViewModel(global::cn.dalrerio.peltalin.checkout.vo.PromotionMatch promotionMatch, global::PeltaLin.Domain.Objects.IShoppingcart shoppingcart) {
			Title = promotionMatch.GetTitle();
			PromotionMatch = promotionMatch;
			_shoppingcart = shoppingcart;
		}
		
		public string Title {
			get;
			set;
		}
		
		public PromotionMatch PromotionMatch {
			get;
			internal set;
		}
		
		public bool Ignore {
			get {
				return _ignore;
			}
			set {
				// Setting Ignore always notifies, even when the value is unchanged.
				_ignore = value;
				RaiseNotifyPropertyChanged(nameof(Ignore));
			}
		}
		
		internal void OnDiscount(nint owner) {
			PromotionMatchHandler.Discount(_shoppingcart, PromotionMatch, owner);
		}
	}
}
