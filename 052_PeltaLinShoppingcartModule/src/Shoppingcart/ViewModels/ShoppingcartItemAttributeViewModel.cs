/*
 * Takes a snapshot of a ProductAttribute for display, copying its name, sell price, quantity and
 * subtotal once, with quantity falling back to one when unset.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartItemAttributeViewModel : Bindable {
		
		private string name;
		
		private decimal sellPrice;
		
		private decimal quantity;
		
		private decimal subtotal;
		
		public ShoppingcartItemAttributeViewModel(global::PeltaLin.Domain.Objects.ProductAttribute attribute) {
			// The constructor writes the fields directly, so no change notifications are raised
			// while building; later changes through the setters notify and do not touch the
			// attribute.
			this.name = attribute.attributeName;
			this.sellPrice = attribute.GetSellPrice();
			this.quantity = attribute.quantity ?? decimal.One;
			this.subtotal = attribute.GetSubtotal();
		}
		
		public string Name {
			get {
				return this.name;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref name, value, nameof(Name));
			}
		}
		
		public decimal SellPrice {
			get {
				return this.sellPrice;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref sellPrice, value, nameof(SellPrice));
			}
		}
		
		public decimal Quantity {
			get {
				return this.quantity;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref quantity, value, nameof(Quantity));
			}
		}
		
		public decimal Subtotal {
			get {
				return this.subtotal;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref subtotal, value, nameof(Subtotal));
			}
		}
	}
}
