/*
 * Lays out the goods-received summary as a scrolling column of rows above a 60 px footer. It binds
 * everything to an AddInventorySummaryViewModel: the Items collection fills the column with one
 * row view per item, and the footer buttons run the confirm and close commands. RegisterAreas and
 * RenderView are empty, so the page places no child views through this layout.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    /// <summary>
    /// The Windows Forms layout of AddInventorySummaryPage: one AddInventorySummaryWithBatchItemView
    /// per product, with confirm and back buttons; it names no area. Held in no part: the plainest
    /// layout of what the page shows.
    /// </summary>
    public class AddInventorySummaryLayout : MetroUserControl, IWinFormLayout
    {
        /// <summary>
        /// With WrapContents off, the rows stay in one top-down column. An overflowing list scrolls
        /// vertically instead of breaking into a second column.
        /// </summary>
        private readonly FlowLayoutPanel pContent = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
        private readonly MetroPanel pFooter = new MetroPanel { Dock = DockStyle.Bottom, Height = 60 };
        private readonly MetroButton btnConfirm = new MetroButton { Dock = DockStyle.Right, Width = 160, Text = "确定".Localize() };
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Left, Width = 160, Text = "返回".Localize() };

        public AddInventorySummaryLayout()
        {
            // Inside the footer, confirm docks to the right and back docks to the left.
            pFooter.Controls.Add(btnConfirm);
            pFooter.Controls.Add(btnClose);
            // Windows Forms docks the last-added control first. The footer therefore claims its 60
            // px at the bottom, and the content panel fills what is left.
            Controls.Add(pContent);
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
            var vm = viewModel as AddInventorySummaryViewModel;
            if (vm == null)
            {
                return;
            }
            // Each item in Items gets its own AddInventorySummaryWithBatchItemView, bound to that
            // AddInventorySummaryItemViewModel, inside the scrolling column.
            this.CreateItemsBinding<AddInventorySummaryWithBatchItemView, AddInventorySummaryViewModel, AddInventorySummaryItemViewModel>(pContent, vm, o => o.Items, true);
            this.CreateEventBinding(btnConfirm, ControlEventSource.Click, vm.ConfirmCommand);
            this.CreateEventBinding(btnClose, ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
