/*
 * Builds a 696x640 touch view with a row of column labels, a scrollable item list and a footer
 * panel, then replaces the designer's label fonts and texts with localized ones. The page calls
 * RegisterAreas to make this control host the keyboard area, and RenderView sends any view
 * rendered there into pFooter. ViewBinding, given an EditDomainViewModel, renders a number
 * keyboard into that area and binds the model's Items into the list. CurrentPage must be set
 * before RegisterAreas or ViewBinding runs.
 */
using PeltaLin;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PosTouch.Views.ChildViews.Keyboards;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Request
{
    public partial class MSEditDomainContentWithKeyboardView : MetroUserControl, IWinFormLayout, IWinFormView
    {
        public MSEditDomainContentWithKeyboardView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the labels are created there and this call
            // overwrites their designer fonts and texts.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            // The font family name is passed through Localize too, so localization can change the
            // face; size and style stay as in the designer.
            listTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

            metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel6.Text = "备注".Localize();

            metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel5.Text = "订货量".Localize();

            lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblBuyPrice.Text = "订货价".Localize();

            metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel3.Text = "单位".Localize();

            metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            metroLabel1.Text = "规格".Localize();
        }

        #region IWinFormLayout
        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Only the keyboard area is handled; any other area name is ignored.
            switch (areaName)
            {
                case LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard:
                    this.DoRenderView(pFooter, view, viewModel);
                    break;
            }
        }
        #endregion

        #region IWinFormView
        public void ViewBinding(object viewModel)
        {
            // A null or any other view model type leaves the view unbound.
            if (viewModel == null) return;
            if (viewModel is EditDomainViewModel)
            {
                EditDomainViewModel editDomainViewModel = (EditDomainViewModel)viewModel;
                // The keyboard goes to the area registered in RegisterAreas, which RenderView maps
                // to pFooter.
                CurrentPage.RenderWinFormView(LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard, new Numberboard(""),
                    editDomainViewModel.KeybordViewModel);
                // Each element of Items gets an MSEditDomainItemView inside the scrollable panel's
                // inner panel.
                this.CreateItemsBinding<MSEditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(pContent.InnerPanel,
                    editDomainViewModel,
                    o => o.Items,
                    true);
            }
        }
        #endregion
    }
}
