/*
 * Shows a promotion combo package as one cart row whose name, prices, quantity and subtotals come
 * from the package, with each group ticket item wrapped in a child ShoppingcartItemViewModel.
 * Adding, removing and editing act on the whole package through the cart's combo-group calls,
 * keyed by the package's GroupBatchUId and PromotionComboGroupUId, and a failure with a non-empty
 * message is shown as an alert. Before a quantity change, the last child's cart item becomes the
 * cart's selection. UpdateShoppingcart must reach the children too, since each child holds its own
 * cart reference.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels {
	
	public class ShoppingcartComboGroupItemViewModel : ShoppingcartItemViewModel {
		
		private TicketItemPackage _package;
		
		private bool isAddingOneUnit;
		
		private IEnumerable<ShoppingcartItemViewModel> items;
		
		public ShoppingcartComboGroupItemViewModel(global::PeltaLin.Domain.Objects.TicketItemPackage package, System.Collections.Generic.IEnumerable<global::PeltaLin.Domain.Objects.V_TicketItem> groupItems, global::PeltaLin.Domain.Objects.IShoppingcart shoppingcart, global::PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels.ShoppingcartViewModel shoppingcartViewModel) : 
				base(shoppingcart, shoppingcartViewModel) {
			_package = package;
			Name = package.Name;
			// Both prices fall back to zero when the package has no SellPrice, and Quantity falls
			// back to one.
			SystemPrice = package.SellPrice ?? global::System.Decimal.Zero;
			SalePrice = package.SellPrice ?? global::System.Decimal.Zero;
			Quantity = package.Qty ?? global::System.Decimal.One;
			// Subtotal and OriginalSubtotal start equal, so the row begins with no difference
			// between them.
			Subtotal = package.Price;
			OriginalSubtotal = package.Price;
			this.Remark = string.Empty;
			// The children go into a List because AddItem later casts items to List, so a value
			// set through Items must also be a List for AddItem to work.
			var list = new List<ShoppingcartItemViewModel>();
			foreach (V_TicketItem groupItem in groupItems)
			{
				list.Add(new ShoppingcartItemViewModel(groupItem, shoppingcart));
			}

			items = list;
		}
		
		public System.Collections.Generic.IEnumerable<ShoppingcartItemViewModel> Items {
			get {
				return this.items;
			}
			set {
				this.RaiseNotifyPropertyChanged(ref items, value, "Items");
			}
		}

		/// <summary>
		/// With no children, LastOrDefault yields null and the cart is asked to select null.
		/// </summary>
		protected override void SetShoppingcartSelectedItem() {
			if (shoppingcart != null) {
				var item = Items.LastOrDefault();
				shoppingcart.SetSelectedItem(item?.shoppingcartItem);
			}
		}
		
		internal protected override void UpdateShoppingcart(global::PeltaLin.Domain.Objects.IShoppingcart shoppingcart) {
			this.shoppingcart = shoppingcart;
			if (items != null) {
				foreach (ShoppingcartItemViewModel item in items) {
					item.UpdateShoppingcart(shoppingcart);
				}
			}
		}

		internal void AddItem(V_TicketItem item)
		{
			if (items == null)
			{
				items = new List<ShoppingcartItemViewModel>();
			}
			((List<ShoppingcartItemViewModel>)items).Add(new ShoppingcartItemViewModel(item, shoppingcart));
		}

		public override void OnRemoveOneUnit(nint owner) {
			SetShoppingcartSelectedItem();
			if (shoppingcart != null)
			{
				RemovePromotionComboGroupModel model = new RemovePromotionComboGroupModel
				{
					GroupBatchUId = _package.GroupBatchUId,
					PromotionComboGroupUid = _package.PromotionComboGroupUId,
					OwnerHandle = owner
				};

				string errorMessage;
				if (!shoppingcart.DecreaseQuantityPromotionComboGroup(model, System.Decimal.One, ShoppingcartCheckoutMode.AsyncCheckout, out errorMessage) && !string.IsNullOrEmpty(errorMessage))
				{
					InstanceFactory.Current.GetInstance<IMessageController>(null, false, null).Alert(errorMessage, null, null, null);
				}
			}
		}

		/// <summary>
		/// The flag makes a call that arrives while an increase is still running return at once,
		/// and finally clears it even if the cart call throws.
		/// </summary>
		public override void OnAddOneUnit(nint owner) {
			if (!isAddingOneUnit)
			{
				isAddingOneUnit = true;
				try
				{
					SetShoppingcartSelectedItem();
					if (shoppingcart != null)
					{
						ModifyPromotionComboGroupModel model = new ModifyPromotionComboGroupModel
						{
							PromotionComboGroupUid = _package.PromotionComboGroupUId,
							GroupBatchUId = _package.GroupBatchUId,
							OwnerHandle = owner
						};

						string errorMessage;
						if (!shoppingcart.IncreaseQuantityPromotionComboGroup(model, System.Decimal.One, ShoppingcartCheckoutMode.AsyncCheckout, out errorMessage) && !string.IsNullOrEmpty(errorMessage))
						{
							InstanceFactory.Current.GetInstance<IMessageController>(null, false, null).Alert(errorMessage, null, null, null);
						}
					}
				}
				finally
				{
					isAddingOneUnit = false;
				}
			}
		}

		/// <summary>
		/// Unlike the quantity calls, no owner handle is set here and the checkout mode comes from
		/// the caller.
		/// </summary>
		public override void OpenItemEditor(ShoppingcartCheckoutMode checkoutMode)
		{
			ModifyPromotionComboGroupModel model = new ModifyPromotionComboGroupModel
			{
				PromotionComboGroupUid = _package.PromotionComboGroupUId,
				GroupBatchUId = _package.GroupBatchUId,
			};

			string errorMessage;
			if (!shoppingcart.ModifyPromotionComboGroup(model, checkoutMode, out errorMessage) && !string.IsNullOrEmpty(errorMessage))
			{
				InstanceFactory.Current.GetInstance<IMessageController>(null, false, null).Alert(errorMessage, null, null, null);
			}
		}
	}
}
