/*
 * Lets the cashier filter and pick a transfer store. Typing sets the view model's Keyword and
 * reloads the list from its Stores, selecting an item sets SelectedStore, and the two buttons run
 * the view model's confirm and close commands.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views
{
    /// <summary>
    /// The Windows Forms view of StorePage: a search box, the list of the transfer stores, and confirm
    /// and back buttons over TransferStoreViewModel. Held in no part: the plainest view of what the page
    /// chooses.
    /// </summary>
    public class StoreView : MetroUserControl, IWinFormView
    {
        private readonly TextBox txtKeyword = new TextBox { Dock = DockStyle.Top };
        /// <summary>
        /// DisplayMember shows each item's Company property. With IntegralHeight off, the docked
        /// list fills its area exactly.
        /// </summary>
        private readonly ListBox lstStores = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Company", IntegralHeight = false };
        private readonly MetroPanel pFooter = new MetroPanel { Dock = DockStyle.Bottom, Height = 60 };
        private readonly MetroButton btnConfirm = new MetroButton { Dock = DockStyle.Right, Width = 160, Text = "确定".Localize() };
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Left, Width = 160, Text = "返回".Localize() };
        private TransferStoreViewModel viewModel;

        public StoreView()
        {
            pFooter.Controls.Add(btnConfirm);
            pFooter.Controls.Add(btnClose);
            // WinForms docks controls in reverse of the order they were added. Adding the Fill
            // list first therefore docks it last, after the top box and footer have taken their
            // edges, so the list fills the rest.
            Controls.Add(lstStores);
            Controls.Add(txtKeyword);
            Controls.Add(pFooter);
            txtKeyword.TextChanged += (sender, e) =>
            {
                if (viewModel != null)
                {
                    viewModel.Keyword = txtKeyword.Text;
                    // Stores is read again after Keyword is set, and the list is rebound to
                    // whatever it now returns.
                    lstStores.DataSource = viewModel.Stores;
                }
            };
            lstStores.SelectedIndexChanged += (sender, e) =>
            {
                if (viewModel != null)
                {
                    // An item that is not a BrotherUser, or no selection at all, sets
                    // SelectedStore to null.
                    viewModel.SelectedStore = lstStores.SelectedItem as BrotherUser;
                }
            };
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.viewModel = viewModel as TransferStoreViewModel;
            if (this.viewModel == null)
            {
                return;
            }
            lstStores.DataSource = this.viewModel.Stores;
            this.CreateEventBinding(btnConfirm, ControlEventSource.Click, this.viewModel.ConfirmCommand);
            this.CreateEventBinding(btnClose, ControlEventSource.Click, this.viewModel.CloseCommand);
        }
    }
}
