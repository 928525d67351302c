/*
 * Shows one sold line as a 60-pixel row bound to a RefundProductItemViewModel, whose commands
 * handle the row's clicks. Clicking the quantity box runs RefundQuantityClickCommand, and clicking
 * the serial-number column runs TraceCodeCommand. For an IsBatch line the quantity box is
 * read-only and the 选择批次 label is shown; clicking that label runs BatchCommand.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket.SalesTicket
{
    /// <summary>
    /// One row of the refund-by-product list (RefundProductView): name, serial numbers, price, discounted price,
    /// sold quantity and the refund quantity the cashier types, in the columns of the list's header; a line sold
    /// from batches takes its refund quantity from the batch picker.
    /// </summary>
    public class RefundProductItemView : MetroPanel, IWinFormView
    {
        /// <summary>
        /// Kept in a field because the text box's click handler reads it when the box is clicked,
        /// after ViewBinding has returned.
        /// </summary>
        private RefundProductItemViewModel tempViewModel;
        private MetroLabel lblName;
        private MetroLabel lblTraceCode;
        private MetroLabel lblPrice;
        private MetroLabel lblPromotionPrice;
        private MetroLabel lblQuantity;
        private MetroTextBox txtRefundQuantity;
        private MetroLabel lblEditBatch;

        public RefundProductItemView()
        {
            lblName = NewLabel(20, 220);
            lblTraceCode = NewLabel(250, 140);
            lblPrice = NewLabel(400, 140);
            lblPromotionPrice = NewLabel(550, 140);
            lblQuantity = NewLabel(700, 90);
            // The batch label sits right of the quantity box, at x 920, and is hidden by default.
            // A row that is never bound, or is bound to a non-batch line, therefore shows no batch
            // link.
            lblEditBatch = NewLabel(920, 90);
            lblEditBatch.Text = "选择批次".Localize();
            lblEditBatch.Visible = false;
            txtRefundQuantity = new MetroTextBox
            {
                Location = new Point(800, 13),
                Size = new Size(100, 35),
                Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel),
                TextAlign = HorizontalAlignment.Right
            };
            SuspendLayout();
            Controls.Add(lblName);
            Controls.Add(lblTraceCode);
            Controls.Add(lblPrice);
            Controls.Add(lblPromotionPrice);
            Controls.Add(lblQuantity);
            Controls.Add(txtRefundQuantity);
            Controls.Add(lblEditBatch);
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
            tempViewModel = viewModel as RefundProductItemViewModel;
            if (tempViewModel == null) return;

            // Runs RefundQuantityClickCommand with a null parameter; the click still fires when
            // the box is read-only for a batch line.
            txtRefundQuantity.Click += (sender, e) => ViewCommandExecutor.RunCommand(tempViewModel.RefundQuantityClickCommand, null);
            this.CreateBinding(lblName, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Name));
            this.CreateBinding(lblTraceCode, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.TraceCodeString));
            this.CreateBinding(lblPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.SellPrice));
            this.CreateBinding(lblPromotionPrice, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.PromotionPrice));
            this.CreateBinding(lblQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.Quantity));
            // This is the only binding created with isDataSourceUpdate. For batch lines it still
            // displays a quantity set through the view model while typing is blocked.
            this.CreateBinding(txtRefundQuantity, "Text", tempViewModel, tempViewModel.GetPropertyName(o => o.RefundQuantity), isDataSourceUpdate: true);
            this.CreateEventBinding(lblEditBatch, ControlEventSource.Click, tempViewModel.BatchCommand);
            this.CreateEventBinding(lblTraceCode, ControlEventSource.Click, tempViewModel.TraceCodeCommand);
            // IsBatch is read once here, not bound, so the label's visibility and the box's
            // read-only state stay as they were at binding time.
            lblEditBatch.Visible = tempViewModel.IsBatch;
            txtRefundQuantity.ReadOnly = tempViewModel.IsBatch;
        }
    }
}
