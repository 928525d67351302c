/*
 * Backs one row of a ticket (sale) list and its detail panel, built from a
 * TicketAddRequestModel.Ticket. The constructor fills the summary fields from the ticket it is
 * given. Select raises OnSelect and then calls LoadingDetail, which runs only once per instance.
 * LoadingDetail fetches the full ticket on a background task, trying the local ticket repository
 * before the customer service. Back on the UI thread it sums card payments, resolves the cashier,
 * store and customer, and has LoadingItems build the amount and payment text and the item rows,
 * grouping combo items under one parent row.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PeltaLin.TicketModule.ViewModels
{
    public class TicketViewModel2 : Bindable
    {
        #region properties

        /// <summary>
        /// Backs IsLoadingDetail, which is true from the start of the background fetch until the
        /// UI-thread continuation has finished filling every detail property.
        /// </summary>
        private bool isLoadingDetail;
        /// <summary>
        /// Set to true before the fetch starts, so a second Select while a load is still running
        /// does not start another load; it is never reset to false here.
        /// </summary>
        public bool Initialized;

        /// <summary>
        /// Set by RequestTicketDetail when the ticket came from the local repository; LoadingItems
        /// reads it to decide whether payment labels go through GetPayMethodName or use the stored
        /// payMethod text as is.
        /// </summary>
        private bool _getTicketFromLocal = false;
        private decimal? payCardAmount;
        private decimal? cardPayAmount;
        private decimal? payAmount;
        private int? ticketUserId;
        private string state;
        private string ticketState;
        private string storeName;
        private string petName;
        private string paymentDetail;
        private string orderAmountDetail;
        private decimal totalAmount;
        private bool isSelected;
        private string sn;
        private string deliveryMode;
        private int? numberOfPeople;
        private TicketAddRequestModel.TicketOnTable ticketOnTable;
        private int no;
        private IEnumerable<SaleGuider> guider;
        private Cashier cashier;
        /// <summary>
        /// Writable backing list for the read-only TicketItems wrapper, so rows appended by
        /// LoadingItems show up in bound views.
        /// </summary>
        private ObservableCollection<TicketItemViewModel> _ticketItems = new ObservableCollection<TicketItemViewModel>();
        private string remark;
        private DateTime paymentTime;
        private Customer customer;

        /// <summary>
        /// Invoked by CheckCommand before IsSelected is set to true.
        /// </summary>
        public Action RefreshSelect { get; set; }
        public Action<TicketAddRequestModel.Ticket> Check { get; set; }

        public TicketAddRequestModel.Ticket Ticket { get; set; }
        #endregion

        /// <summary>
        /// Derives the status labels, delivery mode and header amounts from the ticket passed in,
        /// without doing any repository or service lookup.
        /// </summary>
        public TicketViewModel2(TicketAddRequestModel.Ticket ticket)
        {
            // The wrapper is created over _ticketItems before anything else, so TicketItems is
            // never null, even before details load.
            TicketItems = new ReadOnlyObservableCollection<TicketItemViewModel>(_ticketItems);

            Ticket = ticket;
            Sn = ticket.sn;
            // Refund codes 1 and 3 are tested first, so they win over reversed == 1; a plain sale
            // sets only TicketState and leaves State null.
            if (ticket.refund == 1 || ticket.refund == 3)
            {
                State = LocalizeExtensions.Localize("退款");
                TicketState = LocalizeExtensions.Localize("退单");
            }
            else if (ticket.reversed == 1)
            {
                State = LocalizeExtensions.Localize("反结账");
                TicketState = LocalizeExtensions.Localize("作废");
            }
            else
            {
                TicketState = LocalizeExtensions.Localize("销售");
            }
            TotalAmount = ticket.totalAmount;
            this.TicketUserId = ticket.userId;
            PetName = ticket.petName;
            // Both card totals start at 0 rather than null, because LoadingDetail adds to them
            // with += and a nullable decimal that was null would stay null.
            PayCardAmount = 0m;
            CardPayAmount = 0m;
            // Delivery type ids 1, 2 and 3 each map to a localized label; any other id, or a
            // missing one, gives an empty string.
            if (ticket.ticketDeliveryTypeId != null)
            {
                switch (ticket.ticketDeliveryTypeId.Value)
                {
                    case 1:
                        DeliveryMode = LocalizeExtensions.Localize("送货上门");
                        break;
                    case 2:
                        DeliveryMode = LocalizeExtensions.Localize("外卖");
                        break;
                    case 3:
                        DeliveryMode = LocalizeExtensions.Localize("堂食");
                        break;
                    default:
                        DeliveryMode = "";
                        break;
                }
            }
            else
            {
                DeliveryMode = "";
            }
            TicketOnTable = ticket.ticketOnTable; ;
            PaymentTime = ticket.datetime;
            // Details are not loaded here; they are fetched on first selection through Select.
            SelectCommand = new ActionCommand(Select);
        }

        /// <summary>
        /// 选择事件
        /// </summary>
        public ICommand SelectCommand { get; private set; }

        /// <summary>
        /// OnSelect is raised before the detail load starts, so handlers see this row before any of
        /// its detail properties change.
        /// </summary>
        public void Select()
        {
            if (OnSelect != null) OnSelect(this);
            LoadingDetail();
        }

        public Action<TicketViewModel2> OnSelect;

        /// <summary>
        /// Private setter: only LoadingDetail switches this flag on and off.
        /// </summary>
        public bool IsLoadingDetail
        {
            get => isLoadingDetail;
            private set
            {
                isLoadingDetail = value;
                RaiseNotifyPropertyChanged("IsLoadingDetail");
            }
        }

        /// <summary>
        /// 加载销售详情信息
        /// </summary>
        private void LoadingDetail()
        {
            // The guard plus the flag set just below make the fetch happen at most once per
            // instance, even if the first load yields no new ticket.
            if (Initialized)
                return;

            Initialized = true;

            TicketAddRequestModel.Ticket ticket = null;
            IsLoadingDetail = true;
            // The fetch runs on a thread-pool task. ContinueWith runs even if that task faults,
            // and in that case ticket stays null.
            Task.Factory.StartNew(() => { ticket = this.RequestTicketDetail(Sn); })
                .ContinueWith(task =>
                {
                    // The continuation hops to the UI thread through BeginInvoke, so every bound
                    // property below is set there.
                    PeltalinApplication.BeginInvoke(() =>
                    {
                        // The fetched ticket replaces the constructor's ticket only if it is
                        // non-null and has the same sn; otherwise the detail is built from the
                        // original.
                        if (ticket != null && ticket.sn == Sn) Ticket = ticket;
                        Remark = Ticket.remark;
                        Guiders = Ticket.saleGuiderList;

                        // Payments are sorted by the PayName of the matching pay method from the
                        // payment repository. The punch-card name feeds PayCardAmount, and the
                        // stored-value, shopping and prepaid card names feed CardPayAmount. Any
                        // other name, or an unmatched code (which gives ""), is not summed here.
                        if (Ticket.ticketpayments != null && Ticket.ticketpayments.Count > 0)
                        {
                            IEnumerable<PayMethodSwitch> pmPayMethods = ObjectsContainer.GetObject<IPaymentRepository>()
                            .GetAllPayments(true, true, false);

                            foreach (var payment in Ticket.ticketpayments)
                            {
                                string sPayMethodName = pmPayMethods?.Where(o => o.PayMethodCode == payment.payMethodCode)?.FirstOrDefault()?.PayName ?? "";
                                if (sPayMethodName == LocalizeExtensions.Localize("次卡"))
                                {
                                    PayCardAmount += payment.amount;
                                }
                                else if (sPayMethodName == LocalizeExtensions.Localize("储值卡") || sPayMethodName == LocalizeExtensions.Localize("购物卡") || sPayMethodName == LocalizeExtensions.Localize("预付卡"))
                                {
                                    CardPayAmount += payment.amount;
                                }
                            }
                        }
                        // PayAmount is what is left after the two card totals. For example, a
                        // total of 100 with 30 on a punch card and 20 on a stored-value card gives
                        // 100 - 30 - 20 = 50.
                        var totalamount = Ticket.totalAmount;
                        var nPayCardAmout = this.PayCardAmount;
                        var nCardPayAmount = this.CardPayAmount;
                        this.PayAmount = (totalamount - nPayCardAmout) - nCardPayAmount;

                        // The cashier lookup happens only for a positive uid; if nothing matches,
                        // Find leaves Cashier null.
                        if (Ticket.cashierUid > 0)
                        {
                            this.Cashier = ObjectsContainer.GetObject<ICashierRepository>()?.GetAllCashier()?.Find(o => o.UId == Ticket.cashierUid);
                        }
                        if (Ticket.userId != null)
                        {
                            // The store name is the Company of the user whose Id equals the
                            // ticket's userId, or "" if there is no match.
                            this.StoreName = ObjectsContainer.GetObject<IBrotherUserServices>()?.QueryAllBrotherUsers()?.Where(o => o.Id == Ticket.userId.Value)?.FirstOrDefault()?.Company ?? "";
                        }
                        if(Ticket.customerUid > 0)
                        {
                            Customer customer = null;
                            // If the query reports failure, the out value is forced to null, so
                            // Customer ends up either a found customer or null.
                            if (!PosTouch.CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, Ticket.customerUid, out customer))
                            {
                                customer = null;
                            }
                            this.Customer=customer;
                        }

                        // Items are built only after Ticket has been replaced, because
                        // LoadingItems reads this.Ticket. IsLoadingDetail is cleared only after
                        // they are built.
                        LoadingItems();

                        IsLoadingDetail = false;
                    });
                });
        }


        /// <summary>
        /// Each read of the getter builds a new ActionCommand that ignores its parameter.
        /// </summary>
        public ICommand CheckCommand
        {
            get
            {
                // RefreshSelect runs before IsSelected is set to true, so whatever it changes is
                // already in place when the true value is raised.
                return new ActionCommand(obj =>
                {
                    if (RefreshSelect != null)
                        RefreshSelect();

                    IsSelected = true;
                });
            }
        }

        /// <summary>
        /// 查询接单详情
        /// </summary>
        /// <param name="ticketSn"></param>
        /// <returns></returns>
        private TicketAddRequestModel.Ticket RequestTicketDetail(string ticketSn)
        {
            // Runs on the background task started by LoadingDetail and returns null when neither
            // source yields a ticket.
            string sapbody = "";
            TicketAddRequestModel.Ticket ticket = null;

            var lticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            var ticketServices = ObjectsContainer.GetObject<ITicketServices>();

            // The local repository is tried first, by ticket sn; the customer service is asked
            // only when no local ticket exists.
            var lJFTTicket = lticketRepository.GetByTicketSn(ticketSn);
            if (lJFTTicket != null)
            {
                // The flag is set before the conversion, so it stays true even if this method then
                // returns null.
                _getTicketFromLocal = true;
                ticket = ticketServices.ConvertTicketsToRequest(new List<Ticket>() { lJFTTicket }, false)?.tickets?.FirstOrDefault();
                if (ticket == null)
                    return null;
                // A local ticket takes the current account's company as userCompany.
                ticket.userCompany = SecurityContext.Account.Company;
            }
            else
            {
                var custommerServuces = ObjectsContainer.GetObject<ICustomerServices>();
                // A remote lookup uses TicketUserId, or 0 when it is null, together with Sn. The
                // sapbody out value is not used after the call.
                ticket = custommerServuces.GetTicketItemHistory(new QueryTicketDetailRequestModel(TicketUserId ?? 0, Sn), out sapbody);
            }
            return ticket;
        }

        /// <summary>
        /// 加载详情列表集合
        /// </summary>
        private void LoadingItems()
        {
            // Runs on the UI thread from LoadingDetail and builds the amount breakdown, the
            // payment text, PetName and the item rows from the current Ticket.
            var nTicket = this.Ticket;
            decimal totalAmount = 0;
            decimal discountAmount = 0;
            // PetName is cleared and rebuilt from each item's next-consumption reminder, replacing
            // the value the constructor set.
            PetName = string.Empty;
            List<TicketAddRequestModel.TicketItem> items = new List<TicketAddRequestModel.TicketItem>();
            // Regular items come first, then package items; each missing list counts as empty.
            items.AddRange(nTicket?.ticketItems ?? new List<TicketAddRequestModel.TicketItem>());
            items.AddRange(nTicket?.ticketPackageItems ?? new List<TicketAddRequestModel.TicketItem>());

            if (items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    // ID is numbered 1..n across both lists in that order.
                    items[i].ID = i + 1;
                    // Gross is sellPrice × quantity, and the discount is gross minus the item's
                    // totalAmount. For example, price 10, quantity 3 and totalAmount 25 add 30 to
                    // the goods total and 5 to the discount.
                    totalAmount += items[i].sellPrice * items[i].quantity;
                    discountAmount += items[i].sellPrice * items[i].quantity - items[i].totalAmount;
                    if (!string.IsNullOrEmpty(items[i].ticketItemNextConsumptionReminder?.petName))
                    {
                        // Each name is added with a leading separator; the first one is stripped
                        // further down.
                        PetName += "、" + items[i].ticketItemNextConsumptionReminder?.petName;
                    }
                }
            }

            // For example, goods of 30 with a discount of 5 and no fees read "商品总额 ￥30.00 - 折扣
            // ￥5.00 = 订单总金额 ￥25.00".
            StringBuilder nOrderAmountDetail = new StringBuilder();
            //显示商品总金额 - 折扣 + 服务费+ 税费 = 订单总金额
            nOrderAmountDetail.Append(string.Format(LocalizeExtensions.Localize("商品总额 ￥{0:F2}"), totalAmount));

            // The discount, service fee and tax parts appear only when nonzero. The closing total
            // is always appended and uses the ticket's own totalAmount, not the figures summed
            // above.
            if (discountAmount != 0)
            {
                nOrderAmountDetail.Append(string.Format(LocalizeExtensions.Localize(" - 折扣 ￥{0:F2}"), discountAmount));
            }

            if ((nTicket?.serviceFee ?? 0) != 0)
            {
                nOrderAmountDetail.Append(string.Format(LocalizeExtensions.Localize(" + 服务费 ￥{0:F2}"), nTicket?.serviceFee));
            }

            if ((nTicket?.taxFee ?? 0) != 0)
            {
                nOrderAmountDetail.Append(string.Format(LocalizeExtensions.Localize(" + 税费 ￥{0:F2}"), nTicket?.taxFee));
            }

            nOrderAmountDetail.Append(string.Format(LocalizeExtensions.Localize(" = 订单总金额 ￥{0:F2}"), nTicket?.totalAmount));
            OrderAmountDetail = nOrderAmountDetail.ToString();

            // Payments with amount 0 are left out. When there is no payment list, PaymentDetail
            // keeps its earlier value.
            var listPayWay = new List<string>();
            if (nTicket != null)
            {
                var plist = Ticket.ticketpayments;
                if (plist != null)
                {
                    foreach (var payway in plist)
                    {
                        if (payway.amount != 0)
                        {
                            // Local tickets pass the code and the raw method text to
                            // GetPayMethodName; remote tickets show payMethod exactly as stored.
                            if (_getTicketFromLocal)
                            {
                                listPayWay.Add(string.Format("{0} ￥{1:F2}", GetPayMethodName(payway.payMethodCode, payway.payMethod, payway.payMethod), payway.amount));
                            }
                            else
                            {
                                listPayWay.Add(string.Format("{0} ￥{1:F2}", payway.payMethod, payway.amount));
                            }
                        }
                    }
                    // For example, cash 20 plus a card 30 becomes "<cash label> ￥20.00+<card
                    // label> ￥30.00".
                    PaymentDetail = string.Join("+", listPayWay.ToArray());
                }
            }

            // Drops the leading separator, so "、A、B" becomes "A、B".
            if (!string.IsNullOrEmpty(PetName))
            {
                PetName = PetName.Substring(1);
            }

            // Each row is either a plain item or a combo parent whose TicketItemsSub holds its
            // member items. Row Ids count top-level rows only.
            if (items.Any())
            {
                List<TicketItemViewModel> ticketItemViewModel2List = new List<TicketItemViewModel>();
                
                // Combo groups, combos and products are each read once, before the loop, and then
                // searched in memory for every item.
                var lComboUtil = ObjectsContainer.GetObject<IPromotionComboRepository>();
                var productUtil = ObjectsContainer.GetObject<IProductRepository>();

                // 查询组合集团和组合分组集合
                IEnumerable<PromotionComboGroup> listPromotionComboGroup = lComboUtil.GetPromotionComboGroup(true, null);

                // 查询组合分组内的商品集合
                IEnumerable<PromotionCombo> listPromotionCombo = lComboUtil.GetAllPromotionCombos();

                // 查询商品集合
                IEnumerable<Product> listProduct = productUtil.GetPoductList();

                int index = 0;
                foreach (var item in items)
                {
                    // 获取TicketItem中组合折扣明细，判断是否包含组合
                    TicketItemDiscountDetail discountDetail = item?.discountDetails?.FirstOrDefault(o => o.discountType == "PROMOTION_COMBO");
                    // An item belongs to a combo when it has a discount detail of type
                    // PROMOTION_COMBO. Items that share the same discountRuleUid are gathered
                    // under one parent row.
                    if (discountDetail != null)
                    {
                        // 获取List<TicketItemViewModel>中的组合
                        TicketItemViewModel ticketItemViewModel2 = ticketItemViewModel2List?.FirstOrDefault(o => o.discountRuleUid == discountDetail.discountRuleUid);

                        // 获取商品信息
                        Product itemProduct = listProduct.FirstOrDefault(o => o.uId == item.productUid);

                        // 百货版本\微微版本加载商品信息
                        if (PosClientContext.IndustryVersion == IndustryVersion.BH || PosClientContext.IndustryVersion == IndustryVersion.CYWW)
                        {
                            // For the two industry versions checked, the product's attributes are
                            // copied onto the ticket item before it is wrapped.
                            item.productAttribute1 = itemProduct?.attribute1;
                            item.productAttribute2 = itemProduct?.attribute2;
                        }
                        // The first member of a combo creates the parent row and takes the next
                        // Id; later members only join its TicketItemsSub.
                        if (ticketItemViewModel2 == null)
                        {
                            index++;
                            // 组合集合中无此组合时生成新组合
                            PromotionComboGroup promotionComboGroup = listPromotionComboGroup?.FirstOrDefault(o => o.promotionRuleUId == discountDetail.discountRuleUid);
                            PromotionCombo promotionCombo = listPromotionCombo?.FirstOrDefault(o => o.PromotionRuleUId == discountDetail.discountRuleUid && o.ProductUId == item.productUid);
                            // The parent row is synthetic. Its name and price come from the combo
                            // group, and its quantity is the item quantity divided by the combo's
                            // per-product quantity; for example, 4 / 2 gives 2. Because ?? binds
                            // looser than /, a missing combo makes the whole division null and the
                            // quantity falls back to 1.
                            TicketAddRequestModel.TicketItem newItem = new TicketAddRequestModel.TicketItem();
                            // 如果组合集团为空，组合名称赋值空
                            newItem.name = promotionComboGroup?.comboName;
                            // 组合分组人数为空组合数量为1，否则计算组合数量
                            newItem.quantity = item.quantity / promotionCombo?.ProductQuantity ?? 1;
                            // 组合分组价格为空组合售价为0，否则赋值组合售价
                            newItem.sellPrice = promotionComboGroup?.comboPrice ?? 0;
                            // For example, a combo price of 50 × quantity 2 gives a row total of
                            // 100; with no group found, the price is 0 and so is the total.
                            newItem.totalAmount = newItem.sellPrice * newItem.quantity;
                            TicketItemViewModel viewModel2 = new TicketItemViewModel(newItem);
                            viewModel2.Id = index;
                            viewModel2.discountRuleUid = discountDetail.discountRuleUid;
                            // The member row keeps the real ticket item and its product but gets
                            // no Id of its own.
                            TicketItemViewModel itemViewModel2 = new TicketItemViewModel(item);
                            itemViewModel2.Product = itemProduct;
                            viewModel2.TicketItemsSub = new List<TicketItemViewModel>() { itemViewModel2 };
                            ticketItemViewModel2List.Add(viewModel2);
                        }
                        else
                        {
                            // +++商品信息
                            TicketItemViewModel itemViewModel2 = new TicketItemViewModel(item);
                            itemViewModel2.Product = itemProduct;
                            // Adds to the list created for the first member, so all members of one
                            // rule stay under a single parent.
                            ticketItemViewModel2.TicketItemsSub.Add(itemViewModel2);
                        }

                    }
                    else
                    {
                        // Plain items each take the next top-level Id, numbered after any combo
                        // parents that came before them.
                        index++;

                        // 获取商品信息
                        Product itemProduct = listProduct.FirstOrDefault(o => o.uId == item.productUid);

                        if (PosClientContext.IndustryVersion == IndustryVersion.BH || PosClientContext.IndustryVersion == IndustryVersion.CYWW)
                        {
                            item.productAttribute1 = itemProduct?.attribute1;
                            item.productAttribute2 = itemProduct?.attribute2;
                        }

                        TicketItemViewModel itemViewModel2 = new TicketItemViewModel(item);
                        itemViewModel2.Id = index;
                        itemViewModel2.Product = itemProduct;
                        ticketItemViewModel2List.Add(itemViewModel2);
                    }
                }
                // Rows are appended in one batch, so the bound collection changes only after
                // grouping is complete.
                _ticketItems.AddRange(ticketItemViewModel2List);
            }
        }

        /// <summary>
        /// Resolves a display name for a payment: first by code, then by known method names, then
        /// by the text after a dot, and last by defVal.
        /// </summary>
        [Obsolete]
        private string GetPayMethodName(int? PayMethodCode, string PayMethod, string defVal = "")
        {
            // 优先采用运营后台名称
            if (PayMethodCode != null)
            {
                // A non-empty ShowName from the payment repository for a matching code is returned
                // at once. A null code, no match or an empty ShowName falls through to the text
                // rules.
                IEnumerable<PayMethodSwitch> pmPayMethods = ObjectsContainer.GetObject<IPaymentRepository>()
                    .GetAllPayments(true, true, false);

                string sPayMethodName = pmPayMethods?.FirstOrDefault(o => o.PayMethodCode == PayMethodCode)?.ShowName;
                if (!string.IsNullOrEmpty(sPayMethodName))
                {
                    return sPayMethodName;
                }
            }

            // 根据旧收银机中方法名返回对应的中文名
            string payMethod = PayMethod?.ToUpper();
            // Comparisons run on the upper-cased method text. The localized strings are compared
            // to that upper-cased text too, which leaves Chinese text unchanged.
            if (payMethod == "ALIPAYINSTORE" || payMethod == "ALIPAY" || payMethod == LocalizeExtensions.Localize("支付宝主扫"))
            {
                payMethod = LocalizeExtensions.Localize("支付宝");
            }
            else if (payMethod == "JDPAYINSTORE")
            {
                payMethod = LocalizeExtensions.Localize("京东支付");
            }
            else if (payMethod == "WXPAYINSTORE" || payMethod == LocalizeExtensions.Localize("微主扫") || payMethod == LocalizeExtensions.Localize("微信主扫"))
            {
                payMethod = LocalizeExtensions.Localize("微信支付");
            }
            else if (payMethod == "WXPAY")
            {
                payMethod = LocalizeExtensions.Localize("微信支付");
            }
            else if (payMethod == "CASH")
            {
                payMethod = LocalizeExtensions.Localize("现金");
            }
            else if (payMethod == "CUSTOMERBALANCE")
            {
                payMethod = LocalizeExtensions.Localize("储值卡");
            }
            else if (payMethod == "PREPAIDCARD")
            {
                payMethod = LocalizeExtensions.Localize("预付卡");
            }
            else if (payMethod == "GMCTK")
            {
                payMethod = LocalizeExtensions.Localize("总公司预付卡");
            }
            else if (payMethod == "JLK")
            {
                payMethod = LocalizeExtensions.Localize("行业会员卡");
            }
            else if (payMethod == "JLK_JF")
            {
                payMethod = LocalizeExtensions.Localize("行业积分通");
            }
            else if (payMethod == "ALLINPAY")
            {
                payMethod = LocalizeExtensions.Localize("通联支付");
            }
            else if (payMethod == "POSSCANGYHPAY")
            {
                payMethod = LocalizeExtensions.Localize("启航");
            }
            else if (!string.IsNullOrEmpty(payMethod) && payMethod.ToUpper() == "PLATFORMBALANCE")
            {
                // The extra upper-casing here changes nothing, since payMethod is already
                // upper-cased.
                payMethod = LocalizeExtensions.Localize("平台余额支付");
            }
            else if (!string.IsNullOrEmpty(payMethod) && payMethod.IndexOf(".") > 0)
            {
                // A dot after position 0 keeps the second segment. For example, "abc.def" becomes
                // "ABC.DEF" and then "DEF"; a leading dot does not count.
                payMethod = payMethod.Split('.')[1];
            }
            else if (!string.IsNullOrEmpty(defVal))
            {
                // When nothing matches, defVal is used; with an empty defVal the upper-cased input
                // is returned, or null if PayMethod was null.
                payMethod = defVal;
            }

            return payMethod;
        }

        #region properties
        /// <summary>
        /// Sum of payments whose pay-method name is the punch-card name; it starts at 0 and is
        /// added to once per load.
        /// </summary>
        public decimal? PayCardAmount
        {
            get
            {
                return payCardAmount;
            }
            set
            {
                payCardAmount = value;
                RaiseNotifyPropertyChanged("PayCardAmount");
            }
        }

        public decimal? CardPayAmount
        {
            get
            {
                return cardPayAmount;
            }
            set
            {
                cardPayAmount = value;
                RaiseNotifyPropertyChanged("CardPayAmount");
            }
        }

        /// <summary>
        /// Ticket total minus both card sums, set once by LoadingDetail.
        /// </summary>
        public decimal? PayAmount
        {
            get
            {
                return payAmount;
            }
            set
            {
                payAmount = value;
                RaiseNotifyPropertyChanged("PayAmount");
            }
        }

        public int? TicketUserId
        {
            get
            {
                return ticketUserId;
            }
            set
            {
                ticketUserId = value;
                RaiseNotifyPropertyChanged("TicketUserId");
            }
        }

        public string State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                RaiseNotifyPropertyChanged("State");
            }
        }

        public string TicketState
        {
            get
            {
                return ticketState;
            }
            set
            {
                ticketState = value;
                RaiseNotifyPropertyChanged("TicketState");
            }
        }

        public string StoreName
        {
            get
            {
                return storeName;
            }
            set
            {
                storeName = value;
                RaiseNotifyPropertyChanged("StoreName");
            }
        }

        /// <summary>
        /// Read-only view over _ticketItems; it is empty until LoadingItems appends rows.
        /// </summary>
        public ReadOnlyObservableCollection<TicketItemViewModel> TicketItems { get; private set; }

        public string PetName
        {
            get
            {
                return petName;
            }
            set
            {
                petName = value;
                RaiseNotifyPropertyChanged("PetName");
            }
        }

        public string PaymentDetail
        {
            get
            {
                return paymentDetail;
            }
            set
            {
                paymentDetail = value;
                RaiseNotifyPropertyChanged("PaymentDetail");
            }
        }

        public string OrderAmountDetail
        {
            get
            {
                return orderAmountDetail;
            }
            set
            {
                orderAmountDetail = value;
                RaiseNotifyPropertyChanged("OrderAmountDetail");
            }
        }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            private set
            {
                totalAmount = value;
                RaiseNotifyPropertyChanged("TotalAmount");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Unlike the other setters, this one skips the notification when the value does
                // not change.
                if (isSelected == value)
                    return;
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Key used to fetch the detail ticket and to accept the fetched one only when its sn
        /// matches.
        /// </summary>
        public string Sn
        {
            get { return sn; }
            private set
            {
                sn = value;
                RaiseNotifyPropertyChanged("Sn");
            }
        }

        public string DeliveryMode
        {
            get { return deliveryMode; }
            private set
            {
                deliveryMode = value;
                RaiseNotifyPropertyChanged("DeliveryMode");
            }
        }

        public int? NumberOfPeople
        {
            get { return numberOfPeople; }
            private set
            {
                numberOfPeople = value;
                RaiseNotifyPropertyChanged("NumberOfPeople");
            }
        }

        public TicketAddRequestModel.TicketOnTable TicketOnTable
        {
            get { return ticketOnTable; }
            private set
            {
                ticketOnTable = value;
                RaiseNotifyPropertyChanged("TicketOnTable");
            }
        }

        public int No
        {
            get { return no; }
            set
            {
                no = value;
                RaiseNotifyPropertyChanged("No");
            }
        }

        public IEnumerable<SaleGuider> Guiders
        {
            get { return guider; }
            private set
            {
                guider = value;
                RaiseNotifyPropertyChanged("Guiders");
            }
        }

        public Cashier Cashier
        {
            get { return cashier; }
            set
            {
                cashier = value;
                RaiseNotifyPropertyChanged("Cashier");
            }
        }


        public string Remark
        {
            get { return remark; }
            private set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        public DateTime PaymentTime
        {
            get { return paymentTime; }
            private set
            {
                paymentTime = value;
                RaiseNotifyPropertyChanged("PaymentTime");
            }
        }

        /// <summary>
        /// Null when the ticket has no positive customer uid or when the customer query fails.
        /// </summary>
        public Customer Customer
        {
            get { return customer; }
            private set
            {
                customer = value;
                RaiseNotifyPropertyChanged("Customer");
            }
        }
        #endregion

    }
}
