using System.Windows.Forms;
using FenreLor.Controls;
using PosTouch.ViewModels.Customers;
using PosTouch.Views.ChildViews.Customers.NursingRecord.Pet;

namespace PosTouch.Views.ChildViews.Customers.NursingRecord
{
    /// <summary>
    /// The layout of NursingRecordPageForPet (held in no part): it shows the member's service records
    /// (ServiceRecordsViewForPet) bound to the page's NursingRecordListViewModel.
    /// </summary>
    public class NursingRecordsLayoutFotPet : UserControl, IWinFormLayout
    {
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
            if (viewModel is NursingRecordListViewModel)
            {
                var view = new ServiceRecordsViewForPet { CurrentPage = CurrentPage, ViewLocator = ViewLocator };
                this.DoRenderView(this, view, (IViewModel)viewModel);
            }
        }
    }

    /// <summary>
    /// One row of the service records (held in no part): the record's time, the service sold and its text.
    /// </summary>
    public class NursingRecordsItemView : MetroPanel, IWinFormView
    {
        private readonly MetroLabel lblTime = new MetroLabel { Dock = DockStyle.Left, Width = 160 };
        private readonly MetroLabel lblSellProduct = new MetroLabel { Dock = DockStyle.Left, Width = 160 };
        private readonly MetroLabel lblContent = new MetroLabel { Dock = DockStyle.Fill };

        public NursingRecordsItemView()
        {
            Size = new System.Drawing.Size(560, 60);
            Controls.Add(lblContent);
            Controls.Add(lblSellProduct);
            Controls.Add(lblTime);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is NursingRecordListItemViewModel item)
            {
                lblTime.Text = item.RecordTimeText;
                lblSellProduct.Text = item.SellProduct;
                lblContent.Text = item.Content;
            }
        }
    }

    /// <summary>
    /// The link to the host's management settings among a record's items (NursingRecordItemDataTemplateSelector,
    /// ViewType 1; held in no part): a plain button.
    /// </summary>
    public class GotoManageHostSettingView : MetroPanel, IWinFormView
    {
        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
        }
    }
}
