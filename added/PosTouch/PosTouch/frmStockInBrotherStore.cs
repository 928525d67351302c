using System;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The Windows Forms entry of the brother-store stock lookup (ProductStockViewModel's F4): when
    /// shown, it opens the stock of ProductUId in the chain's other stores (StockInBrotherStoreView)
    /// as a dialog and closes when that one closes.
    /// </summary>
    public class frmStockInBrotherStore : Form
    {
        public frmStockInBrotherStore()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Opacity = 0;
            StartPosition = FormStartPosition.CenterScreen;
        }

        public long ProductUId { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            using (var view = new Views.StockInBrotherStoreView(new ViewModels.Stock.StockInBrotherStoreViewModel(ProductUId)))
            {
                view.ShowDialogEx();
            }
            Close();
        }
    }
}
