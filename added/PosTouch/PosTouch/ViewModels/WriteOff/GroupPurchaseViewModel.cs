using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.WriteOff
{
    /// <summary>
    /// The group-purchase write-off dialog (团购核销, GroupPurchaseView): the order's details, its product
    /// with the guiders the sale is booked to, and its remark, one entry each (ShowItems); write-off
    /// redeems the order with those guiders (IWriteOffService.WriteOffGroupPurchaseOrder) and closes the
    /// dialog with OK; close closes it with Cancel. Held in no part; written from its views (GroupPurchase
    /// views, their template selectors) and the domain's write-off service.
    /// </summary>
    public class GroupPurchaseViewModel : BaseWinFormViewModel<GroupPurchaseViewModel>
    {
        /// <summary>The order of that uid, read from the store (IWriteOffService.QueryGroupPurchaseOrderDetail).</summary>
        public GroupPurchaseViewModel(long purchaseOrderUid)
            : this(ObjectsContainer.GetObject<IWriteOffService>().QueryGroupPurchaseOrderDetail(purchaseOrderUid))
        {
        }

        public GroupPurchaseViewModel(GroupPurchaseOrderDetail detail)
        {
            Detail = detail ?? new GroupPurchaseOrderDetail();
            Product = new GroupPurchaseProductViewModel(Detail);
            var items = new List<GroupPurchaseItemViewModel>
            {
                new GroupPurchaseItemViewModel(new GroupPurchaseDetailViewModel(Detail)),
                new GroupPurchaseItemViewModel(Product),
            };
            if (!string.IsNullOrWhiteSpace(Detail.remark))
            {
                items.Add(new GroupPurchaseItemViewModel(new GroupPurchaseRemarkViewModel(Detail.remark)));
            }
            ShowItems = items;
        }

        public GroupPurchaseOrderDetail Detail { get; private set; }

        public GroupPurchaseProductViewModel Product { get; private set; }

        public List<GroupPurchaseItemViewModel> ShowItems { get; private set; }

        /// <summary>Redeems the order with the product's guiders; false with the reason when the store refuses.</summary>
        public bool WriteOff(out string msg)
        {
            var request = new GroupPurchaseVerificationrRequest
            {
                purchaseOrderUid = Detail.uid,
                saleGuiders = Product.SelectedGuiders.ToList(),
            };
            return ObjectsContainer.GetObject<IWriteOffService>().WriteOffGroupPurchaseOrder(request, out msg);
        }

        public IViewCommand WriteOffCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    string msg;
                    if (!WriteOff(out msg))
                    {
                        AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "核销失败".Localize() : msg);
                        return;
                    }
                    AppMessageBox.Show("核销成功".Localize());
                    Close(System.Windows.Forms.DialogResult.OK);
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => Close(System.Windows.Forms.DialogResult.Cancel)); }
        }

        private void Close(System.Windows.Forms.DialogResult result)
        {
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
            }
        }
    }

    /// <summary>An entry of the write-off dialog: ViewModel is the entry's own view model (details, product or remark).</summary>
    public class GroupPurchaseItemViewModel : BaseWinFormViewModel<GroupPurchaseItemViewModel>
    {
        public GroupPurchaseItemViewModel(object viewModel)
        {
            ViewModel = viewModel;
        }

        public object ViewModel { get; private set; }
    }

    /// <summary>The order's details: its numbers, consignee and amounts.</summary>
    public class GroupPurchaseDetailViewModel : BaseWinFormViewModel<GroupPurchaseDetailViewModel>
    {
        public GroupPurchaseDetailViewModel(GroupPurchaseOrderDetail detail)
        {
            Detail = detail;
        }

        public GroupPurchaseOrderDetail Detail { get; private set; }

        public string OrderNo
        {
            get { return string.IsNullOrEmpty(Detail.externalOrderNo) ? Detail.productOrderNo : Detail.externalOrderNo; }
        }

        public string Consignee
        {
            get { return string.Join(" ", new[] { Detail.consigneeName, Detail.consigneeTel }.Where(o => !string.IsNullOrWhiteSpace(o))); }
        }

        public string Amount
        {
            get { return Detail.totalAmount.ToString("0.00"); }
        }

        public string CreateTime
        {
            get { return Detail.createDatetime.ToString("yyyy-MM-dd HH:mm"); }
        }
    }

    /// <summary>The order's remark.</summary>
    public class GroupPurchaseRemarkViewModel : BaseWinFormViewModel<GroupPurchaseRemarkViewModel>
    {
        public GroupPurchaseRemarkViewModel(string remark)
        {
            Remark = remark;
        }

        public string Remark { get; private set; }
    }
}
