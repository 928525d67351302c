using System;
using System.Drawing;
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels;
using PosTouch.ViewModels.WriteOff;

namespace PosTouch.Views.ChildViews.WriteOff
{
    /// <summary>
    /// The order details entry of the group-purchase write-off dialog (GroupPurchaseItemTemplateSelector):
    /// order number, consignee, amount and time. Held in no part: the plainest view of its view model.
    /// </summary>
    public class GroupPurchaseDetailView : MetroPanel, IWinFormView
    {
        private readonly Label lblDetail = new Label { Dock = DockStyle.Fill, Padding = new Padding(16, 4, 16, 4) };

        public GroupPurchaseDetailView()
        {
            Size = new Size(380, 100);
            Controls.Add(lblDetail);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            var detail = (viewModel as GroupPurchaseItemViewModel)?.ViewModel as GroupPurchaseDetailViewModel;
            if (detail == null)
            {
                return;
            }
            lblDetail.Text = string.Format("{0}：{1}\r\n{2}：{3}\r\n{4}：{5}\r\n{6}：{7}",
                "订单号".Localize(), detail.OrderNo, "收货人".Localize(), detail.Consignee,
                "金额".Localize(), detail.Amount, "下单时间".Localize(), detail.CreateTime);
        }
    }

    /// <summary>
    /// A guider of a group-purchase product (GuiderItemTemplateSelector): the guider's name, a click takes
    /// the guider out of the product. Held in no part: the plainest view of its entry.
    /// </summary>
    public class GuiderItemView : MetroPanel, IWinFormView
    {
        private readonly MetroButton btnGuider = new MetroButton { Dock = DockStyle.Fill };
        private GroupItemViewModel item;

        public GuiderItemView()
        {
            Size = new Size(100, 36);
            Controls.Add(btnGuider);
            btnGuider.Click += BtnGuider_Click;
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            item = viewModel as GroupItemViewModel;
            var guider = item?.ViewModel as GuiderViewModel;
            if (guider != null)
            {
                btnGuider.Text = guider.GuiderName + " ×";
            }
        }

        private void BtnGuider_Click(object sender, EventArgs e)
        {
            var guider = item?.ViewModel as GuiderViewModel;
            if (guider != null)
            {
                item.Product?.RemoveGuider(guider.SaleGuider);
            }
        }
    }

    /// <summary>The entry that adds guiders to a group-purchase product. Held in no part.</summary>
    public class GuiderAddView : MetroPanel, IWinFormView
    {
        private readonly MetroButton btnAdd = new MetroButton { Dock = DockStyle.Fill, Text = "+ " + "导购".Localize() };
        private GuiderAddViewModel viewModel;

        public GuiderAddView()
        {
            Size = new Size(100, 36);
            Controls.Add(btnAdd);
            btnAdd.Click += (sender, e) => viewModel?.Add();
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.viewModel = (viewModel as GroupItemViewModel)?.ViewModel as GuiderAddViewModel;
        }
    }

    /// <summary>The entry that chooses a group-purchase product's guiders again. Held in no part.</summary>
    public class GuiderEditView : MetroPanel, IWinFormView
    {
        private readonly MetroButton btnEdit = new MetroButton { Dock = DockStyle.Fill, Text = "修改".Localize() };
        private GuiderEditViewModel viewModel;

        public GuiderEditView()
        {
            Size = new Size(100, 36);
            Controls.Add(btnEdit);
            btnEdit.Click += (sender, e) => viewModel?.Edit();
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.viewModel = (viewModel as GroupItemViewModel)?.ViewModel as GuiderEditViewModel;
        }
    }
}
