/*
 * Builds the table bill printout of a pending order. Callers set the header and totals through
 * SetTemplate and add one BillItemTemp per dish through AddItem. The printing framework then reads
 * the TemplateField members and the TemplateList dish list to fill the layout that
 * GetTemplateContent picks. ClearTemplate empties only the dish list, so a reused instance keeps
 * its header values until SetTemplate overwrites them. Setting WebOrderNo also fetches the online
 * order that GetOrderSource reports, and the print task is described by the order number, the dish
 * names with quantities and the distinct product uids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.DAL;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using ProductAttribute = PeltaLin.Domain.Objects.ProductAttribute;

namespace PosTouch.P
{
    /// <summary>
    /// The table bill (压桌单/结帐单, or 退菜单 for dishes sent back) of an open table order: the
    /// order's dishes (BillItems, laid out by BillItemTemp) and its totals, printed on the chit
    /// printer. The layout is the chit printer template of the user options, else the default bill
    /// for the paper width. Built like the pre-checkout bill (PreOrderTemp) from a pending order.
    /// </summary>
    class BillTemp : BaseTemp
    {
        /// <summary>
        /// The default layout for a 32-character line: each #{...} placeholder is a TemplateField
        /// name of this class or of BillItemTemp, and the block between the two #item markers is
        /// the per-dish part, filled from FormatList.
        /// </summary>
        public const string DefaultBillTemplate58 = @"[$#{店名}$]-align<center>-font<large>
[$#{单据标题}$]-align<center>
桌号：#{牌号}      人数：#{人数}
--------------------------------
商品名称     单价  数量   小计
#item
#{商品名称} #{单价}  #{数量} #{小计}
#{口味}
#item
--------------------------------
原价：#{原价}      总数：#{总数}
优惠：#{优惠}
应收：#{应收}
--------------------------------
打印时间：#{打印时间}
";

        /// <summary>
        /// The same fields as the 58 mm layout, with wider columns and a longer rule, used for any
        /// ContentSize other than 32.
        /// </summary>
        public const string DefaultBillTemplate80 = @"[$#{店名}$]-align<center>-font<large>
[$#{单据标题}$]-align<center>
桌号：#{牌号}                人数：#{人数}
-----------------------------------------------
商品名称            单价    数量      小计
#item
#{商品名称}        #{单价}    #{数量}     #{小计}
#{口味}
#item
-----------------------------------------------
原价：#{原价}             总数：#{总数}
优惠：#{优惠}
应收：#{应收}
-----------------------------------------------
打印时间：#{打印时间}
";

        /// <summary>
        /// Created lazily by BillItems and set back to null by ClearTemplate.
        /// </summary>
        private List<BillItemTemp> billItems;
        private string webOrderNo;
        /// <summary>
        /// Only refreshed when WebOrderNo gets a non-empty value, so setting an empty number keeps
        /// the online order found for the previous one.
        /// </summary>
        private SocketOrder socketOrder;

        public override PrintAction DefaultPrintAction
        {
            get { return PrintAction.BillTicket; }
        }

        public override string PrintTaskWebOrderNo
        {
            get { return WebOrderNo; }
        }

        public override List<string> PrintTaskProductDescs
        {
            // Qty is already text from AppConvert, so a dish named Tea with quantity 2 gives
            // "Teax2".
            get { return BillItems.Select(o => o.ProductName + "x" + o.Qty).ToList(); }
        }

        public override List<long> PrintTaskProductUids
        {
            // Distinct, so a product ordered in two separate lines is listed once.
            get { return BillItems.Select(o => o.ProductUId).Distinct().ToList(); }
        }

        /// <summary>The order's dishes in the order they were added.</summary>
        public List<BillItemTemp> BillItems
        {
            // Never returns null, even after ClearTemplate, because a fresh list is made on first
            // access.
            get { return billItems ?? (billItems = new List<BillItemTemp>()); }
        }

        /// <summary>A bill of dishes sent back (退菜单): it prints no amounts paid or due.</summary>
        public bool IsRefund { get; set; }

        /// <summary>When the dishes were sent back.</summary>
        [TemplateField("退菜时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime? RefundTime { get; set; }

        /// <summary>The operation the bill was printed for (the terminal's order operation name).</summary>
        [TemplateField("操作")]
        public string OrderOperationName { get; set; }

        [TemplateField("单据标题")]
        public string FormatTitle()
        {
            // Whatever SetTemplate stored; the sent-back heading is added to the layout text
            // instead, not to this title.
            return Title;
        }

        /// <summary>Characters per line of the chit printer (32 for 58 mm, 48 for 80 mm).</summary>
        public int ContentSize { get; set; }

        /// <summary>
        /// Two template names read the same value, so a template may use either one; PeopleQty,
        /// TotalQty and the money fields below do the same.
        /// </summary>
        [TemplateField("牌号")]
        [TemplateField("桌号")]
        public string LineUp { get; set; }

        [TemplateField("人数")]
        [TemplateField("就餐人数")]
        public int PeopleQty { get; set; }

        [TemplateField("本次积分")]
        public string CustomerRewardPoint { get; set; }

        [TemplateField("导购员", NullText = "无")]
        public string GuiderName { get; set; }

        /// <summary>What the order comes to (paid plus deposit).</summary>
        [TemplateField("应收", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        [TemplateField("总计", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal TotalAmount { get; set; }

        /// <summary>What was received so far, deposit included.</summary>
        [TemplateField("已付", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal ReceivedAmount { get; set; }

        [TemplateField("支付方式")]
        public string PayMethod { get; set; }

        [TemplateField("点送方式")]
        public string Deliver { get; set; }

        /// <summary>The dishes' prices before discounts (attribute prices included).</summary>
        [TemplateField("原价", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal OriginalAmount { get; set; }

        /// <summary>The order's discount rate.</summary>
        [TemplateField("整单折扣", Format = "%?", FormatterType = typeof(AppConvertFormatter))]
        public decimal? TotalDicount { get; set; }

        [TemplateField("总数")]
        [TemplateField("商品总数")]
        public decimal TotalQty { get; set; }

        /// <summary>Original prices less what is due: the order's discounts.</summary>
        [TemplateField("优惠", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        [TemplateField("节省金额", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal SaveAmount { get; set; }

        [TemplateField("打包费", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal TakeoutBagAmount { get; set; }

        [TemplateField("服务费", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal ServiceFee { get; set; }

        [TemplateField("下单时间", Format = "yyyy-MM-dd HH:mm:ss")]
        [TemplateField("时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime CreateTime { get; set; }

        [TemplateField("下单序号")]
        public int OrderIdx { get; set; }

        /// <summary>An online order's number; setting one looks the online order up.</summary>
        [TemplateField("网店订单号")]
        public string WebOrderNo
        {
            get { return webOrderNo; }
            set
            {
                webOrderNo = value;
                // An empty number skips the repository lookup; GetSocketOrderByOrderNo also
                // returns null when the till does not hold the order.
                if (!string.IsNullOrEmpty(webOrderNo))
                {
                    socketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(webOrderNo);
                }
            }
        }

        [TemplateField("店名")]
        public string FormatCompany()
        {
            return SecurityContext.Account?.Company;
        }

        [TemplateField("收银员姓名")]
        public string FormatCashierName()
        {
            // Read through UserBase's Name.
            return Cashier == null ? string.Empty : ((UserBase)Cashier).Name;
        }

        [TemplateField("收银员工号")]
        public string FormatCashierNumber()
        {
            return Cashier?.JobNumber;
        }

        [TemplateField("会员姓名")]
        public string FormatCustomerName()
        {
            // A customer whose UId is 0 or less counts as no member and prints empty text;
            // FormatCustomerNumber does the same.
            return Customer != null && Customer.UId > 0 ? Customer.Name : string.Empty;
        }

        [TemplateField("会员号")]
        public string FormatCustomerNumber()
        {
            return Customer != null && Customer.UId > 0 ? Customer.Number : string.Empty;
        }

        [TemplateField("备注")]
        public string FormatRemark()
        {
            return EndNote;
        }

        [TemplateField("打印时间")]
        public string FormatPrintTime()
        {
            // The moment of printing, unlike CreateTime, which is when the order was placed.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>The dishes, numbered from 1.</summary>
        [TemplateList]
        public List<BillItemTemp> FormatList(TemplateBuildArgs args)
        {
            // Renumbered every time the list is built, so dishes added since the last print still
            // get consecutive numbers from 1.
            int index = 1;
            foreach (var item in BillItems)
            {
                item.Index = index++;
            }
            return BillItems;
        }

        public override OrderSourceTemp GetOrderSource()
        {
            // Passes the online order's source when one was found, else null, to the base class's
            // GetOrderSource.
            return GetOrderSource(webOrderNo, socketOrder?.GetOrderSource());
        }

        internal static BillTemp GetTemplate()
        {
            return new BillTemp();
        }

        /// <summary>
        /// Adds a dish of the pending order: <paramref name="product"/> is its product (a stand-in
        /// for a fee or an unknown product), <paramref name="flag"/> 0 for the first order batch and
        /// 1 for dishes added later, <paramref name="isHotpotBase"/> names a hot-pot base by its
        /// pot type.
        /// </summary>
        internal void AddItem(PendingOrderItem item, Product product, int flag = 0, bool isHotpotBase = false)
        {
            var itemTemp = new BillItemTemp();
            itemTemp.Product = product;
            itemTemp.ProductUId = product.uId;
            itemTemp.CategoryUId = product.categoryUId;
            itemTemp.Barcode = product.barcode;
            itemTemp.UnitName = product.baseUnit?.Name;
            itemTemp.Price = item.SellPrice;
            itemTemp.PromotionPrice = item.PromotionalPrice;
            // Line amount uses the promotional price: a promotional price of 8.5 and a quantity of
            // 2 give 17.
            itemTemp.Amount = item.PromotionalPrice * item.Quantity;
            // A null attribute subtotal counts as 0.
            itemTemp.AdditionPrice = item.ProductAttributeSubtotal ?? 0;
            itemTemp.Qty = AppConvert.ToString(item.Quantity);
            itemTemp.IsPacked = item.IsPacked;
            itemTemp.Remark = item.GetTagAndRemark();
            itemTemp.PureRemark = item.Remark;

            // The line counts as a gift only if its discount details JSON holds an
            // ITEM_MANUAL_GIFT entry; missing or unreadable details give null, and "== true" turns
            // that into false.
            bool isGift = JsonHelper.ToObject<List<TicketItemDiscountDetail>>(item.DiscountDetails)?.Any(o => o.discountType == "ITEM_MANUAL_GIFT") == true;
            string name = isHotpotBase && !string.IsNullOrEmpty(item.HotpotType) ? item.HotpotType + "-" + product.name : product.name;
            // Example: a hot-pot base with HotpotType "Spicy" on product "Beef", given as a gift
            // and added later (flag 1), prints "Spicy-Beef【赠】(加)".
            itemTemp.ProductName = name + (isGift ? "【赠】" : "") + (flag == 1 ? "(加)" : "");

            if (item.ProductAttributes != null && item.ProductAttributes.Any())
            {
                var tags = new List<string>();
                decimal attributeAmount = 0m;
                foreach (ProductAttribute attribute in item.ProductAttributes)
                {
                    decimal price;
                    // An attribute counts as priced only when its value parses as a non-zero
                    // decimal; the label then shows discountPrice when set, else that value, and
                    // "xN" only for quantities above 1.
                    bool priced = decimal.TryParse(attribute.attributeValue, out price) && price != 0;
                    tags.Add(attribute.attributeName
                        + (priced ? (attribute.discountPrice ?? price).ToString(PosClientContext.MoneyFormatString) : "")
                        + (attribute.quantity > 1 ? "x" + attribute.quantity : ""));
                    if (priced)
                    {
                        // Adds price × attribute quantity (null counts as 0) × dish quantity, or
                        // ×1 for a fixed-price attribute. A price of 2, quantity 1 and dish
                        // quantity 3 add 6, or 2 when fixed; the undiscounted value is used here
                        // even when discountPrice is shown.
                        attributeAmount += price * (attribute.quantity ?? 0) * ((attribute.fixedPrice ?? 0) == (int)FixedPriceStatus.Yes ? 1m : item.Quantity);
                    }
                }
                // The labels joined with "/" for one-line layouts, with the separate list kept for
                // layouts that print one per line.
                itemTemp.Tag = string.Join("/", tags);
                itemTemp.TagList = tags;
                itemTemp.AttributeAmount = attributeAmount;
            }

            // A combo promotion group takes precedence: when it is set, the line's StandardPackage
            // JSON is ignored.
            if (!string.IsNullOrEmpty(item.PromotionComboGroupBatchNo))
            {
                // Convert.ToInt64 throws a FormatException if the batch number is not numeric
                // text.
                itemTemp.Package = new TicketItemPackage
                {
                    PromotionComboGroupUId = item.PromotionComboGroupUid,
                    Qty = item.PromotionComboGroupQuantity,
                    ExpectQty = item.PromotionComboGroupQuantity,
                    Name = item.PromotionComboGroupName,
                    SellPrice = item.PromotionComboGroupSellPrice,
                    Id = item.PromotionComboGroupRuleUid,
                    Uid = item.PromotionComboGroupBatchNo,
                    Price = item.PromotionComboGroupSystemPrice,
                    GroupBatchUId = Convert.ToInt64(item.PromotionComboGroupBatchNo)
                };
                itemTemp.PackageUid = item.PromotionComboGroupBatchNo;
                itemTemp.GroupUId = item.PromotionComboGroupUid;
            }
            else if (!string.IsNullOrEmpty(item.StandardPackage))
            {
                itemTemp.StandardPackage = JsonHelper.ToObject<TicketItemStandardPackage>(item.StandardPackage);
                // Only a package with a positive group batch id gets a PackageUid; a missing or
                // unreadable package leaves it unset.
                if (itemTemp.StandardPackage != null && itemTemp.StandardPackage.GroupBatchUId > 0L)
                {
                    itemTemp.PackageUid = itemTemp.StandardPackage.GroupBatchUId.ToString();
                }
            }

            if (!string.IsNullOrEmpty(item.Guiders))
            {
                var guiders = JsonHelper.ToObject<List<SaleGuider>>(item.Guiders);
                if (guiders != null && guiders.Count > 0)
                {
                    // Each sale guider's text joined with ";"; an empty or unreadable list leaves
                    // Guider unset.
                    itemTemp.Guider = string.Join(";", guiders.Select(o => o.ToString()));
                }
            }
            BillItems.Add(itemTemp);
        }

        internal bool SetTemplate(
            int contentSize,
            string title,
            Cashier cashier,
            Customer customer,
            string customerRewardPoint,
            string guiderName,
            string lineUp,
            int peopleQty,
            decimal totalAmount,
            decimal receivedAmount,
            string payMethod,
            string deliver,
            string endNote,
            decimal originalAmount,
            decimal? totalDicount,
            decimal totalQty,
            decimal saveAmount,
            decimal takeoutBagAmount,
            decimal serviceFee,
            DateTime createTime)
        {
            // Every header and total is overwritten on each call, and the method always returns
            // true.
            ContentSize = contentSize;
            Title = title;
            Cashier = cashier;
            Customer = customer;
            CustomerRewardPoint = customerRewardPoint;
            GuiderName = guiderName;
            LineUp = lineUp;
            PeopleQty = peopleQty;
            TotalAmount = totalAmount;
            ReceivedAmount = receivedAmount;
            PayMethod = payMethod;
            Deliver = deliver;
            EndNote = endNote;
            OriginalAmount = originalAmount;
            TotalDicount = totalDicount;
            TotalQty = totalQty;
            SaveAmount = saveAmount;
            TakeoutBagAmount = takeoutBagAmount;
            ServiceFee = serviceFee;
            CreateTime = createTime;
            return true;
        }

        /// <summary>Drops the dishes, so the template starts empty when used again.</summary>
        internal override bool ClearTemplate()
        {
            // Header values stay; the next BillItems access starts a new empty list.
            billItems = null;
            return true;
        }

        internal override string GetDriveContext()
        {
            // Driver printing and direct printing use the same layout text.
            return GetTemplateContent();
        }

        internal override string GetCurrentContext()
        {
            return GetTemplateContent();
        }

        /// <summary>
        /// The chit printer template of the user options; with none set, the default bill of the
        /// paper width (32 characters a line is 58 mm). A bill of dishes sent back gets its heading.
        /// </summary>
        private string GetTemplateContent()
        {
            // The user's chit printer template takes priority over both default layouts.
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>(false)?.Get();
            string template = userOption.GetChitPrinterTemplate();
            if (string.IsNullOrEmpty(template))
            {
                // Any width other than 32, for example 48, falls back to the 80 mm layout.
                template = ContentSize == 32 ? DefaultBillTemplate58 : DefaultBillTemplate80;
            }
            if (IsRefund)
            {
                // The centred large heading is put before whichever layout was chosen, the user's
                // own included.
                template = "[$退菜单$]-align<center>-font<large>" + Environment.NewLine + template;
            }
            return template;
        }
    }
}
