/*
 * Passes product picks and search text from a category product selector into an appointment detail
 * view model. OnSelected adds a promotion combo group or a plain product to that view model.
 * OnSearchKeyChanged puts the selector into search mode and reloads the first page of results. It
 * does nothing until SelectorViewModel has been assigned, because the constructor does not set it.
 */
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
	class AppointmentDetailProductInput : IProductInput
	{
		private readonly AppointmentDetailViewModel appointmentDetailViewModel;

		public CategoryProductSelectorViewModel SelectorViewModel
		{
			get;
			set;
		}


		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="appointmentDetailViewModel"></param>
		public AppointmentDetailProductInput(AppointmentDetailViewModel appointmentDetailViewModel)
		{
			this.appointmentDetailViewModel = appointmentDetailViewModel;
		}

		public void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode)
		{
			// Either null ends the call silently, so no selection reaches the detail view model.
			if (appointmentDetailViewModel == null || productNode == null) return;

			PromotionComboGroupViewModel promotionComboGroup = productNode as PromotionComboGroupViewModel;
			// The combo group check runs before the Product check, so a combo node is always added
			// as a group, never as a single product.
			if (promotionComboGroup != null)
			{
				appointmentDetailViewModel.AddSelectedPromotionComboGroup(promotionComboGroup.Group);
				return;
			}

			if (productNode.Product == null)
			{
				return;
			}
			appointmentDetailViewModel.AddSelectedProduct(productNode.Product);
		}


		/// <summary>
		/// 搜索
		/// </summary>
		/// <param name="keyword"></param>
		public void OnSearchKeyChanged(string keyword)
		{
			if (SelectorViewModel == null) return;
			SelectorViewModel.UseSearchMode = true;
			SelectorViewModel.SearchKey = keyword;
			if (SelectorViewModel.SearchProducts != null)
			{
				// Going back to page 1 stops a new keyword from opening on the page number left by
				// the previous search.
				SelectorViewModel.SearchProducts.CurrentPageNum = 1;
				SelectorViewModel.SearchProducts.Refresh(false);
			}
		}

		/// <summary>
		/// 当输入为空时的回调
		/// </summary>
		public void OnNullBarcodeSelected()
		{
		}

		public CategoryProductSelectorEntry GetEntry()
		{
			return CategoryProductSelectorEntry.MainForm;
		}
	}
}
