/*
 * Wraps ticket items as selectable display rows and reports which ones the user ticked. SetItems
 * ticks or unticks every row at once. Confirm checks the selection: it stores the UIds of the
 * ticked rows in Result and returns true. If nothing is ticked or there are no rows, it shows a
 * localized alert and returns false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.TicketModule.ViewModels
{
    public class SelectTicketItemViewModel : Bindable
    {
        public SelectTicketItemViewModel(IEnumerable<TicketItem> ticketItems)
        {
            Init(ticketItems);
        }
        void Init(IEnumerable<TicketItem> ticketItems)
        {
            // With null or empty input Items keeps its initial empty collection, so Confirm later
            // takes the no-data alert path.
            if (ticketItems == null || !(ticketItems.Any()))
            {
                return;
            }
            List<DisplayItemViemModel> viewmodels = new List<DisplayItemViemModel>();
            foreach (var item in ticketItems)
            {
                viewmodels.Add(new DisplayItemViemModel(item));
            }
            Items = new ObservableCollection<DisplayItemViemModel>(viewmodels);
        }
        public IEnumerable<long> Result { get; set; }
        private ObservableCollection<DisplayItemViemModel> items = new ObservableCollection<DisplayItemViemModel>();

        public ObservableCollection<DisplayItemViemModel> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                RaiseNotifyPropertyChanged("Items");
            }
        }
        public void SetItems(bool isSelect)
        {
            if (Items != null && Items.Any())
            {
                foreach (var i in Items)
                {
                    i.IsSelect = isSelect;
                }
            }
        }
        public bool Confirm()
        {
            // Fetched up front because both failure paths below raise an alert through it.
            var msgController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
            if (Items != null && Items.Any())
            {
                // Where/Select is deferred, so Result stays a live query: enumerating it later
                // reflects the IsSelect values at that time, not at Confirm.
                var selected = Items.Where(T => T.IsSelect).Select(O => O.Uid);
                if (selected == null || !(selected.Any()))
                {
                    msgController.Alert("请选择商品！".Localize(), null, null, null);
                    return false;
                }
                this.Result = selected;
                return true;
            }
            // Reached only when there are no rows at all, which shows a different message from the
            // nothing-ticked case.
            msgController.Alert("商品数据异常！".Localize(), null, null, null);
            return false;
        }
    }

    public class DisplayItemViemModel : Bindable
    {
        bool isSelect;
        public DisplayItemViemModel(TicketItem ticketItem)
        {
            Uid = ticketItem.UId;
            ProductName = ticketItem.Name;
            Quantity = ticketItem.Quantity;
            SellPrice = ticketItem.SellPrice;
            RealPrice = ticketItem.RealPrice;
        }
        public long Uid { get; set; }
        public string ProductName { get; set; }
        public decimal SellPrice { get; set; }
        /// <summary>
        /// Formatted on every read from SellPrice, and RealPriceInfo works the same way from
        /// RealPrice.
        /// </summary>
        public string SellPriceInfo
        {
            get{
                return AppConvert.ToMoney(SellPrice, false);
            }
        }
        public decimal RealPrice { get; set; }
        public string RealPriceInfo
        {
            get
            {
                return AppConvert.ToMoney(RealPrice, false);
            }
        }
        public decimal Quantity { get; set; }
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }
    }
}
