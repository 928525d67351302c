/*
 * Shows a view model's item list above a number keypad. UpdateLocalize relabels the designer's
 * column headers, and RegisterAreas claims one layout area on CurrentPage. ViewBinding fills that
 * area with a Numberboard, which RenderView places in pFooter, then binds the items into pContent
 * and the price-column header to the model. CurrentPage must be assigned before RegisterAreas or
 * ViewBinding runs, since both dereference it without a null check.
 */
using System.Windows.Forms;
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PosTouch.ViewModels.ProductOffice;
using PosTouch.Views.ChildViews.ProductOffice;
using PosTouch.Views.ChildViews.Keyboards;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory {
    public partial class MSEditDomainContentWithKeyboardView : FenreLor.Controls.MetroUserControl, IWinFormLayout {
        public MSEditDomainContentWithKeyboardView()
            : base() {
            InitializeComponent();
            // Runs after InitializeComponent so the designer's fixed font and header texts are
            // replaced by localized versions; in the reverse order the designer values would
            // overwrite them.
            UpdateLocalize();
        }
        /// <summary>
        /// Each header label gets a new 14-pixel Font whose family name passes through Localize,
        /// and every label except listTitle also gets localized text.
        /// </summary>
        private void UpdateLocalize() {
            this.listTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Text = "报损原因".Localize();
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Text = "报损量".Localize();
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Text = "报损单价".Localize();
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Text = "单位".Localize();
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Text = "规格".Localize();
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Text = "报损库存".Localize();
        }

        #region IView 成员

        public IViewLocator ViewLocator { get; set; }

        #endregion

        #region IWinFormView 成员

        public IWinFormPage CurrentPage { get; set; }

        public void RegisterAreas() {
            this.CurrentPage.RegisterArea(this, LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard);
        }
        /// <summary>
        /// The explicit interface implementation forwards the interface's Name to the control's own
        /// Name property.
        /// </summary>
        string IWinFormView.Name {
            get {
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }

        /// <summary>
        /// Only ProductOfficeEditForRetailDomainKeyBoard is handled; any other area name falls
        /// through the switch and nothing is rendered.
        /// </summary>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel) {
            switch (areaName) {
                case LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard:
                    this.DoRenderView(this.pFooter, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel) {
            // A null model leaves the view unbound, and the type check below likewise ignores a
            // model of any other type.
            if(viewModel == null)
                return;
            if (viewModel is EditDomainViewModel) {
                EditDomainViewModel model = (EditDomainViewModel)viewModel;
                // The keypad is rendered through CurrentPage into the area claimed in
                // RegisterAreas, which RenderView maps to pFooter, and it is paired with the
                // model's KeybordViewModel.
                this.CurrentPage.RenderWinFormView(LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard, new Numberboard(""), model.KeybordViewModel);
                // Binds model.Items into the scroll panel's InnerPanel, using MSEditDomainItemView
                // as the item view type.
                this.CreateItemsBinding<MSEditDomainItemView, EditDomainViewModel, EditDomainItemViewModel>(this.pContent.InnerPanel, model, o => o.Items,true);
                // The price-column header set in UpdateLocalize is bound here to the model's
                // PriceTitle property.
                this.CreateBinding(this.lblBuyPrice, "Text", model, model.GetPropertyName(o => o.PriceTitle));
            }
        }

        #endregion
    }
}
