/*
 * Queries order addresses page by page between two dates, with an optional status and keyword, and
 * shows the results grouped by ticket serial number. Query reads a cached cursor id for the
 * requested page and passes it with the filters to IOrderAddressService. From each result it
 * records a cursor for a later page in pageMailingInfoIds, then hands the rows to InitData to
 * group. Changing PageSize clears that cache and saves the new size as a system setting, which the
 * constructor reads back the next time the view model is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ExpressServiceManageModule.ViewModels
{
    /// <summary>
    /// 订单查询
    /// </summary>
    public class OrderAddressListViewModel : Bindable
    {
        /// <summary>
        /// Maps a page number to the cursor id passed to the service for that page;
        /// ResetCursorCache keeps at least the entry 1 → 0.
        /// </summary>
        readonly Dictionary<int, long> pageMailingInfoIds = new Dictionary<int, long>();

        public OrderAddressListViewModel()
        {
            StartDate = DateTime.Today;
            EndDate = DateTime.Today.AddDays(1);
            Status = OrderAddressStatus.DaiTiJiao;
            this.OrderStatuses = new OrderAddressStatus?[] { null, OrderAddressStatus.DaiTiJiao, OrderAddressStatus.DaiQianShou, OrderAddressStatus.DaiZhiFu, OrderAddressStatus.YiQianShou, OrderAddressStatus.YiQuXiao };

            this.MessageController = InstanceFactory.Current.GetInstance<IMessageController>();

            int size;
            // A missing setting or text that is not an integer falls back to a page size of 20.
            if (!int.TryParse(InstanceFactory.Current.GetInstance<ISystemSettingRepository>()?.GetValue(SystemSettingKey.ExpressService_PageSize), out size))
                size = 20;
            // Sets the field directly, so the PageSize setter's cache reset and setting write do
            // not run here.
            pageSize = size;
            this.PageSizes = new[] { 10, 20, 50 };
            this.ResetCursorCache();
        }
        private DateTime startDate;
        public DateTime StartDate
        {
            get { return this.startDate; }
            set
            {
                this.RaiseNotifyPropertyChanged(ref this.startDate, value);
            }
        }
        private DateTime endDate;
        public DateTime EndDate
        {
            get { return this.endDate; }
            set { this.RaiseNotifyPropertyChanged(ref this.endDate, value); }
        }
        private OrderAddressStatus? status;
        public OrderAddressStatus? Status
        {
            get { return this.status; }
            set { this.RaiseNotifyPropertyChanged(ref this.status, value); }
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        public IEnumerable<OrderAddressStatus?> OrderStatuses { get; set; }


        /// <summary>
        /// 页容量
        /// </summary>
        public IEnumerable<int> PageSizes { get; set; }

        private IEnumerable<OrderGroupViewModel> groups;
        public IEnumerable<OrderGroupViewModel> Groups
        {
            get { return this.groups; }
            set
            {
                this.RaiseNotifyPropertyChanged(ref this.groups, value);
            }
        }

        public IMessageController MessageController { get; internal set; }

        private string keyword;
        public string Keyword
        {
            get { return this.keyword; }
            set { this.RaiseNotifyPropertyChanged(ref this.keyword, value); }
        }

        private int pageSize;
        public int PageSize
        {
            get { return this.pageSize; }
            set
            {
                // Setting the same size again keeps the cached cursors and does not rewrite the
                // setting.
                if (this.pageSize == value)
                    return;

                // Cursors recorded for the old page size would point at the wrong rows, so they
                // are dropped before the new size is used.
                this.ResetCursorCache();
                this.RaiseNotifyPropertyChanged(ref this.pageSize, value);

                // Saves the new size so the constructor reads it back next time.
                InstanceFactory.Current.GetInstance<ISystemSettingRepository>()?.Set(SystemSettingKey.ExpressService_PageSize, pageSize.ToString());
            }
        }

        private int dataCount;
        public int DataCount
        {
            get { return this.dataCount; }
            set { this.RaiseNotifyPropertyChanged(ref this.dataCount, value); }
        }

        /// <summary>
        /// Pass resetCursor true for a fresh search so cursors from earlier filters are not reused.
        /// A failed date check or a failed service call leaves Groups and DataCount unchanged.
        /// </summary>
        public void Query(int pageNumber, bool resetCursor)
        {
            // Only the date parts are compared, so equal start and end days pass.
            if (StartDate.Date > EndDate.Date)
            {
                this.MessageController?.Alert("起始日期大于结束日期,请重新选择！".Localize(), "提示".Localize());
                return;
            }
            if (resetCursor)
                this.ResetCursorCache();

            // A page number of zero or less is treated as page 1.
            pageNumber = Math.Max(1, pageNumber);

            long lastId;
            // A page with no recorded cursor is queried with a cursor of 0.
            if (!this.pageMailingInfoIds.TryGetValue(pageNumber, out lastId))
                lastId = 0;

            IEnumerable<OrderAddress> orderAddresses;
            string errorMessage;
            int preLastId, actualPageNumber;
            if (!InstanceFactory.Current.GetInstance<IOrderAddressService>().GetOrderAddressPageList(this.StartDate, this.EndDate, this.Status,this.Keyword, pageNumber, this.PageSize, lastId, out orderAddresses, out preLastId, out actualPageNumber, out errorMessage))
            {
                this.MessageController?.Alert(errorMessage, "提示".Localize());
                return;
            }

            // A null result from the service is treated as an empty page.
            var list = (orderAddresses ?? Enumerable.Empty<OrderAddress>()).ToList();
            // DataCount is set from the actualPageNumber value that the service returns.
            this.DataCount = actualPageNumber;
            if (list.Count > 0)
            {
                long id = list[list.Count - 1].id;
                // Example: if the service reports preLastId 1 and the last row's id is 57, the
                // entry 2 → 57 is stored, so a later Query(2, false) passes 57 as lastId.
                if (preLastId > 0 && id > 0)
                    this.pageMailingInfoIds[preLastId + 1] = id;
            }
            this.InitData(list);
        }

        /// <summary>
        /// Also runs in the constructor, so the cache always starts with the entry 1 → 0.
        /// </summary>
        private void ResetCursorCache()
        {
            this.pageMailingInfoIds.Clear();
            this.pageMailingInfoIds[1] = 0;
        }

        /// <summary>
        /// Groups are listed in the order their first row appears, and null rows are skipped. Each
        /// row goes into the first group with an equal ticketSN, or else starts a new group.
        /// </summary>
        private void InitData(IEnumerable<OrderAddress> orderAddresses)
        {
            var list = new List<OrderGroupViewModel>();
            foreach (var item in orderAddresses)
            {
                if (item == null)
                    continue;
                var flag = false;
                foreach (var groupViewModel in list)
                {
                    flag = groupViewModel.InGroup(item);
                    if (flag)
                        break;
                }


                if (!flag)
                    list.Add(OrderGroupViewModel.CreateItem(item));
            }
            this.Groups = list;
        }
    }
    /// <summary>
    /// Holds the rows that share one ticket serial number, with the user id taken from the first
    /// row.
    /// </summary>
    public class OrderGroupViewModel : Bindable
    {
        public string TicketSN { get; set; }

        public int UserId { get; set; }

        List<OrderAddressItemViewModel> items = new List<OrderAddressItemViewModel>();
        public IEnumerable<OrderAddressItemViewModel> Items { get { return this.items; } }

        /// <summary>
        /// A match also adds the row to this group. Because this is a plain string comparison, rows
        /// whose ticketSN is null all fall into one group.
        /// </summary>
        internal bool InGroup(OrderAddress orderAddress)
        {
            if (this.TicketSN == orderAddress.ticketSN)
            {
                this.items.Add(new OrderAddressItemViewModel(orderAddress));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts a group from its first row, which becomes the group's first item.
        /// </summary>
        internal static OrderGroupViewModel CreateItem(OrderAddress orderAddress)
        {
            var group = new OrderGroupViewModel
            {
                TicketSN = orderAddress.ticketSN,
                UserId = orderAddress.userId,

                items = { new OrderAddressItemViewModel(orderAddress) }
            };
            return group;
        }

    }
}
