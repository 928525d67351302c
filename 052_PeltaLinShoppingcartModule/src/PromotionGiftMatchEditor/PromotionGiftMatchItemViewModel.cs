/*
 * A gift-selection row that keeps a reference to its editor, so that editing the row refreshes the
 * editor's totals and removing it also takes it out of the editor's Items, which raises
 * CollectionChanged and recomputes the totals.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;

namespace PeltaLin.ShoppingcartModule.PromotionGiftMatchEditor
{
	public class PromotionGiftMatchItemViewModel : ShoppingcartItemViewModel
	{
		private PromotionGiftMatchEditorViewModel promotionGiftMatchEditorViewModel;

		public PromotionGiftMatchItemViewModel(V_TicketItem shoppingcartItem, IShoppingcart shoppingcart, PromotionGiftMatchEditorViewModel promotionGiftMatchEditorViewModel) : base(shoppingcartItem, shoppingcart)
		{
			this.promotionGiftMatchEditorViewModel = promotionGiftMatchEditorViewModel;
		}

		/// <summary>
		/// The editor is told after the dialog closes, because an edited quantity does not change
		/// the collection.
		/// </summary>
		public override void OpenItemEditor()
		{
			OpenItemEditor(ShoppingcartCheckoutMode.DEFAULT);
			promotionGiftMatchEditorViewModel.ItemsChanged();
		}

		/// <summary>
		/// The base removal runs first; dropping the row from Items is what CancelItems relies on
		/// to end its loop.
		/// </summary>
		public override void Remove()
		{
			base.Remove();
			promotionGiftMatchEditorViewModel.Items.Remove(this);
		}

		private bool isRequestProductAttribute;
		public bool IsRequestProductAttribute
		{
			get
			{
				return isRequestProductAttribute;
			}
			set
			{
				isRequestProductAttribute = value;
				RaiseNotifyPropertyChanged("IsRequestProductAttribute");
			}
		}
	}
}
