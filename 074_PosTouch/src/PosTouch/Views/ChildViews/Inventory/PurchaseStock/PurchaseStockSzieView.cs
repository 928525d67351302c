/*
 * Shows one product size as a row, with a size label beside a stock text box. ViewBinding binds
 * both to a ProductSize model.
 */
using System.Drawing;
using System.Windows.Forms;
using FenreLor;
using PeltaLin;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.Inventory.PurchaseStock
{
    public partial class PurchaseStockSzieView : FenreLor.Controls.MetroPanel, IWinFormView
    {
        public PurchaseStockSzieView()
        {
            InitializeComponent();
            this.UpdateLocalize();
            // The row's left and right anchors let it stretch with its container. The inner panel
            // and text box carry the same anchors, so the stock field widens as well.
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        private void UpdateLocalize()
        {
            this.txtStock.Font = new System.Drawing.Font("微软雅黑".Localize(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labSize.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        }

        #region IWinFormView Members

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null model, or any other type, leaves the row unbound.
            if (viewModel != null && viewModel is PosTouch.ViewModels.Inventory.ProductSize)
            {
                PosTouch.ViewModels.Inventory.ProductSize tempViewModel = viewModel as PosTouch.ViewModels.Inventory.ProductSize;
                this.CreateBinding(labSize, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.SizeTxt));
                // Shows InStock with at most two decimals, e.g. 12.5 as "12.5" and 3 as "3". Edits
                // are written back as the text changes.
                this.CreateBinding(txtStock, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.InStock), true, DataSourceUpdateMode.OnPropertyChanged, null, "0.##");
            }
        }

        #endregion
    }
}
