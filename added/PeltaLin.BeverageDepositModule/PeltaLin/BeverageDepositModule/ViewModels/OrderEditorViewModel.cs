/*
 * Holds the state of one beverage deposit order while a cashier adds, renews, edits, takes out,
 * returns to stock or defers it, and turns that state into the DTO each back-office call expects.
 * The constructor copies a stored order's header and its in-progress lines into Items; callers
 * then set quantities, dates and the customer through the line editors and the properties here.
 * Each action is a pair called in order: a Check method validates the lines and returns a message,
 * then the matching On…Confirm method builds the DTO and calls IBeverageDepositOrderService. Save
 * and SendRequest do their own checks. Print runs after a successful action and builds the ticket
 * from the same fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.BeverageDepositModule.Printer;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch;
using PosTouch.Printer.PrintDataReader;
using OperateType = PeltaLin.BeverageDepositModule.Models.OperateType;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    /// <summary>
    /// One deposit order being worked on: a new deposit (开单), bottles added to it (续期), its
    /// lines changed (更多编辑), bottles taken out (取出), put back into stock (回库) or given a
    /// later expiry (延期). Items are the order's lines (OrderItemEditorViewModel), NewItem the blank
    /// line the product selector fills. Each action checks the lines, sends the order to the
    /// back office through IBeverageDepositOrderService and prints its ticket. Held in no part;
    /// written from its callers (the order line editor, the take-out, deferment and back-to-stock
    /// pages, the view controller).
    /// </summary>
    public class OrderEditorViewModel : Bindable, ICustomerSelectorActionHander
    {
        /// <summary>
        /// Uid of the stored order, 0 for a new one; the take-out, back-to-stock and deferment DTOs
        /// send it as their uid.
        /// </summary>
        internal long orderUid;
        /// <summary>
        /// Ids of removed lines. Only the edit branch of Save reads it, dropping zeros; null is
        /// sent as null.
        /// </summary>
        internal List<long> delOrderItemIds;

        /// <summary>
        /// Null for a new deposit, so BuildOrder sends uid 0.
        /// </summary>
        private readonly BeverageDepositOrder order;
        private OrderItemEditorViewModel newItem;
        private string consumerName;
        private string consumerTel;
        private string tableNo;
        /// <summary>
        /// The bare table name from SetTable, while TableNo also carries the area name.
        /// </summary>
        private string tableCardNo;
        private string areaNumber;
        private string cabinet;
        private string remark;
        /// <summary>
        /// Changed only by the constructor and ChangeCustomer; BuildOrder sends its UId and Number.
        /// </summary>
        private Customer customer;

        /// <summary>
        /// A new deposit (order null), or an action on a stored order: its lines still in the
        /// cabinet become the editor's lines.
        /// </summary>
        public OrderEditorViewModel(OperateType operateType, BeverageDepositOrder order = null)
        {
            OperateType = operateType;
            this.order = order;
            Items = new ObservableCollection<OrderItemEditorViewModel>();
            // The setting is read again every time an editor is created.
            BackToInventorySetting = ReadBackToInventorySetting();
            if (order != null)
            {
                orderUid = order.uid;
                OrderNo = order.orderNo;
                ConsumerName = order.customerName;
                ConsumerTel = order.customerTel;
                TableNo = order.tableNo;
                AreaNumber = order.areaNumber;
                Remark = order.remark;
                // A member is rebuilt only for a positive customer uid. Otherwise only the name
                // and phone are copied, and customerUid goes out as null.
                if (order.customerUid.HasValue && order.customerUid.Value > 0)
                {
                    customer = new Customer { UId = order.customerUid.Value, Name = order.customerName, Tel = order.customerTel, Number = order.customerNumber };
                }
                // A renewal starts with no lines, because Save sends every line of a renewal as a
                // new line; loading the stored ones would send them a second time.
                if (operateType != OperateType.Renew)
                {
                    LoadItems(order);
                }
            }
            // The blank line is created after the stored lines, and SelectProduct passes it to the
            // product selector.
            NewItem = new OrderItemEditorViewModel(this);
            SelectProductCommand = new ActionCommand(SelectProduct);
        }

        public OperateType OperateType { get; private set; }

        public string OrderNo { get; private set; }

        /// <summary>
        /// How products return to stock (回库) by default; null when the store has not set it.
        /// </summary>
        public BackToInventorySetting BackToInventorySetting { get; internal set; }

        public ObservableCollection<OrderItemEditorViewModel> Items { get; private set; }

        public OrderItemEditorViewModel NewItem
        {
            get { return newItem; }
            set { newItem = value; RaiseNotifyPropertyChanged(nameof(NewItem)); }
        }

        public string ConsumerName
        {
            get { return consumerName; }
            set { consumerName = value; RaiseNotifyPropertyChanged(nameof(ConsumerName)); }
        }

        public string ConsumerTel
        {
            get { return consumerTel; }
            set { consumerTel = value; RaiseNotifyPropertyChanged(nameof(ConsumerTel)); }
        }

        public string TableNo
        {
            get { return tableNo; }
            private set { tableNo = value; RaiseNotifyPropertyChanged(nameof(TableNo)); }
        }

        public string AreaNumber
        {
            get { return areaNumber; }
            set { areaNumber = value; RaiseNotifyPropertyChanged(nameof(AreaNumber)); }
        }

        /// <summary>
        /// The cabinet the bottles are kept in (printed on the ticket and labels).
        /// </summary>
        public string Cabinet
        {
            get { return cabinet; }
            set { cabinet = value; RaiseNotifyPropertyChanged(nameof(Cabinet)); }
        }

        /// <summary>
        /// The remark of the action (the remark pages edit it).
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set { remark = value; RaiseNotifyPropertyChanged(nameof(Remark)); }
        }

        public Customer Customer
        {
            get { return customer; }
        }

        public IViewCommand SelectProductCommand { get; private set; }

        /// <summary>
        /// msg is always empty. The result is false only if OnCustomerChanging refuses, which it
        /// never does here. The field is set and announced before OnCustomerChanged copies the name
        /// and phone.
        /// </summary>
        public bool ChangeCustomer(Customer customer, out string msg)
        {
            msg = string.Empty;
            var previous = this.customer;
            if (!OnCustomerChanging(previous, customer))
            {
                return false;
            }
            this.customer = customer;
            RaiseNotifyPropertyChanged(nameof(Customer));
            OnCustomerChanged(previous, customer);
            return true;
        }

        public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            // Every change is accepted.
            return true;
        }

        public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
            // Clearing the customer keeps the name and phone already entered, so the deposit still
            // has a depositor.
            if (currentCustomer != null)
            {
                ConsumerName = currentCustomer.Name;
                ConsumerTel = currentCustomer.Tel;
            }
        }

        /// <summary>
        /// The table the customer sits at (the restaurant table chosen on the take-out page).
        /// </summary>
        internal void SetTable(RestaurantTable table, RestaurantArea area)
        {
            tableCardNo = table?.Name;
            // Area "A" and table "8" give TableNo "A 8" and tableCardNo "8". With no area name
            // TableNo is just "8", and a null table clears both.
            TableNo = table == null ? null : ((area?.Name == null ? string.Empty : area.Name + " ") + table.Name);
        }

        /// <summary>
        /// Saves the order: a new deposit is added, a renewal adds the new lines to the order, an
        /// edit sends the changed, added and removed lines.
        /// </summary>
        internal bool Save(out string msg)
        {
            // Either a name or a phone is enough.
            if (string.IsNullOrWhiteSpace(ConsumerName) && string.IsNullOrWhiteSpace(ConsumerTel))
            {
                msg = "请设置寄存人！".Localize();
                return false;
            }
            if (!Items.Any())
            {
                msg = "请添加寄存商品！".Localize();
                return false;
            }
            // The first line that fails stops the save, and its message is returned.
            foreach (var item in Items)
            {
                if (!item.CheckItem(out msg))
                {
                    return false;
                }
            }

            // BuildOrder supplies the header; each branch below adds the lines in the shape its
            // call needs.
            var dto = BuildOrder();
            var service = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
            switch (OperateType)
            {
                case OperateType.Add:
                    dto.items = Items.Select(o => o.BuildItem(OperateType.Add)).ToList();
                    // true marks an add; the edit branch passes false to the same call.
                    return service.AddOrUpdateBeverageDepositOrder(dto, true, out msg);
                case OperateType.Renew:
                    dto.addItems = Items.Select(o => o.BuildItem(OperateType.Renew)).ToList();
                    return service.RenewBeverageDepositOrder(dto, out msg);
                default:
                    dto.addItems = Items.Where(o => o.OrderItemId == 0).Select(o => o.BuildItem(OperateType.Edit)).ToList();
                    dto.updateItems = Items.Where(o => o.OrderItemId != 0 && o.IsHasUpdate).Select(o => o.BuildUpdateItem()).ToList();
                    dto.delOrderItemIds = delOrderItemIds?.Where(o => o != 0).ToList();
                    return service.AddOrUpdateBeverageDepositOrder(dto, false, out msg);
            }
        }

        /// <summary>
        /// A deposit request (申请单): the order as the editor holds it goes to the back office to
        /// wait for a manager's approval, instead of being saved.
        /// </summary>
        internal bool SendRequest(out string msg)
        {
            // These checks repeat those of Save, so a change to one set must be made in the other.
            if (string.IsNullOrWhiteSpace(ConsumerName) && string.IsNullOrWhiteSpace(ConsumerTel))
            {
                msg = "请设置寄存人！".Localize();
                return false;
            }
            if (!Items.Any())
            {
                msg = "请添加寄存商品！".Localize();
                return false;
            }
            foreach (var item in Items)
            {
                if (!item.CheckItem(out msg))
                {
                    return false;
                }
            }
            var dto = BuildOrder();
            // Lines are built with the editor's own OperateType, and no add, update or delete
            // split is made.
            dto.items = Items.Select(o => o.BuildItem(OperateType)).ToList();
            // With no current cashier the name passed is null.
            var request = BeverageDepositRequestOrderMapper.ToCreateRequest(dto, Cashier.Current?.Name);
            return InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>().AddBeverageDepositRequestOrder(request, out msg);
        }

        internal bool CheckTakeOutItemConfirm(out string msg)
        {
            // At least one line must take something out.
            if (!Items.Any(o => o.TakeoutQuantity > 0))
            {
                msg = "请设置取出数量！".Localize();
                return false;
            }
            // Then no line may be negative or exceed its remaining amount. For example, remaining
            // 3 with take-out 4 is refused, naming that product.
            var over = Items.FirstOrDefault(o => o.TakeoutQuantity < 0 || o.TakeoutQuantity > o.RemainQuantity);
            if (over != null)
            {
                msg = string.Format("商品【{0}】取出数量不能大于剩余数量！".Localize(), over.ProductName);
                return false;
            }
            // msg is set here because the checks above leave it unset on success.
            msg = string.Empty;
            return true;
        }

        internal bool OnTackOutConfirm(out string msg)
        {
            // Run only after CheckTakeOutItemConfirm passes. Lines with zero are left out, and
            // cashierUid is 0 with no cashier.
            var dto = new TakeOutBeverageDepositOrderDto
            {
                uid = orderUid,
                remark = Remark,
                tableNo = TableNo,
                tableCardNo = tableCardNo,
                cashierUid = Cashier.Current?.UId ?? 0,
                takeItems = Items.Where(o => o.TakeoutQuantity > 0).Select(o => o.BuildTakeOutItem()).ToList()
            };
            return InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>().TakeOutBeverageDepositOrder(dto, out msg);
        }

        internal bool CheckTakeToBackItemConfirm(out string msg)
        {
            // Same rules as the take-out check, applied to OperateToStockQuantity.
            if (!Items.Any(o => o.OperateToStockQuantity > 0))
            {
                msg = "请设置回库数量！".Localize();
                return false;
            }
            var over = Items.FirstOrDefault(o => o.OperateToStockQuantity < 0 || o.OperateToStockQuantity > o.RemainQuantity);
            if (over != null)
            {
                msg = string.Format("商品【{0}】回库数量不能大于剩余数量！".Localize(), over.ProductName);
                return false;
            }
            msg = string.Empty;
            return true;
        }

        internal bool OnTackToBackConfirm(out string msg)
        {
            // Only lines with a positive back-to-stock amount are sent.
            var dto = new TakeBeverageDepositToBackDto
            {
                uid = orderUid,
                remark = Remark,
                cashierUid = Cashier.Current?.UId ?? 0,
                toBackItems = Items.Where(o => o.OperateToStockQuantity > 0).Select(o => o.BuildTakeToBackItem()).ToList()
            };
            return InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>().TakeBeverageDepositToBack(dto, out msg);
        }

        internal bool CheckChangeExpiredDateTimeItemConfirm(out string msg)
        {
            // A line without Deferment is left unchanged; at least one line needs one.
            if (!Items.Any(o => o.Deferment.HasValue))
            {
                msg = "请设置延期时间！".Localize();
                return false;
            }
            // A new expiry is compared with the current time when the check runs, and one already
            // past is refused.
            var past = Items.FirstOrDefault(o => o.Deferment.HasValue && o.Deferment.Value < DateTime.Now);
            if (past != null)
            {
                msg = string.Format("商品【{0}】延期时间需大于当前时间！".Localize(), past.ProductName);
                return false;
            }
            msg = string.Empty;
            return true;
        }

        internal bool OnChangeExpiredDateTimeConfirm(out string msg)
        {
            // Only lines with a Deferment are sent.
            var dto = new ChangeBeverageDepositExpiredDateDto
            {
                uid = orderUid,
                remark = Remark,
                tableNo = TableNo,
                tableCardNo = tableCardNo,
                cashierUid = Cashier.Current?.UId ?? 0,
                changeExpiredDateTimeItems = Items.Where(o => o.Deferment.HasValue).Select(o => o.BuildBuildChangeExpiredDateTimeItem()).ToList()
            };
            return InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>().ChangeBeverageDepositExpiredDateTime(dto, out msg);
        }

        /// <summary>
        /// Prints the ticket of the action just done: the deposit ticket (开单, 更多编辑), the
        /// renewal ticket or the take-out ticket.
        /// </summary>
        internal void Print(OperateType operateType)
        {
            BeverageDepositTicketTemplate template;
            TagTicketDataReader reader;
            // Add, Edit and every other type fall to the deposit ticket.
            switch (operateType)
            {
                case OperateType.Renew:
                    template = new RenewDepositTicketTemplate();
                    reader = new RenewDepositTicketDataReader();
                    break;
                case OperateType.TackOut:
                    template = new TakeOutDepositTicketTemplate();
                    reader = new TakeOutDepositTicketDataReader();
                    break;
                default:
                    template = new BeverageDepositTicketTemplate();
                    reader = new BeverageDepositTicketDataReader();
                    break;
            }
            // The ticket shows the table, or the area when there is no table, and the lines as
            // they are at this moment.
            template.SetTemplate(ConsumerName, ConsumerTel, TableNo ?? AreaNumber, Cabinet, Items.ToList(), Remark);
            AppPrinter.getAppPrinter().AddTagTicketItem(PrintAction.Ticket, template, reader);
        }

        private BeverageDepositOrderDto BuildOrder()
        {
            // Shared header of Save and SendRequest; the callers add the lines.
            return new BeverageDepositOrderDto
            {
                uid = order?.uid ?? 0,
                orderNo = OrderNo,
                customerName = ConsumerName,
                customerTel = ConsumerTel,
                customerUid = customer?.UId,
                customerNumber = customer?.Number,
                areaNumber = AreaNumber,
                tableNo = TableNo,
                tableCardNo = tableCardNo,
                remark = Remark,
                cashierUid = Cashier.Current?.UId ?? 0,
            };
        }

        /// <summary>
        /// The store's back-to-stock setting (user config BackToInventorySetting, a JSON object);
        /// null when it is not set or cannot be read.
        /// </summary>
        internal static BackToInventorySetting ReadBackToInventorySetting()
        {
            // Any failure, including an unreadable JSON value, gives null, just as an unset value
            // does.
            try
            {
                // With no repository the value is null and the method returns null.
                var json = InstanceFactory.Current.GetInstance<IUserConfigRepository>()?.GetValue(UserConfigKeys.BackToInventorySetting);
                return string.IsNullOrWhiteSpace(json) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<BackToInventorySetting>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void LoadItems(BeverageDepositOrder order)
        {
            // Only lines still in progress are editable; a null line array counts as empty.
            var lines = (order.orderItems ?? new BeverageDepositOrderItem[0]).Where(o => o.status == (int)OrderItemStatus.InProgress).ToList();
            // Products are fetched once for the distinct uids. A line whose product is not found
            // gets null in SetProduct.
            var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetPoductListByUids(lines.Select(o => o.productUid).Distinct()) ?? new List<Product>();
            foreach (var line in lines)
            {
                var editor = new OrderItemEditorViewModel(this);
                editor.SetProduct(products.FirstOrDefault(o => o.uId == line.productUid), line.depositQuantity, line.residualRate);
                // The product and its quantities are set first, then the stored line's values.
                editor.InitOrderItem(line);
                Items.Add(editor);
            }
        }

        private void SelectProduct()
        {
            // The selector opens as a message box, and NewItem, as its Handler, receives the
            // chosen product.
            var args = new RequestProductSelectorEventArgs
            {
                ProductSelectorDialogStyle = ProductSelectorDialogStyle.MessageBox,
                UseProductSelectorDialog = true,
                FunctionEntry = ProductSelectorFunctionEntry.Default,
                Handler = NewItem
            };
            new RequestProductSelectorEvent().RaiseEvent(args);
        }
    }
}
