/*
 * Presents a ProductAttribute as a bindable row with name, quantity and sale price. The
 * one-argument constructor takes the quantity from the attribute, or one when it is unset, and
 * chains to the two-argument constructor, which sets Quantity and then derives the rest in Init.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartItemProductAttributeViewModel : Bindable {
		
		private ProductAttribute productAttribute;
		
		private string name;
		
		private decimal quantity;
		
		private decimal salePrice;
		
		public ShoppingcartItemProductAttributeViewModel(global::PeltaLin.Domain.Objects.ProductAttribute productAttribute) : 
				this(productAttribute, productAttribute.quantity ?? decimal.One) {
		}
		
		public ShoppingcartItemProductAttributeViewModel(global::PeltaLin.Domain.Objects.ProductAttribute productAttribute, decimal quantity) {
			this.productAttribute = productAttribute;
			Quantity = quantity;
			Init(productAttribute);
		}
		
		private void Init(global::PeltaLin.Domain.Objects.ProductAttribute productAttribute) {
			Name = productAttribute.attributeName;
			// A discountPrice wins when present; otherwise attributeValue is parsed as the price.
			SalePrice = productAttribute.discountPrice ?? GetSystemPrice(productAttribute);
		}
		
		/// <summary>
		/// A value that doesn't parse as a decimal yields zero, so "12.5" gives 12.5 and
		/// non-numeric text gives 0.
		/// </summary>
		private System.Decimal GetSystemPrice(ProductAttribute productAttribute) {
			decimal num;
			num = default(decimal);
			decimal.TryParse(productAttribute.attributeValue, out num);
			return num;
		}
		
		public string Name {
			get {
				return this.name;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref name, value, nameof(Name));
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
		
		public decimal SalePrice {
			get {
				return this.salePrice;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref salePrice, value, nameof(SalePrice));
			}
		}
	}
}
