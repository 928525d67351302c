/*
 * Drives mailing setup for one sales ticket. LoadTicket finds the ticket's items locally, or
 * fetches the ticket online and stores it, then builds one OrderItemViewModel per item against
 * every address. LoadTicket must run first, because DefaultQuanity and Submit work only on the
 * OrderItems it builds. Submit runs BuildOrder, which validates per-address quantities and groups
 * lines by address into a SureMailingRequestModel. Cancel sends the uids of all non-aborted
 * addresses to the service. The Enable flags are computed once from the statuses passed to the
 * constructor.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ExpressServiceManageModule.ViewModels
{
    public class OrderViewModel : Bindable
    {
        private string ticketSN;
        private int userId;
        /// <summary>
        /// Fixed at construction and never reloaded; most operations skip addresses whose status is
        /// Abort.
        /// </summary>
        private IEnumerable<OrderAddress> orderAddresses;
        private IEnumerable<OrderItemViewModel> orderItems;

        public OrderViewModel(string sn, int userId, IEnumerable<OrderAddress> orderAddresses)
        {
            this.ticketSN = sn;
            this.userId = userId;
            this.orderAddresses = orderAddresses;
            // True when at least one address has a status other than Unconfirmed, Abort or
            // Shipped.
            EnableCancel = orderAddresses.Any(o =>
            o.status != OrderAddressStatus.Unconfirmed &&
            (int)o.status != (int)OrderAddressStatus.Abort &&
            o.status != OrderAddressStatus.Shipped);
            // True when every address is Unconfirmed, including when the list is empty.
            EnableSetDefaultQuanity = orderAddresses.All(o => o.status == OrderAddressStatus.Unconfirmed);
            // Resolved once; Submit resolves its own controller for the confirmation prompt.
            MessageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false);
        }

        public bool EnableCancel { get; set; }
        
        public bool EnableSetDefaultQuanity { get; set; }

        public IEnumerable<OrderItemViewModel> OrderItems
        {
            get { return this.orderItems; }
            set { this.RaiseNotifyPropertyChanged(ref this.orderItems, value); }
        }

        public IMessageController MessageController { get; internal set; }

        public void LoadTicket()
        {
            const int timeoutMilliseconds = 1000;
            using (var conn = DBThreadConnection.GetThreadConnection(Databases.Default, timeoutMilliseconds))
            {
                // Nothing is loaded when every address is aborted or the list is empty.
                var availableAddressCount = this.orderAddresses.Count(o => o.status != OrderAddressStatus.Abort);
                if (availableAddressCount == 0)
                {
                    MessageController.Alert(LocalizeExtensions.Localize("没有可用地址!"));
                    return;
                }
                var repo = InstanceFactory.Current.GetInstance<ITicketRepository>();
                var ticket = repo.GetByTicketSn(this.ticketSN);
                List<TicketItem> items = new List<TicketItem>();
                if (ticket == null)
                {
                    // 尝试从线上获取销售单
                    if (!this.SaveTicket(conn, ticketSN, this.userId, out items))
                    {
                        this.MessageController.Alert(string.Format(LocalizeExtensions.Localize("无法获取单据明细进行邮寄(单据号：{0})!"), ticketSN));
                        return;
                    }
                }
                else
                {
                    items = repo.GetTicketItemByTicketId(ticket.UId).ToList();
                }

                items = items ?? new List<TicketItem>();
                // Uids of the local items, used here and passed to each address view model to
                // detect mismatched product lines.
                HashSet<long> ticketItemUids = new HashSet<long>(items.Select(o => o.UId));
                // Collects mailing lines from non-aborted addresses whose ticket item uid is not
                // among the loaded items.
                var missItems = orderAddresses.Where(o => o.status != OrderAddressStatus.Abort && o.productItems != null)
                    .SelectMany(o => o.productItems)
                    .Where(o => !ticketItemUids.Contains(o.ticketItemUid))
                    .ToList();
                // Only a ticket that was already stored locally is rechecked. The online items
                // replace the list in memory only; they are not saved. If the fetch fails or
                // returns nothing, the local items stay.
                if (ticket != null && missItems.Any())
                {
                    LoggerFactory.GetLogger().ErrorAsync(string.Format("邮寄商品明细与本地单据关联失败，重新获取线上单据。销售单：{0}，明细：{1}", ticketSN,
                        string.Join(";", missItems.Select(o =>
                            string.Format("商品UID={0},邮寄明细UID={1},本地同商品明细UID={2}", o.productUid, o.ticketItemUid,
                                string.Join(",", items.Where(i => i.ProductUId == o.productUid).Select(i => i.UId.ToString())))))));
                    var customerService = ObjectsContainer.GetObject<ICustomerServices>(false);
                    string error;
                    var queryRequestModel =
                        new QueryTicketDetailRequestModel(this.userId, ticketSN) { requireItemUid = true };
                    TicketAddRequestModel.Ticket mticket = customerService.GetTicketItemHistory(queryRequestModel, out error);
                    if (mticket != null && String.IsNullOrEmpty(error))
                    {
                        List<TicketPayment> payments;
                        List<TicketItem> mitems;
                        var objectsContainer = ObjectsContainer.GetObject<ITicketServices>(false);
                        objectsContainer.ConvertRequestToTicket(mticket, out mitems, out payments);
                        if (mitems != null && mitems.Any())
                        {
                            items = mitems;
                            // The uid set is rebuilt so the address view models match against the
                            // replacement items.
                            ticketItemUids = new HashSet<long>(items.Select(o => o.UId));
                        }
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync(string.Format("邮寄商品明细关联异常，重新获取线上单据失败。销售单：{0}，错误：{1}", ticketSN, error));
                    }
                }
                // When there are no items, OrderItems is left unset, and DefaultQuanity and
                // BuildOrder treat it as empty.
                if (items?.Any() == true)
                {
                    List<OrderItemViewModel> orderItemViewModels = new List<OrderItemViewModel>();
                    foreach (var item in items)
                    {
                        // Each item row receives every address and the uid set, so its address
                        // rows can find their quantities and flag mismatches.
                        var orderItemViewModel = new OrderItemViewModel(item, orderAddresses, ticketItemUids, MessageController);
                        orderItemViewModels.Add(orderItemViewModel);
                    }

                    OrderItems = orderItemViewModels;
                }
            }
        }

        /// <summary>
        /// Returns true only when the online ticket is fetched, converted and saved in one
        /// transaction. A non-empty error, a null ticket or an exception (which is logged) all
        /// return false. items may already be filled when AddTicket then fails.
        /// </summary>
        private bool SaveTicket(DBThreadConnection conn, string sn, int userId, out List<TicketItem> items)
        {
            items = null;
            try
            {
                var error = string.Empty;
                var customerService = ObjectsContainer.GetObject<ICustomerServices>(false);
                var queryRequestModel =
                    new QueryTicketDetailRequestModel(userId, this.ticketSN) { requireItemUid = true };
                var ticket = customerService.GetTicketItemHistory(queryRequestModel, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    return false;
                }
                if (ticket != null)
                {
                    List<TicketPayment> payments;
                    var objectsContainer = ObjectsContainer.GetObject<ITicketServices>(false);
                    var tickt = objectsContainer.ConvertRequestToTicket(ticket, out items, out payments);
                    // Customer details are looked up only for a positive customer uid; if the
                    // lookup returns no data, the ticket is saved without them.
                    if (ticket.customerUid > 0)
                    {
                        var client = customerService.QueryCustomerByUid(ticket.customerUid, 1);
                        if (client?.data != null)
                        {
                            tickt.Customer = client.data.ToJson();
                            tickt.CustomerNumber = client.data.Number;
                            tickt.CustomerTel = client.data.Tel;
                        }
                    }
                    var repo = InstanceFactory.Current.GetInstance<ITicketRepository>();
                    // Commits only when AddTicket reports success, so a failed save leaves no
                    // partial ticket.
                    using (var tw = conn.BeginTransaction())
                    {
                        var ret = repo.AddTicket(tw, tickt, payments, items);
                        if (ret)
                            tw.Commit();
                        else
                            tw.Rollback();
                        return ret;
                    }
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }

            return false;
        }

        public bool Cancel()
        {
            var service = InstanceFactory.Current.GetInstance<IOrderAddressService>(null, false);
            var error = "";
            // Cancels all non-aborted addresses in one call; the success alert is shown here and
            // the result is also returned.
            var uids = this.orderAddresses.Where(o => o.status != OrderAddressStatus.Abort).Select(o => o.uid).ToList();
            var success = service.Cancel(this.ticketSN, uids, out error);
            if (!success)
            {
                MessageController?.Alert(error);
                return false;
            }
            MessageController?.Alert(LocalizeExtensions.Localize("邮寄已取消！"));
            return true;
        }

        /// <summary>
        /// Validation and building run before the confirmation prompt, so invalid input never
        /// reaches it. Only failures are alerted here; a true return means the service accepted the
        /// request.
        /// </summary>
        public bool Submit()
        {
            SureMailingRequestModel model;
            if (!this.BuildOrder(out model))
                return false;
            var controller = InstanceFactory.Current.GetInstance<IMessageController>(null, false);
            var result = controller.OKCancel(LocalizeExtensions.Localize("提交后将无法再修改，确定是否提交！"));
            if (result != MessageBoxResult.OK)
            {
                return false;
            }

            var service = InstanceFactory.Current.GetInstance<IOrderAddressService>(null, false);
            var error = "";
            var success = service.SureMailing(model, out error);
            if (!success)
            {
                MessageController?.Alert(error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives each item's full quantity to its first address row and zero to the rest. Example:
        /// quantity 5 with three addresses gives 5, 0, 0. Each assignment goes through the Quantity
        /// setter and its validation. Blocked when any address is Confirmed.
        /// </summary>
        public void DefaultQuanity()
        {
            if (this.orderAddresses == null)
            {
                MessageController?.Alert(LocalizeExtensions.Localize("无配送地址可用，无法修改！"));
                return;
            }

            if (this.orderAddresses.Any(o => o.status == OrderAddressStatus.Confirmed))
            {
                MessageController?.Alert(LocalizeExtensions.Localize("订单已确认无法修改！"));
                return;
            }

            foreach (var orderItem in this.OrderItems ?? Enumerable.Empty<OrderItemViewModel>())
            {
                if (orderItem != null && orderItem.OrderAddressItems != null)
                {
                    var addressItemCount = orderItem.OrderAddressItems.Count();
                    for (int i = 0; i < addressItemCount; i++)
                    {
                        // ElementAt walks the sequence again for each index.
                        var addressItem = orderItem.OrderAddressItems.ElementAt(i);
                        if (i == 0)
                            addressItem.Quantity = orderItem.Quantity;
                        else
                            addressItem.Quantity = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Checks every item row first, then requires the allocated total to be positive. Any
        /// non-aborted address that is not Unconfirmed stops the whole build. Lines with a positive
        /// quantity are grouped by address, and addresses left with no lines are omitted.
        /// </summary>
        private bool BuildOrder(out SureMailingRequestModel sureMailingRequestModel)
        {
            var error = "";
            var totalQuantity = decimal.Zero;
            foreach (var orderItemViewModel in this.OrderItems ?? Enumerable.Empty<OrderItemViewModel>())
            {
                // Sums across all items and addresses. Example: item A allocated 2 and 0, item B 0
                // and 1, gives 3.
                totalQuantity += orderItemViewModel.OrderAddressItems.Sum(o => o.Quantity);
                if (!orderItemViewModel.CheckQuantity(out error))
                {
                    this.MessageController?.Alert(error);
                    sureMailingRequestModel = null;
                    return false;
                }
            }

            if (totalQuantity <= 0)
            {
                error = LocalizeExtensions.Localize("请设置配送数量！");
                this.MessageController?.Alert(error);
                sureMailingRequestModel = null;
                return false;
            }

            var mailiingList = new List<MailingItem>();
            foreach (var item in orderAddresses)
            {
                if (item.status != OrderAddressStatus.Abort)
                {
                    if (item.status != OrderAddressStatus.Unconfirmed)
                    {
                        error = LocalizeExtensions.Localize("订单已确认无法提交！");
                        this.MessageController?.Alert(error);
                        sureMailingRequestModel = null;
                        return false;
                    }
                    else
                    {
                        var itemList = new List<MailingItem.OrderItem>();
                        // Reached only when the total is positive, which needs at least one item
                        // row, so OrderItems is set here.
                        foreach (var orderItemViewModel in this.OrderItems)
                        {
                            var addressViewModel =
                            orderItemViewModel.OrderAddressItems
                                .FirstOrDefault(o => o.OrderAddress.uid == item.uid);
                            if (addressViewModel != null && addressViewModel.Quantity > 0)
                            {
                                itemList.Add(addressViewModel.GetOrderItem());
                            }
                        }

                        if (itemList.Any())
                        {
                            var mailingItem = new MailingItem()
                            {
                                addressUid = item.uid,
                                expressMode = ExpressMode.Fast,
                                productItems = itemList
                            };
                            mailiingList.Add(mailingItem);
                        }
                    }
                }
            }

            sureMailingRequestModel = new SureMailingRequestModel()
            {
                ticketSN = this.ticketSN,
                mailingList = mailiingList
            };
            return true;
        }
    }
}
