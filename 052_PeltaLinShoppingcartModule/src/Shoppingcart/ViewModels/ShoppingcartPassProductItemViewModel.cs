/*
 * Extends the regular cart item row for a timing pass product with a formatted time text and the
 * price of one use.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartPassProductItemViewModel : ShoppingcartItemViewModel {
		
		private V_TimingProduct v_TimingProduct;
		
		private string timeString;
		
		private global::System.Decimal oneTimesPrice;
		
		public ShoppingcartPassProductItemViewModel(global::PeltaLin.Domain.Objects.V_TimingProduct timingProduct, global::PeltaLin.Domain.Objects.V_TicketItem shoppingcartItem, global::PeltaLin.Domain.Objects.IShoppingcart shoppingcart, global::PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels.ShoppingcartViewModel shoppingcartViewModel) : 
				base(shoppingcartItem, shoppingcart, shoppingcartViewModel) {
			v_TimingProduct = timingProduct;
			// The available pass times are used when set, and otherwise the item quantity.
			TimeString = v_TimingProduct.getTimeFormatedString(((System.Decimal)(shoppingcartItem.BuyPassProductAvailableTimes ?? shoppingcartItem.Quantity)));
			// One use costs AtLeastAmount times Discount percent, rounded to cents with midpoints
			// away from zero: 20.1 at 5 gives 1.005, which rounds to 1.01.
			OneTimesPrice = System.Decimal.Round((v_TimingProduct.AtLeastAmount.Value * shoppingcartItem.Discount / ((System.Decimal)(100))), 2, global::System.MidpointRounding.AwayFromZero);
		}
		
		public string TimeString {
			get {
				return this.timeString;
			}
			set {
				timeString = value;
			}
		}
		
		public global::System.Decimal OneTimesPrice {
			get {
				return this.oneTimesPrice;
			}
			set {
				oneTimesPrice = value;
			}
		}
	}
}
