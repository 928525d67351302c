/*
 * Lays out the request summary as a five-column detail list above a 60 px footer. Both are filled
 * from a RequestSummaryViewModel at bind time. Each item becomes one row of plain text, so the
 * list is a snapshot: it changes only when ViewBinding runs again, and each run clears it first.
 * The footer shows the product count and total quantity, and its buttons run the confirm and close
 * commands.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Request
{
    /// <summary>
    /// The Windows Forms layout of RequestSummaryPage: the requested rows (product, specification,
    /// quantity, unit, amount), the totals, and confirm and back buttons; it names no area. Held in no
    /// part: the plainest layout of what the page shows, as the goods-received summary's layout.
    /// </summary>
    public class RequestSummaryLayout : MetroUserControl, IWinFormLayout
    {
        /// <summary>
        /// Details view with full-row selection and grid lines shows the items as a table, one row
        /// per requested product.
        /// </summary>
        private readonly ListView lvItems = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
        private readonly MetroPanel pFooter = new MetroPanel { Dock = DockStyle.Bottom, Height = 60 };
        private readonly Label lblTotal = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly MetroButton btnConfirm = new MetroButton { Dock = DockStyle.Right, Width = 160, Text = "确定".Localize() };
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Left, Width = 160, Text = "返回".Localize() };

        public RequestSummaryLayout()
        {
            // The five column widths add up to 820 px, and the header texts are localized once
            // here.
            lvItems.Columns.Add("商品".Localize(), 300);
            lvItems.Columns.Add("规格".Localize(), 160);
            lvItems.Columns.Add("数量".Localize(), 120);
            lvItems.Columns.Add("单位".Localize(), 100);
            lvItems.Columns.Add("金额".Localize(), 140);
            pFooter.Controls.Add(lblTotal);
            pFooter.Controls.Add(btnConfirm);
            pFooter.Controls.Add(btnClose);
            // The list is added before the footer, so the footer docks first at the bottom and the
            // list fills the rest.
            Controls.Add(lvItems);
            Controls.Add(pFooter);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as RequestSummaryViewModel;
            if (vm == null)
            {
                return;
            }
            // Clearing first keeps a repeated binding from adding a second copy of every row.
            lvItems.Items.Clear();
            foreach (var item in vm.Items)
            {
                // The cells must stay in the same order as the columns added in the constructor.
                // Quantity shows up to three decimals, so 2.500 reads as 2.5. TotalAmount is
                // placed as the view model supplies it.
                lvItems.Items.Add(new ListViewItem(new[] { item.Name, item.Specification, item.Quantity.ToString("0.###"), item.Unit, item.TotalAmount }));
            }
            // ProductCount and TotalQuantity are read once, like the rows. A total of 4.250 reads
            // as 4.25.
            lblTotal.Text = string.Format("共{0}种商品，数量{1}".Localize(), vm.ProductCount, vm.TotalQuantity.ToString("0.###"));
            this.CreateEventBinding(btnConfirm, ControlEventSource.Click, vm.ConfirmCommand);
            this.CreateEventBinding(btnClose, ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
