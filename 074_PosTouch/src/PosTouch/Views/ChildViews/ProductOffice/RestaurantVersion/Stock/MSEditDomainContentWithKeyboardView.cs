/*
 * A stock-count editing panel: a row of column headings sits over a scrolling list of item rows,
 * with a footer area that hosts a number keyboard. The constructor builds the designer controls,
 * then overwrites their heading texts and fonts with localized values. RegisterAreas tells the
 * page about the single keyboard area, and RenderView places views the page renders into that area
 * in the footer. ViewBinding fills both parts from a StockEditDomainViewModel: the keyboard from
 * its keyboard view model and the list from its Items.
 */
using System.Windows.Forms;
using PeltaLin;
using FenreLor.Controls;
using PosTouch.ViewModels.ProductOffice.StockEidtDomain;
using PosTouch.Views.ChildViews.Keyboards;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Stock
{
    public partial class MSEditDomainContentWithKeyboardView : MetroUserControl, IWinFormLayout, IWinFormView, IView, ILayout
    {
        public MSEditDomainContentWithKeyboardView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the localized texts and fonts replace the
            // designer's fixed values rather than being overwritten by them.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            this.listTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Text = "差异数量".Localize();
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Text = "盘点数量".Localize();
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Text = "系统库存".Localize();
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Text = "单位".Localize();
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Text = "规格".Localize();
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Text = "盘点单价".Localize();
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        /// <summary>
        /// CurrentPage must be set before this is called, since it is used without a null check.
        /// </summary>
        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, new[] { LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard });
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Other area names are ignored, so only the keyboard area ever fills pFooter.
            if (areaName == LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard)
            {
                this.DoRenderView(pFooter, view, viewModel);
            }
        }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            // A view model of any other type is ignored, leaving the view unchanged.
            var editViewModel = viewModel as StockEditDomainViewModel;
            if (editViewModel != null)
            {
                CurrentPage.RenderWinFormView(LayoutAreaName.ProductOfficeEditForRetailDomainKeyBoard, new Numberboard(""), editViewModel.KeybordViewModel);
                // Each entry in Items gets an MSEditDomainItemView row inside the scroll panel's
                // inner panel.
                this.CreateItemsBinding<MSEditDomainItemView, StockEditDomainViewModel, StockEditDomainItemViewModel>(pContent.InnerPanel, editViewModel, o => o.Items, true);
            }
        }

        string IWinFormView.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
    }
}
