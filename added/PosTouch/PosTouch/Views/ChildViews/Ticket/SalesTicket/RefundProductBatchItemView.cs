/*
 * Shows one batch as a 60-pixel row of fixed columns bound to a RefundProductBatchItemViewModel:
 * six labels display the batch's values, and the refund-quantity box is the only input, bound back
 * so what the cashier types reaches the view model.
 */
using System.Drawing;
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
    /// <summary>
    /// One batch of the batch picker (RefundProductBatchView): batch number, production date, expiry date, shelf
    /// life, refundable quantity, supplier and the refund quantity the cashier types, in the columns of the
    /// picker's header.
    /// </summary>
    public class RefundProductBatchItemView : MetroPanel, IWinFormView
    {
        private MetroLabel lblBatchNo;
        private MetroLabel lblProductionDate;
        private MetroLabel lblExpiryDate;
        private MetroLabel lblShelfLife;
        private MetroLabel lblRefundableQuantity;
        private MetroLabel lblSupplier;
        private MetroTextBox txtRefundQuantity;

        public RefundProductBatchItemView()
        {
            // Each column is an x position and a width on the row, with a gap between neighbours:
            // the batch number spans 88 to 278 and the production date starts at 284. The label
            // height of 59 keeps the 1-pixel bottom border of the 60-pixel row visible.
            lblBatchNo = NewLabel(88, 190);
            lblProductionDate = NewLabel(284, 115);
            lblExpiryDate = NewLabel(402, 95);
            lblShelfLife = NewLabel(501, 60);
            lblRefundableQuantity = NewLabel(566, 115);
            lblSupplier = NewLabel(686, 195);
            txtRefundQuantity = new MetroTextBox
            {
                Location = new Point(889, 13),
                Size = new Size(100, 35),
                Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel),
                TextAlign = HorizontalAlignment.Right
            };
            // Layout is suspended while the seven controls are added and the row is sized, then
            // resumed without forcing a layout pass.
            SuspendLayout();
            Controls.Add(lblBatchNo);
            Controls.Add(lblProductionDate);
            Controls.Add(lblExpiryDate);
            Controls.Add(lblShelfLife);
            Controls.Add(lblRefundableQuantity);
            Controls.Add(lblSupplier);
            Controls.Add(txtRefundQuantity);
            Border = new Padding(0, 0, 0, 1);
            Size = new Size(1024, 60);
            Style = "WhiteAccentColor";
            ResumeLayout(false);
        }

        private static MetroLabel NewLabel(int x, int width)
        {
            return new MetroLabel
            {
                Location = new Point(x, 0),
                Size = new Size(width, 59),
                AutoEllipsis = true,
                Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, 134),
                TextAlign = ContentAlignment.MiddleLeft
            };
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            var item = viewModel as RefundProductBatchItemViewModel;
            // Any other view model leaves the row unbound and its labels empty.
            if (item == null) return;
            this.CreateBinding(lblBatchNo, "Text", item, item.GetPropertyName(o => o.BatchNo));
            this.CreateBinding(lblProductionDate, "Text", item, item.GetPropertyName(o => o.ProductionDate));
            this.CreateBinding(lblExpiryDate, "Text", item, item.GetPropertyName(o => o.ExpiryDate));
            this.CreateBinding(lblShelfLife, "Text", item, item.GetPropertyName(o => o.ShelfLife));
            this.CreateBinding(lblRefundableQuantity, "Text", item, item.GetPropertyName(o => o.RefundableQuantity));
            this.CreateBinding(lblSupplier, "Text", item, item.GetPropertyName(o => o.SupplierName));
            // Only this binding is created with isDataSourceUpdate, so the quantity is the one
            // column written back; the other columns only display.
            this.CreateBinding(txtRefundQuantity, "Text", item, item.GetPropertyName(o => o.RefundQuantity), isDataSourceUpdate: true);
        }
    }
}
