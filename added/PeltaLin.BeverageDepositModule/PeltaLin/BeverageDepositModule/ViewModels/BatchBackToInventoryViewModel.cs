using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;

using OperateType = PeltaLin.BeverageDepositModule.Models.OperateType;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    /// <summary>
    /// Batch back to stock (批量回库): the deposited lines that have expired by ExpirationTime, read
    /// a page at a time from the back office; the checked ones are put back into stock at once,
    /// every line with all its remaining quantity, at the buy price the store's back-to-stock
    /// setting chooses (0, or the product's buy price). A preprint prints the lines without
    /// sending them. Held in no part; written from its callers (BatchBackToInventoryView,
    /// BatchBackPriceView, the view controller).
    /// </summary>
    public class BatchBackToInventoryViewModel : Bindable
    {
        private DateTime expirationTime = DateTime.Today;
        private ObservableCollection<BatchBackToInventoryItemViewModel> items = new ObservableCollection<BatchBackToInventoryItemViewModel>();
        private readonly object itemsLock = new object();

        public BatchBackToInventoryViewModel()
        {
            PageIndex = 1;
            PageSize = 50;
        }

        /// <summary>
        /// Lines that expire on or before this day are listed.
        /// </summary>
        public DateTime ExpirationTime
        {
            get { return expirationTime; }
            set { expirationTime = value; RaiseNotifyPropertyChanged(nameof(ExpirationTime)); }
        }

        public ObservableCollection<BatchBackToInventoryItemViewModel> Items
        {
            get { return items; }
            private set { items = value; RaiseNotifyPropertyChanged(nameof(Items)); }
        }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        /// <summary>
        /// The last page has been read.
        /// </summary>
        public bool IsLast { get; private set; }

        /// <summary>
        /// The confirm only prints the chosen lines.
        /// </summary>
        public bool IsPreprint { get; set; }

        /// <summary>
        /// The last confirm put the lines back into stock.
        /// </summary>
        public bool IsBatchBackDone { get; private set; }

        public BackToInventorySetting Setting { get; private set; }

        /// <summary>
        /// Reads a page of lines; page 1 starts the list again.
        /// </summary>
        public void Search(int pageIndex, int pageSize)
        {
            IEnumerable<BeverageDepositOrderItemForBack> found;
            string msg;
            if (!InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>().QueryItemsForBack(pageIndex, pageSize, ExpirationTime, out found, out msg))
            {
                IsLast = true;
                return;
            }
            var rows = (found ?? new BeverageDepositOrderItemForBack[0]).Where(o => o.remainQuantity > 0).Select(o => new BatchBackToInventoryItemViewModel(o)).ToList();
            IsLast = (found?.Count() ?? 0) < pageSize;
            PeltalinApplication.BeginInvoke(() =>
            {
                lock (itemsLock)
                {
                    if (pageIndex <= 1)
                    {
                        Items = new ObservableCollection<BatchBackToInventoryItemViewModel>(rows);
                        return;
                    }
                    foreach (var row in rows.Where(r => !Items.Any(o => o.Item.id == r.Item.id)))
                    {
                        Items.Add(row);
                    }
                }
            });
        }

        /// <summary>
        /// Reads the store's back-to-stock setting (the price the lines go back at).
        /// </summary>
        public void InitSetting()
        {
            Setting = OrderEditorViewModel.ReadBackToInventorySetting();
        }

        /// <summary>
        /// Puts the checked lines back into stock (or prints them when preprinting); false with the
        /// reason when nothing is checked or the back office refuses an order.
        /// </summary>
        public bool OnBatchTackToBackConfirm(out string msg)
        {
            IsBatchBackDone = false;
            var chosen = Items.Where(o => o.IsCheck).Select(o => o.Item).ToList();
            if (!chosen.Any())
            {
                msg = "请选择回库的商品！".Localize();
                return false;
            }
            if (IsPreprint)
            {
                Print(chosen);
                msg = string.Empty;
                return true;
            }
            var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetPoductListByUids(chosen.Select(o => o.productUid).Distinct()) ?? new List<Product>();
            var useBuyPrice = Setting != null && Setting.defaultType == 1;
            var dtos = BuildBackOrders(chosen, uid => useBuyPrice ? (products.FirstOrDefault(p => p.uId == uid)?.buyPrice ?? 0m) : 0m, Cashier.Current?.UId ?? 0, "批量回库".Localize());
            var service = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
            foreach (var dto in dtos)
            {
                if (!service.TakeBeverageDepositToBack(dto, out msg))
                {
                    return false;
                }
            }
            IsBatchBackDone = true;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// One back-to-stock request per order: each chosen line returns its whole remaining
        /// quantity, its total buy price is the unit buy price times that quantity.
        /// </summary>
        public static List<TakeBeverageDepositToBackDto> BuildBackOrders(IEnumerable<BeverageDepositOrderItemForBack> lines, Func<long, decimal> unitBuyPrice, long cashierUid, string remark)
        {
            return lines.GroupBy(o => o.beveragedepositorderUid).Select(g => new TakeBeverageDepositToBackDto
            {
                uid = g.Key,
                remark = remark,
                cashierUid = cashierUid,
                toBackItems = g.Select(o => new TakeOutBeverageDepositToBackItem
                {
                    orderItemId = o.id,
                    backQuantity = o.remainQuantity,
                    toBackTotalBuyPrice = unitBuyPrice(o.productUid) * o.remainQuantity
                }).ToList()
            }).ToList();
        }

        private void Print(List<BeverageDepositOrderItemForBack> chosen)
        {
            var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetPoductListByUids(chosen.Select(o => o.productUid).Distinct()) ?? new List<Product>();
            foreach (var group in chosen.GroupBy(o => o.beveragedepositorderUid))
            {
                var first = group.First();
                var editor = new OrderEditorViewModel(OperateType.TackOut, new BeverageDepositOrder
                {
                    uid = first.beveragedepositorderUid,
                    orderNo = first.orderNo,
                    customerName = first.customerName,
                    customerNumber = first.customerNumber,
                    areaNumber = first.areaNumber,
                    remark = "批量回库".Localize(),
                    orderItems = new BeverageDepositOrderItem[0]
                });
                foreach (var line in group)
                {
                    var item = new OrderItemEditorViewModel(editor);
                    item.SetProduct(products.FirstOrDefault(o => o.uId == line.productUid), line.depositQuantity, line.residualRate);
                    item.InitOrderItem(new BeverageDepositOrderItem
                    {
                        id = (int)line.id,
                        productUid = line.productUid,
                        remainQuantity = line.remainQuantity,
                        depositQuantity = line.depositQuantity,
                        residualRate = line.residualRate,
                        expiredDateTime = line.expiredDateTime,
                        depositDateTime = line.depositDateTime,
                        remark = line.remark,
                        beveragedepositorderUid = line.beveragedepositorderUid,
                    });
                    item.TakeoutQuantity = line.remainQuantity;
                    editor.Items.Add(item);
                }
                editor.Print(OperateType.TackOut);
            }
        }
    }

    /// <summary>
    /// A row of the batch back-to-stock list: the line and whether it is chosen.
    /// </summary>
    public class BatchBackToInventoryItemViewModel : Bindable
    {
        private bool isCheck;

        public BatchBackToInventoryItemViewModel(BeverageDepositOrderItemForBack item)
        {
            Item = item;
        }

        public BeverageDepositOrderItemForBack Item { get; private set; }

        public bool IsCheck
        {
            get { return isCheck; }
            set { isCheck = value; RaiseNotifyPropertyChanged(nameof(IsCheck)); }
        }

        public string OrderNo { get { return Item.orderNo; } }
        public string CustomerName { get { return Item.customerName; } }
        public string ProductName { get { return Item.productName; } }
        public string Barcode { get { return Item.barcode; } }
        public decimal RemainQuantity { get { return Item.remainQuantity; } }
        public DateTime ExpiredDateTime { get { return Item.expiredDateTime; } }
        public string AreaNumber { get { return Item.areaNumber; } }
    }
}
