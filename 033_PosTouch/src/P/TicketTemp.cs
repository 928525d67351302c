/*
 * Exposes one sales ticket to the receipt template engine: properties and methods tagged with
 * TemplateField or TemplateListAttribute supply values for placeholders such as #{总计}, and the two
 * constants give ready 58mm and 80mm templates built from those placeholders. The class also
 * reports print-task keys (action, serial number, web order number, product ids, hang-order ids)
 * to BaseTemp through overrides. A linked web order (SocketOrder) is looked up lazily from
 * webOrderNo on first use and cached, unless one is injected with SetSocketOrder first. When that
 * order's source is MEITUAN_WAIMAI, most money and payment formatters return null instead of an
 * amount. Most other members are plain value holders, filled by callers before printing and read
 * back by the formatters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;
using PeltaLin.Infrastructure;
using PosTouch.DAL;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using System.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain;

namespace PosTouch.P
{
    [TemplateClass(DefaultFieldFormatterType = typeof(AppInstanceFormatter))]
    partial class TicketTemp : BaseTemp
    {
        #region 快速更改312打印模板
        /// <summary>
        /// 默认58mm打印模板
        /// </summary>
        public const string DefaultTicketTemplate58 = "     [[ #{店名}]]\n"
                                           + "收银员：#{收银员姓名} 牌号：#{牌号}\n"
                                           + "单据号：#{单据号}\n"
                                           + "下单时间：#{下单时间}\n"
                                           + "--------------------------------\n"
                                           + "商品名称     单价  数量   小计\n"
                                           + "#item\n"
                                           + "#{商品名称} #{单价}  #{数量} #{小计}\n"
                                           + "#item\n"
                                           + "--------------------------------\n"
                                           + "原价：#{总计}      总数：#{总数}\n"
                                           + "现价：#{应收}      支付：#{支付方式}\n"
                                           + "实收：#{实收}      找零：#{找零}\n"
                                           + "--------------------------------\n"
                                           + "#{会员姓名}#{会员号}\n"
                                           + "#{余额}    #{积分}\n"
                                           + "      欢迎光临！\n";
        /// <summary>
        /// 默认80mm打印模板
        /// </summary>
        public const string DefaultTicketTemplate80 = "     [[ #{店名}]]\n"
                                                        + "收银：#{收银员姓名}(#{收银员工号}) 牌号：#{牌号}\n"
                                                        + "单号：#{单据号}\n"
                                                        + "时间：#{下单时间}\n"
                                                        + "-----------------------------------------------\n"
                                                        + "商品名称            单价    数量      小计\n"
                                                        + "#item\n"
                                                        + "#{商品名称}        #{单价}    #{数量}     #{小计}\n"
                                                        + "#{备注}\n"
                                                        + "#item\n"
                                                        + "-----------------------------------------------\n"
                                                        + "原价：#{总计}             总数：#{总数}\n"
                                                        + "现价：#{应收}             支付：#{支付方式}\n"
                                                        + "实收：#{实收}             找零：#{找零}\n"
                                                        + "-----------------------------------------------\n"
                                                        + "#{会员姓名}#{会员号}\n"
                                                        + "#{余额}     #{积分}\n"
                                                        + "\n       欢迎光临！\n";
        #endregion

        /// <summary>
        /// Initialized to true, so it stays on unless a caller sets it to false.
        /// </summary>
        public bool IsPrintInvoiceQRcode { get; set; } = true;

        /// <summary>
        /// Also initialized to true, independently of IsPrintInvoiceQRcode.
        /// </summary>
        public bool IsPrintInvoiceQRcodeWaiMai { get; set; } = true;

        /// <summary>
        /// Private, so outside code cannot call new TicketTemp(); instances have to come from
        /// members of TicketTemp itself.
        /// </summary>
        private TicketTemp() { }

        #region 订单打印送厨相关
        /// <summary>
        /// Ticket打印任务：默认为订单送单打印Action。
        /// </summary>
        public override PrintAction DefaultPrintAction
        {
            // Fixed value, whatever the ticket's content or state.
            get { return PrintAction.AfterNotifyOrderSucceed; }
        }

        /// <summary>
        /// Ticket的网单凭据
        /// </summary>
        public override string PrintTaskWebOrderNo
        {
            // Returns the web order number as the print task key, so assigning WebOrderNo also
            // changes this key.
            get { return WebOrderNo; }
        }

        /// <summary>
        /// Ticket的流水号凭据
        /// </summary>
        public override string PrintTaskSn
        {
            // Returns the same string as the 流水号 template field.
            get { return Sn; }
        }

        protected override List<long> CreatePrintTaskHangOrderUidsSnapshot()
        {
            // The adapter is only used when it is a Ticket; any other type or null falls through
            // to the null result.
            var ticket = this.DataAdapter as Ticket;
            if (ticket != null && ticket.hangOrderTempUids != null && ticket.hangOrderTempUids.Count > 0)
            {
                // Returns the ticket's own list object rather than a new list, so later changes to
                // hangOrderTempUids show up in the returned value.
                return ticket.hangOrderTempUids;
            }
            // An absent or empty hang-order list gives null, so callers see no snapshot rather
            // than an empty one.
            return null;
        }

        public override List<string> PrintTaskProductDescs
        {
            get
            {
                if (TicketItems != null)
                {
                    // Drops null or empty names but keeps duplicates and item order; items named
                    // "Tea", "", "Tea" give ["Tea", "Tea"].
                    var productDescs = TicketItems.Select(T => T.ProductName).Where(T => !string.IsNullOrEmpty(T)).ToList();
                    return productDescs;
                }
                return null;
            }
        }

        public override List<long> PrintTaskProductUids
        {
            get
            {
                if (TicketItems != null)
                {
                    // Duplicates are removed here, unlike the names list: items with ProductUId 5,
                    // 5, 7 give [5, 7].
                    return TicketItems.Select(T => T.ProductUId).Distinct().ToList();
                }
                return null;
            }
        }
        #endregion

        private bool IsMeituanSource
        {
            get
            {
                // Reading socketOrder can trigger the repository lookup on first use. Every
                // formatter that hides amounts for this source goes through this check.
                return socketOrder != null && socketOrder.OrderSource == "MEITUAN_WAIMAI";
            }
        }

        #region 打印模板映射属性
        #region 基本属性
        /// <summary>
        /// 单据内码
        /// </summary>
        [TemplateField("TicketUid")]
        public string TicketUid
        {
            get
            {
                // Empty string covers both a missing DataSource and a null TicketUid.
                if (this.DataSource?.TicketUid != null)
                {
                    return this.DataSource.TicketUid.Value.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 用户内码
        /// </summary>
        [TemplateField("UserId")]
        public string UserId
        {
            get
            {
                // Comes from the signed-in account in SecurityContext, not from the ticket data.
                return SecurityContext.Account.UserIdInt.ToString();
            }
        }

        /// <summary>
        /// 销售流水号
        /// </summary>
        [TemplateField("流水号")]
        public string Sn
        {
            get
            {
                return sn;
            }
            set
            {
                sn = value;
            }
        }

        /// <summary>
        /// 网单号
        /// </summary>
        public string WebOrderNo
        {
            get
            {
                return webOrderNo;
            }
            set
            {
                webOrderNo = value;
                // Clears the init flag so the next read of socketOrder may look the order up
                // again. That lookup only runs while _socketOrder is still null; an order that is
                // already cached stays until SetSocketOrder replaces it.
                _socketOrderInited = false;
            }
        }

        /// <summary>
        /// True once a lookup has run or an order was assigned; together with _socketOrder it
        /// decides whether the getter queries the repository.
        /// </summary>
        private bool _socketOrderInited = false;
        private SocketOrder _socketOrder;

        /// <summary>
        /// Goes through the private setter, which marks the cache as set, so no lookup by
        /// webOrderNo happens afterwards. Passing null caches null and suppresses the lookup until
        /// WebOrderNo is assigned again.
        /// </summary>
        public void SetSocketOrder(SocketOrder socketOrder)
        {
            this.socketOrder = socketOrder;
        }

        /// <summary>
        /// May run the lazy lookup if no order was injected and none has been loaded yet.
        /// </summary>
        public SocketOrder GetSocketOrder()
        {
            return this.socketOrder;
        }

        /// <summary>
        /// 网单
        /// </summary>
        private SocketOrder socketOrder
        {
            get
            {
                // The lookup runs at most once per reset. With webOrderNo "W1" and nothing cached,
                // the first read queries SocketOrderServiceBase and later reads return the cached
                // result, even if it was null.
                if(!_socketOrderInited && _socketOrder == null)
                {
                    if (!string.IsNullOrEmpty(webOrderNo))
                    {
                        _socketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(webOrderNo);
                    }
                    else
                    {
                        // With no order number there is nothing to query; the flag below still
                        // gets set, so an empty number is not re-checked on each read.
                        _socketOrder = null;
                    }

                    _socketOrderInited = true;
                }
                return _socketOrder;
            }
            set
            {
                // Assigning here, including null, counts as initialized, so the getter will not
                // overwrite the value with a repository result.
                _socketOrder = value;
                _socketOrderInited = true;
            }
        }

        /// <summary>
        /// 订单销售平台
        /// </summary>
        [TemplateField("订单来源")]
        public string GetOrderPlatform()
        {
            // Tickets without a web order are reported as "POS".
            if (socketOrder == null) return "POS";

            // A non-empty platform name from TemplateFieldDataManager wins; an empty or null
            // result falls back to "自营网单".
            var platform = TemplateFieldDataManager.GetOrderPlatform(socketOrder);

            if (!string.IsNullOrEmpty(platform))
            {
                return platform;
            }
            else
            {
                return "自营网单";
            }
        }

        [TemplateField("平台包销")]
        public string GetGuaranteedOrder()
        {
            // Without a web order the field prints as empty.
            if (socketOrder == null) return string.Empty;

            // Only orders whose source is JDDJ_MIAOSONG query the repository; every other source
            // returns empty without any lookup.
            if (socketOrder.OrderSource == "JDDJ_MIAOSONG")
            {
                var orderSocketRepo = ObjectsContainer.GetObject<ISocketOrderRepository>();

                var productOrderTakeAwayInfo = orderSocketRepo.GetProductOrderTakeAwayInfo(socketOrder.Id);
                // A null info object makes the comparison false, so a missing record gives the
                // empty result instead of an exception.
                if (productOrderTakeAwayInfo?.guaranteedOrder == 1)
                {
                    return "京东臻选";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取单据来源
        /// </summary>
        /// <returns></returns>
        public override OrderSourceTemp GetOrderSource()
        {
            // Passes the order's own source when a web order is linked, and null when none is, to
            // the base overload together with the order number.
            return GetOrderSource(webOrderNo, socketOrder?.GetOrderSource());
        }
        #endregion
        #region 导购员信息
        /// <summary>
        /// 导购员
        /// </summary>
        [TemplateField("导购员")]
        [TemplateField("导购员姓名")]
        public string GuiderName
        {
            // Both the 导购员 and 导购员姓名 placeholders resolve to this same value.
            get
            {
                return guiderName;
            }
            set
            {
                guiderName = value;
            }
        }

        /// <summary>
        /// 导购员编号
        /// </summary>
        [TemplateField("导购员编号")]
        public string GuiderNumber
        {
            get
            {
                return guiderNumber;
            }
            set
            {
                guiderNumber = value;
            }
        }
        #endregion
        #region 团餐打印信息
        /// <summary>
        /// 团餐打印信息
        /// </summary>
        [TemplateField("团餐联系人")]
        public string ReceiverName
        {
            get
            {
                return receiverName;
            }
            set
            {
                receiverName = value;
            }
        }

        [TemplateField("团餐联系电话")]
        public string ReceiverPhone
        {
            get
            {
                return receiverPhone;
            }
            set
            {
                receiverPhone = value;
            }
        }

        [TemplateField("团餐取餐方式")]
        public string PickUpType
        {
            get
            {
                return pickUpType;
            }
            set
            {
                pickUpType = value;
            }
        }

        public string LineUP
        {
            get
            {
                return lineUP;
            }
            set
            {
                lineUP = value;
            }
        }


        /// <summary>
        /// Has a template field, unlike LineUP and Deliver, which hold values without a placeholder
        /// of their own.
        /// </summary>
        [TemplateField("桌号", NullText = "")]
        public string TabletNumber
        {
            get
            {
                return tabletNumber;
            }
            set
            {
                tabletNumber = value;
            }
        }

        protected override string OnFormatAreaName()
        {
            // A non-empty joined-table detail blanks the area name; the table-name override below
            // keys on the same test, so both switch together.
            if (!string.IsNullOrEmpty(LineUp_LorroDor))
            {
                return string.Empty;
            }
            return base.OnFormatAreaName();
        }

        protected override string OnFormatTableName()
        {
            if (!string.IsNullOrEmpty(LineUp_LorroDor))
            {
                // With joined tables, the table column prints TabletNumber instead of the base
                // class's table name.
                return this.TabletNumber;
            }
            return base.OnFormatTableName();
        }

        /// <summary>
        /// Any non-empty value here changes how the area and table names are formatted.
        /// </summary>
        [TemplateField("联台桌台明细")]
        public string LineUp_LorroDor { get; set; }


        public string Deliver
        {
            get
            {
                return deliver;
            }
            set
            {
                deliver = value;
            }
        }
        #endregion
        #region 总金额,总数量
        /// <summary>
        /// Raw total; templates read it through FormatTotalAmount, which can hide it.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                return totalAmount;
            }
            set
            {
                totalAmount = value;
            }
        }
        /// <summary>
        /// 总计
        /// </summary>
        [TemplateField("总计", FormatResx = "PrintFormat_CurrencyAllowNull")]
        public decimal? FormatTotalAmount()
        {
            // For MEITUAN_WAIMAI orders the 总计 field gets null instead of an amount; every other
            // order, including POS tickets, gets TotalAmount.
            if (IsMeituanSource)
            {
                return null;
            }
            return TotalAmount;
        }
        /// <summary>
        /// 会员价总计
        /// </summary>
        [TemplateField("会员价总计", FormatResx = "PrintFormat_Currency")]
        public decimal TotalCustomerPrice
        {
            get
            {
                return totalCustomerPrice;
            }
            set
            {
                totalCustomerPrice = value;
            }
        }

        /// <summary>
        /// 商品抹零后总计
        /// </summary>
        [TemplateField("商品抹零后总计", FormatResx = "PrintFormat_Currency")]
        public decimal WeightBarcodeTotalAmount { get; set; }

        public decimal UsedNonCouponDiscountMoney { get; set; }

        public decimal Rounding { get; set; }

        /// <summary>
        /// 到店时间
        /// </summary>
        [TemplateField("到店时间", FormatResx = "PrintFormat_DateTime")]
        public DateTime? ReservationTime { get; set; }

        public DateTime? ReservationBeginTime { get; set; }

        public int? ReservationDeliveryType { get; set; }

        public DateTime? ReservationEndTime { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        [TemplateField("总数", FormatterType = typeof(AppConvertFormatter), Format = "1000")]
        public decimal TotalQty
        {
            get
            {
                // Recomputed by GetTotalQty on each read rather than stored.
                return GetTotalQty();
            }
        }

        /// <summary>
        /// 总件数
        /// </summary>
        [TemplateField("总件数", Format = "0.###")]
        decimal TotalCase
        {
            get
            {
                // Computed by GetTotalCaseCount on each read. The property has no access modifier,
                // so it is private.
                return GetTotalCaseCount();
            }
        }

        /// <summary>
        /// Backs both the 应收 and 实收 formatters.
        /// </summary>
        public decimal DiscountTotalAmount
        {
            get
            {
                return discountTotalAmount;
            }
            set
            {
                discountTotalAmount = value;
            }
        }
        /// <summary>
        /// 应收
        /// </summary>
        [TemplateField("应收", FormatResx = "PrintFormat_CurrencyAllowNull")]
        [TemplateField("消费金额", FormatResx = "PrintFormat_CurrencyAllowNull")]
        public decimal? FormatDiscountTotalAmount()
        {
            // Serves both the 应收 and 消费金额 placeholders, so both are hidden together for
            // MEITUAN_WAIMAI orders.
            if (IsMeituanSource)
            {
                return null;
            }

            return DiscountTotalAmount;
        }

        /// <summary>
        /// 应付
        /// </summary>
        [TemplateField("应付", FormatResx = "PrintFormat_CurrencyAllowNull")]
        public decimal? FormatBusiDiscountTotalAmount()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // A missing DataSource or a null TotalBusiMoney prints as 0. Only a MEITUAN_WAIMAI
            // source yields null.
            return DataSource?.TotalBusiMoney ?? 0.0M;
        }

        /// <summary>
        /// 含税总计
        /// </summary>
        [TemplateField("含税总计", FormatResx = "PrintFormat_Currency")]
        public decimal? TotalMoneyWithTax
        {
            get
            {
                return totalMoneyWithTax;
            }
            set
            {
                totalMoneyWithTax = value;
            }
        }

        public decimal SaveAmount
        {
            get
            {
                return saveAmount;
            }
            set
            {
                saveAmount = value;
            }
        }

        /// <summary>
        /// 节省金额
        /// </summary>
        [TemplateField("节省金额", FormatResx = "PrintFormat_CurrencyAllowNull")]
        public decimal? FormatSaveAmount()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // BusiSaveAmount from the data source wins whenever it is set, even at zero;
            // SaveAmount is only the fallback.
            if (DataSource?.BusiSaveAmount != null)
            {
                return DataSource.BusiSaveAmount;
            }

            return SaveAmount;
        }

        /// <summary>
        /// 优惠折扣含四舍五入，优惠折扣=该金额+舍入金额
        /// </summary>
        [TemplateField("优惠金额含四舍五入金额", FormatResx = "PrintFormat_Currency")]
        public decimal GetDiscountAmountWithRounding()
        {
            // Data-source value first, then the locally set DiscountAmountWithRounding.
            // GetValueOrDefault cannot fall back to zero here because the null case was excluded
            // just above.
            if (DataSource?.BusiDiscountAmountWithRounding != null)
            {
                return DataSource.BusiDiscountAmountWithRounding.GetValueOrDefault();
            }

            return DiscountAmountWithRounding;
        }

        public decimal DiscountAmountWithRounding { get; set; }

        /// <summary>
        /// 优惠折扣不含四舍五入,优惠折扣=该金额
        /// </summary>
        [TemplateField("优惠金额不含四舍五入金额", FormatResx = "PrintFormat_Currency")]
        public decimal GetDiscountAmountNoWithRounding()
        {
            // Same precedence as the with-rounding variant: DataSource value if present, else
            // DiscountAmountNoWithRounding.
            if (DataSource?.BusiDiscountAmountNoWithRounding != null)
            {
                return DataSource.BusiDiscountAmountNoWithRounding.GetValueOrDefault();
            }

            return DiscountAmountNoWithRounding;
        }

        public decimal DiscountAmountNoWithRounding { get; set; }

        /// <summary>
        /// The rounding part on its own, printed next to the two discount variants above.
        /// </summary>
        [TemplateField("四舍五入金额", FormatResx = "PrintFormat_Currency")]
        public decimal DiscountAmountRounding { get; set; }

        public decimal TotalDicount
        {
            get
            {
                return totalDicount;
            }
            set
            {
                totalDicount = value;
            }
        }

        /// <summary>
        /// 总折扣
        /// </summary>
        [TemplateField("整单折扣", FormatterType = typeof(AppConvertFormatter), Format = "%?")]
        public decimal? FormatTotalDiscount()
        {
            if (IsMeituanSource)
            {
                return null;
            }


            //中餐厅100%折扣隐藏整单折扣。
            if (PosClientContext.IsChineseFood)
            {
                // Only Chinese-food clients hide a 100 discount. There TotalDicount 100 gives null
                // and 90 gives 90; other clients print 100 as is.
                if (TotalDicount == 100)
                {
                    return null;
                }
            }
            return TotalDicount;
        }

        public string Receivable
        {
            get
            {
                return receivable;
            }
            set
            {
                receivable = value;
            }
        }
        /// <summary>
        /// 实收
        /// </summary>
        [TemplateField("实收", FormatResx = "PrintFormat_CurrencyAllowNull")]
        public decimal? FormatReceivable()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // Returns DiscountTotalAmount, so 实收 and 应收 print the same amount for
            // non-MEITUAN_WAIMAI orders.
            return DiscountTotalAmount;
        }

        /// <summary>
        /// 实付
        /// </summary>
        [TemplateField("实付", FormatResx = "PrintFormat_CurrencyAllowNull")]
        public decimal? FormatBusiReceivable()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // Sums BusiReceivedAmount over all payments; a null or empty list gives 0. Payments of
            // 30 and 20.5 give 50.5.
            return Payments?.Sum(o => o.BusiReceivedAmount) ?? 0.0M;
        }

        public string KeepChange
        {
            get
            {
                return keepChange;
            }
            set
            {
                keepChange = value;
            }
        }

        /// <summary>
        /// Read by the 存零 formatter, which hides it for MEITUAN_WAIMAI orders.
        /// </summary>
        public decimal TransferDeposit { get; set; }

        /// <summary>
        /// 存零
        /// </summary>
        [TemplateField("存零", FormatResx = "PrintFormat_CurrencyAllowNull")]
        public decimal? FormatTransferDeposit()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // Returned as stored for all other sources, including zero.
            return TransferDeposit;
        }

        #endregion
        #region 补打动作和打印时间
        public int TicketPrintSize
        {
            get
            {
                return ticketPrintSize;
            }
            set
            {
                ticketPrintSize = value;
            }
        }
        public DateTime ? CreateDate
        {
            get
            {
                return createDate;
            }
            set
            {
                createDate = value;
            }
        }
        public DateTime ? HangOrderTime { get; set; }
        #endregion
        #region 支付方式
        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayMethod
        {
            get
            {
                return payMethod;
            }
            set
            {
                // Null or empty values are stored unchanged, so the trim below never runs on null.
                if (string.IsNullOrEmpty(value))
                {
                    payMethod = value;
                }
                else
                {
                    // TrimEnd removes every trailing semicolon: "Cash;Card;;" becomes "Cash;Card".
                    payMethod = value.TrimEnd(';');
                }
            }
        }

        [TemplateField("支付方式")]
        public string FormatPayMethod()
        {
            // The raw PayMethod stays readable; only the template field is blanked for
            // MEITUAN_WAIMAI.
            if (IsMeituanSource)
            {
                return null;
            }

            return PayMethod;
        }

        /// <summary>
        /// 支付方式(券折扣、售价)
        /// </summary>
        [TemplateField("支付方式券售价")]

        public string PayMethodForSellingPrice
        {
            get
            {
                // The getter hides the value for MEITUAN_WAIMAI orders, while the stored field
                // keeps it.
                if (IsMeituanSource)
                {
                    return null;
                }

                return payMethodForSellingPrice;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    payMethodForSellingPrice = value;
                }
                else
                {
                    // Keeps only the second dot-separated segment when the value has at least two
                    // dots and at most one semicolon. "a.b.c" stores "b", and "a.b.c;" also stores
                    // "b" untrimmed. "x.y;z;" has one dot, so it takes the trim branch and stores
                    // "x.y;z".
                    if (value.Split('.').Length > 2 && value.Split(';').Length < 3)
                    {
                        payMethodForSellingPrice = value.Split('.')[1];
                    }
                    else
                    {
                        payMethodForSellingPrice = value.TrimEnd(';');
                    }
                }
            }
        }

        /// <summary>
        /// Source for 实付, 支付合计, 支付平台单号 and 支付实收明细; each of those handles a null list.
        /// </summary>
        public List<TicketPayment> Payments { get; set; }


        [TemplateField("支付平台单号")]
        public string TicketExternalOrderNo
        {
            get
            {
                // Payments without an external order number are skipped. A null list or no numbers
                // gives the empty string.
                var externalOrders = Payments?.Where(T => !string.IsNullOrEmpty(T.externalOrderNo));
                if (externalOrders != null && externalOrders.Count() > 0)
                {
                    List<string> externalOrderList = new List<string>();
                    foreach (var i in externalOrders)
                    {
                        externalOrderList.Add(i.externalOrderNo);
                    }
                    // Joined with the full-width semicolon: numbers "A1" and "B2" print as
                    // "A1；B2".
                    return string.Join("；", externalOrderList);
                }
                return "";
            }
        }

        public int PeopleQty
        {
            get
            {
                return peopleQty;
            }
            set
            {
                peopleQty = value;
            }
        }

        public string CustomerRewardPoint
        {
            get
            {
                // When NotNeedRewardPoint is true the getter returns "--" whatever value was
                // stored.
                if (NotNeedRewardPoint)
                {
                    return "--";
                }
                return customerRewardPoint;
            }
            set
            {
                customerRewardPoint = value;
            }
        }

        /// <summary>
        /// 优惠优惠
        /// </summary>
        public string PaymentDiscoutAmounts { get; set; }

        /// <summary>
        /// 支付优惠
        /// </summary>
        [TemplateField("支付优惠")]
        public string FormatPaymentDiscoutAmounts()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // Only details with isOpenIncome set are summed; a null list gives zero. Open amounts
            // 1.50 and 2.00 give "3.50". The text comes from decimal.ToString, with no currency
            // format attribute on this field.
            var amount = DiscountDetails?.Where(o => o.isOpenIncome).Sum(o => o.discountTotalAmount) ?? decimal.Zero;
            return amount.ToString();
        }

        /// <summary>
        /// 支付合计（等同于支付实收）
        /// </summary>
        [TemplateField("支付合计", FormatResx = "PrintFormat_CurrencyAllowNull")]
        public decimal? FormatPaymentTotalAmount()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // Delegates to the 实付 calculation, so 支付合计 always equals 实付; the source check there
            // repeats this one.
            return FormatBusiReceivable();
        }

        /// <summary>
        /// 支付实收明细
        /// </summary>
        [TemplateListAttribute("支付实收明细")]
        public List<TicketPaymentTemp> FormatPaymentReceivables()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // Without payments the result is an empty list rather than null, so the list
            // placeholder renders no rows.
            List<TicketPaymentTemp> paymentTempList = new List<TicketPaymentTemp>();
            if (Payments?.Any() ?? false)
            {
                // Both lookup lists are loaded once per call, before the loop, not once per
                // payment.
                var paymentRepo = ObjectsContainer.GetObject<IPaymentRepository>();
                var paySwitchList = paymentRepo.GetAllPayments(true, true);
                var couponSwitchList = paymentRepo.GetAllCommonCouponPay();
                foreach (var payment in Payments)
                {
                    TicketPaymentTemp paymentTemp = new TicketPaymentTemp();
                    paymentTemp.Amount = payment.Amount;
                    // Name precedence: the payment's own PayMethodName, then the ShowName of a
                    // payment switch with the same PayMethodCode, then a common-coupon entry with
                    // that code.
                    var newname = payment.PayMethodName;
                    if (string.IsNullOrEmpty(newname))
                    {
                        newname = paySwitchList?.FirstOrDefault(o => o.PayMethodCode == payment.PayMethodCode)?.ShowName;
                    }
                    if (!string.IsNullOrEmpty(newname))
                    {
                        paymentTemp.Name = newname;
                    }
                    else
                    {
                        // Reached only when both earlier sources gave no name; if this one also
                        // fails, Name stays unset but the row is still added with its amount.
                        var newname2 = couponSwitchList?.FirstOrDefault(o => o.PaymethodCode == payment.PayMethodCode)?.ShowName;
                        if (!string.IsNullOrEmpty(newname2))
                        {
                            paymentTemp.Name = newname2;
                        }
                    }
                    paymentTempList.Add(paymentTemp);
                }
            }
            return paymentTempList;
        }
        #endregion
        /// <summary>
        /// 打印折扣、计算折扣
        /// </summary>
        public decimal? TaxFee { get; set; }
        /// <summary>
        /// Optional fees; null and zero are different values for these nullable properties.
        /// </summary>
        public decimal? ServiceFee { get; set; }
        public decimal? ShippingFee { get; set; }
        public decimal? PackageFee { get; set; }

        /// <summary>
        /// 获取积分
        /// </summary>
        public decimal CustomerPoint { get; set; }
        
        /// <summary>
        /// ActionType and isRefund are set from outside and only stored here.
        /// </summary>
        public int ActionType { get; set; }
        public bool isRefund { get; set; }
        
        /// <summary>
        /// 预付卡余额
        /// </summary>
        [TemplateField("预付卡余额", FormatterType = typeof(AppConvertFormatter))]
        public decimal PrepaidCardBalance { get; set; }

        public decimal CreditAmount { get; set; }

        public string CustomerizeTitleTail { set; get; }

        /// <summary>
        /// Package items of the linked web order, supplied by the caller rather than loaded through
        /// socketOrder.
        /// </summary>
        public List<PeltaLin.Domain.Objects.SocketOrderItem> SocketOrderPackageItems { get; set; }

        /// <summary>
        /// Feeds the 支付优惠 sum, where only entries with isOpenIncome count.
        /// </summary>
        public List<PeltaLin.Domain.Objects.Ticket.TicketDiscountDetail> DiscountDetails { get; set; }

        /// <summary>
        /// Read by HasCashCouponPayItems below.
        /// </summary>
        public Ticket.CashCouponPaySummary CashCouponPaySummary { get; set; }

        #endregion

        public bool HasCashCouponPayItems()
        {
            // True only if some non-null item has a nonzero cashCouponUseAmount. A null summary or
            // list makes the chain null, and the comparison with true turns that into false.
            return CashCouponPaySummary?.cashCouponPayItems?.Any(T => T != null && T.cashCouponUseAmount != decimal.Zero) == true;
        }

        /// <summary>
        /// Backing fields for the wrapped properties above; setters store values unchanged, except
        /// payMethod and payMethodForSellingPrice, which are normalized on write.
        /// </summary>
        private string sn;
        private string webOrderNo;
        private string guiderName;
        private string guiderNumber;
        private string receiverName;
        private string receiverPhone;
        private string pickUpType;
        private string lineUP;
        private string tabletNumber;
        private string deliver;
        private decimal totalAmount;
        private decimal totalCustomerPrice;
        private decimal totalQty;
        private decimal discountTotalAmount;
        private decimal? totalMoneyWithTax;
        private decimal saveAmount;
        private decimal totalDicount;
        private string receivable;
        private string keepChange;
        private int ticketPrintSize;
        private DateTime? createDate;
        private string payMethod;
        private string payMethodForSellingPrice;
        private int peopleQty;

        /// <summary>
        /// The 本次积分 template field is declared on the backing field itself rather than on
        /// CustomerRewardPoint, and its line visibility is tied to LineVisibleForCheckCustomer.
        /// </summary>
        [TemplateField("本次积分", LineVisible = typeof(LineVisibleForCheckCustomer))]
        private string customerRewardPoint;
        
        /// <summary>
        /// Ticket lines and refund lines are kept in separate lists.
        /// </summary>
        List<TicketItemTemp> ticketItems;
        List<TicketItemTemp> refundItems;

        /// <summary>
        /// The member-balance log and shopping-card usages are only stored in this class.
        /// </summary>
        CustomerBalanceUsedLog customerBalanceUsedLog;

        List<ShoppingCardUsage> shoppingCardUsageLogs;

        string refundContent = string.Empty;//退货数量内容
    }
}
