/*
 * Collects everything a printed sale, refund or delivery ticket can show and hands it to print
 * templates: members carry TemplateField keys (mostly Chinese labels) or TemplateList names, and
 * the template builder reads each value or list through those keys. Callers fill the plain
 * properties first; the Format… and Get… methods then derive text from them, from the inherited
 * Title, Customer and Cashier, from SecurityContext.Account, and from repositories and settings
 * resolved through ObjectsContainer or InstanceFactory. A web order is held in the private
 * socketOrder property; SetSocketOrder, the WebOrderNo setter and GetOrderPlatform fill it once,
 * while several other formatters look an order up by webOrderNo for their own use without storing
 * it. FormatTicketItems and FormatRefundTicketItems write their split, reordered and
 * package-grouped lists back into TicketItems and RefundItems, so any member that reads those
 * lists afterwards sees the rewritten order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using static PeltaLin.Domain.Objects.Ticket;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Domain.Services;

namespace PosTouch.P
{
    /// <summary>
    /// Title, Cashier, Customer, EndNote, GetValue and the two-argument GetOrderSource used below
    /// are not declared here and come from BaseTemp. Two keys can appear on several members (预付卡
    /// and 外卖平台 are each attached twice), and many methods attach more than one key to the same
    /// value.
    /// </summary>
    public class DataTemp : BaseTemp
    {
        /// <summary>
        /// Raw ticket number as assigned; the 单据号 and 网单号 keys print it through getSN, which may
        /// drop its last four characters, while FormatInvoice and FormatTicketIndexNum use it
        /// untrimmed.
        /// </summary>
        private string sn;

        private string webOrderNo;

        private string guiderName;

        private string guiderNumber;

        private string lineUP;

        private string tabletNumber;

        private string deliver;

        /// <summary>
        /// Backing field for TotalCustomerPrice, printed under 会员价总计.
        /// </summary>
        private decimal totalCustomerPrice;

        private decimal discountTotalAmount;

        private decimal? totalMoneyWithTax;

        private decimal saveAmount;

        private decimal totalDicount;

        private string receivable;

        private string keepChange;

        /// <summary>
        /// Width used by AppendOrderDiscount and by the nutrient separator line; the product and
        /// nutrient columns use GlobalProperty.TicketPrintSize instead, so the two widths can
        /// differ.
        /// </summary>
        private int ticketPrintSize;

        private DateTime? createDate;

        private string payMethod;

        private string payMethodForSellingPrice;

        private int peopleQty;

        /// <summary>
        /// The key 本次积分 is attached to this private field, not to the CustomerRewardPoint property
        /// below, whose getter substitutes "--" when NotNeedRewardPoint is set; the line is shown
        /// only when LineVisibleForCheckCustomer allows it.
        /// </summary>
        [TemplateField("本次积分", LineVisible = typeof(LineVisibleForCheckCustomer))]
        private string customerRewardPoint;

        /// <summary>
        /// Null until TicketItems is first read or assigned; GetTotalCaseCount reads this field
        /// directly, so it returns 0 when the list was never touched rather than creating an empty
        /// one.
        /// </summary>
        private List<DataItemTemp> ticketItems;
        /// <summary>
        /// Same lazy pattern as ticketItems, filled through the RefundItems property.
        /// </summary>
        private List<DataItemTemp> refundItems;

        /// <summary>
        /// Counts pieces for 总件数: a line counts as a single piece when it is a timing product, a
        /// weighed product, or a barcode-scale product whose category is not counting; every other
        /// line adds the absolute value of its quantity. Example: a normal line of 3, a weighed
        /// line of 0.75 and a refund line of -2 give 3 + 1 + 2 = 6. Repository lookups run per line
        /// on every read.
        /// </summary>
        private decimal GetTotalCaseCount()
        {
            if (ticketItems == null)
            {
                return 0m;
            }

            decimal total = 0m;
            // The three repositories are resolved once per call, before the loop, and reused for
            // every line.
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            ICateRepository cateRepository = ObjectsContainer.GetObject<ICateRepository>(false);
            IProductExtendedPropertyRepository extendedPropertyRepository = ObjectsContainer.GetObject<IProductExtendedPropertyRepository>(false);
            foreach (DataItemTemp item in ticketItems)
            {
                ProductCommonAttribute attribute = productRepository.GetProductCommonAttributeByProductUId(item.ProductUId);
                // When the category lookup finds nothing, ?. yields null and Convert.ToBoolean
                // turns that into false, so a barcode-scale item without a category also counts as
                // one piece.
                bool countAsOne = extendedPropertyRepository.GetTimingProduct(item.ProductUId) != null
                    || productRepository.IsWeighProduct(item.ProductUId)
                    || (attribute != null && attribute.isBarcodeScale == 1 && !Convert.ToBoolean(cateRepository.GetCateByProductUId(item.ProductUId)?.isCounting));
                if (countAsOne)
                {
                    total++;
                }
                else
                {
                    // Math.Abs lets refund lines with negative quantities raise the count; a null
                    // quantity adds 0.
                    total += Math.Abs(item.Quantity ?? 0m);
                }
            }
            return total;
        }

        /// <summary>
        /// Hides the tail of a ticket number when the system setting 单据号不显示后四位 equals "1":
        /// "ABC12345678" (11 characters) becomes "ABC1234". Values of four characters or fewer, and
        /// all values when the setting is off, come back unchanged; value must be non-null whenever
        /// the setting is on.
        /// </summary>
        private string getSN(string value)
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if (systemSettingRepository.GetValue(SystemSettingKey.单据号不显示后四位, "") == "1" && value.Length > 4)
            {
                return value.Substring(0, value.Length - 4);
            }
            return value;
        }

        /// <summary>
        /// Builds the plain-text product block for 商品信息 in two passes: the first gathers package
        /// members next to the first member of each package, the second writes a header for each
        /// package, dashed separators around packages, and one name line plus one quantity/amount
        /// line per item, followed by the item remark when there is one.
        /// </summary>
        private string getProductsInfo()
        {
            string result = string.Empty;
            bool inPackage = false;
            string currentPackageUid = string.Empty;
            // Records packages already gathered so each package's members are added once, at the
            // position of its first member: A, P1x, B, P1y becomes A, P1x, P1y, B.
            IList<string> packageUids = new List<string>();
            IList<DataItemTemp> items = new List<DataItemTemp>();
            // Reads through the TicketItems property, so a null list is replaced by an empty one
            // and the result is then an empty string.
            foreach (DataItemTemp ticketItem in TicketItems)
            {
                if (string.IsNullOrEmpty(ticketItem.PackageUid))
                {
                    items.Add(ticketItem);
                }
                else if (!packageUids.Contains(ticketItem.PackageUid))
                {
                    packageUids.Add(ticketItem.PackageUid);
                    foreach (DataItemTemp packageItem in TicketItems)
                    {
                        if (packageItem.PackageUid == ticketItem.PackageUid)
                        {
                            items.Add(packageItem);
                        }
                    }
                }
            }

            foreach (DataItemTemp item in items)
            {
                // A header is written only when the item belongs to a package, that package is not
                // the one currently open, and its GroupUId is found in
                // GlobalProperty.CURRENTCOMBOGROPRODUCT; when the lookup misses, no header is
                // written and the open/closed state stays as it was.
                if (!string.IsNullOrEmpty(item.PackageUid)
                    && (!inPackage || currentPackageUid != item.PackageUid)
                    && GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.GroupUId))
                {
                    // Moving straight from one package into another puts a separator between the
                    // two blocks, since no plain item arrived to close the first one.
                    if (inPackage && currentPackageUid != item.PackageUid)
                    {
                        result += "\n- - - - - - - - - - - - - - - -\n";
                    }
                    currentPackageUid = item.PackageUid;
                    Product packageProduct = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.GroupUId];
                    // The package line's own SellPrice wins; the combo product's sellPrice from
                    // the global map is used only when the item carries no Package.
                    decimal packagePrice = item.Package?.SellPrice ?? packageProduct.sellPrice;
                    // In the restaurant edition the price of chosen attributes is added, so a 30
                    // package with 5 of attributes is printed as 35.
                    if (item.Package != null && item.Package.TicketItemPackageExtend != null && PosClientContext.IndustryVersion == IndustryVersion.Restaurant)
                    {
                        packagePrice += item.Package.TicketItemPackageExtend.ProductAttributesTotalAmount;
                    }
                    result = result + "* " + packageProduct.name + "(套餐价：" + packagePrice + ") \n";
                    inPackage = true;
                }
                else if (inPackage && item.GroupUId <= 0L)
                {
                    currentPackageUid = string.Empty;
                    inPackage = false;
                    result += "\n- - - - - - - - - - - - - - - -\n";
                }

                // The second line is padded toward columns of GlobalProperty.TicketPrintSize - 19,
                // 6 and 5 before the amount; with a print size of 32 the first pad targets 13
                // columns. A null Qty prints as 1.
                string line = item.ProductName + "\n"
                    + StringHelper.PadRight("", GlobalProperty.TicketPrintSize - 19, " ", true)
                    + StringHelper.PadRight("", 6, " ", true)
                    + StringHelper.PadRight((item.Qty ?? 1m).ToString(), 5, " ", true)
                    + " " + item.Amount;
                if (!string.IsNullOrEmpty(item.Remark))
                {
                    line = line + "\n" + item.Remark;
                }

                // Only the very first line is added without a leading newline; once a package
                // header has been written, result is non-empty and the item is joined with "\n".
                if (string.IsNullOrEmpty(result))
                {
                    result = line;
                }
                else
                {
                    result = result + "\n" + line;
                }
            }
            return result;
        }

        [TemplateField("商家名称")]
        public string Company
        {
            get;
            set;
        }

        [TemplateField("商家地址")]
        public string Address
        {
            get;
            set;
        }

        [TemplateField("商家电话")]
        public string Tel
        {
            get;
            set;
        }

        [TemplateField("流水号")]
        public string Sn
        {
            get
            {
                return this.sn;
            }
            set
            {
                this.sn = value;
            }
        }

        /// <summary>
        /// Setting a non-empty number loads the socket order only when none is held yet; once an
        /// order is held, assigning a different number keeps the earlier order.
        /// </summary>
        public string WebOrderNo
        {
            get
            {
                return this.webOrderNo;
            }
            set
            {
                this.webOrderNo = value;
                if (this.socketOrder == null && !string.IsNullOrEmpty(this.webOrderNo))
                {
                    this.socketOrder = PosTouch.DAL.SocketOrderServiceBase.GetSocketOrderByOrderNo(this.webOrderNo);
                }
            }
        }

        /// <summary>
        /// Shared by every formatter that reads web-order data; it stays null for counter sales,
        /// and several formatters treat that null as "POS" or return empty text.
        /// </summary>
        private SocketOrder socketOrder { get; set; }
        /// <summary>
        /// Supplying the order here before WebOrderNo is set means the setter and GetOrderPlatform
        /// skip their lookups.
        /// </summary>
        public void SetSocketOrder(SocketOrder socketOrder) 
        {
            this.socketOrder = socketOrder;
        }

        [TemplateField("订单来源")]
        public string GetOrderPlatform()
        {
            if (socketOrder == null && !string.IsNullOrEmpty(this.webOrderNo))
            {
                this.socketOrder = PosTouch.DAL.SocketOrderServiceBase.GetSocketOrderByOrderNo(this.webOrderNo);
            }

            if (socketOrder == null) 
            { 
                return "POS";
            }
            
            var result = TemplateFieldDataManager.GetOrderPlatform(socketOrder);
            if (!string.IsNullOrEmpty(result)) 
            {
                return result;
            }

            return "自营网单";
        }

        /// <summary>
        /// Does not trigger the lazy lookup: when no order has been loaded yet, the base overload
        /// receives null as the source.
        /// </summary>
        public override OrderSourceTemp GetOrderSource()
        {
            return GetOrderSource(this.webOrderNo, socketOrder?.GetOrderSource());
        }

        /// <summary>
        /// Both keys print the same guide name.
        /// </summary>
        [TemplateField("导购员")]
        [TemplateField("导购员姓名")]
        public string GuiderName
        {
            get
            {
                return this.guiderName;
            }
            set
            {
                this.guiderName = value;
            }
        }

        [TemplateField("导购员编号")]
        public string GuiderNumber
        {
            get
            {
                return this.guiderNumber;
            }
            set
            {
                this.guiderNumber = value;
            }
        }

        /// <summary>
        /// Has no key of its own; FormatLineUP (牌号) returns it when neither a table number nor
        /// socket-order table data is available, or when table numbers are ignored.
        /// </summary>
        public string LineUP
        {
            get
            {
                return this.lineUP;
            }
            set
            {
                this.lineUP = value;
            }
        }

        /// <summary>
        /// Differs from LineUp_LorroDor below only in the case of one letter; the two are separate
        /// properties, and only LineUp_LorroDor carries the 联台桌台明细 key.
        /// </summary>
        public string LineUP_LorroDor { get; set; }

        [TemplateField("桌号", NullText = "")]
        public string TabletNumber
        {
            get
            {
                return this.tabletNumber;
            }
            set
            {
                this.tabletNumber = value;
            }
        }

        [TemplateField("联台桌台明细")]
        public string LineUp_LorroDor { get; set; }

        public string Deliver
        {
            get
            {
                return this.deliver;
            }
            set
            {
                this.deliver = value;
            }
        }
        /// <summary>
        /// Besides being printed, a zero TotalAmount makes IsRejectTicket true, which suppresses
        /// the invoice, point and balance lines.
        /// </summary>
        [TemplateField("总计", FormatterType = typeof(AppConvertFormatter))]
        [TemplateField("总金额", FormatterType = typeof(AppConvertFormatter))]
        public decimal TotalAmount { get; set; }

        [TemplateField("会员价总计", FormatterType = typeof(AppConvertFormatter))]
        public decimal TotalCustomerPrice
        {
            get
            {
                return this.totalCustomerPrice;
            }
            set
            {
                this.totalCustomerPrice = value;
            }
        }

        [TemplateField("商品抹零后总计", FormatterType = typeof(AppConvertFormatter))]
        public decimal WeightBarcodeTotalAmount { get; set; }

        public decimal UsedNonCouponDiscountMoney { get; set; }

        public decimal Rounding { get; set; }

        /// <summary>
        /// ReservationBeginTime and ReservationEndTime are printed by FormatReservationTime only
        /// when no socket order is held, and only when both are set.
        /// </summary>
        public DateTime? ReservationBeginTime { get; set; }

        /// <summary>
        /// FormatDeliverType maps 1 to 自提 and 2 to 配送; any other value prints 无 unless Deliver is
        /// filled.
        /// </summary>
        public int? ReservationDeliveryType { get; set; }

        public DateTime? ReservationEndTime { get; set; }

        /// <summary>
        /// Three keys print the same total quantity with the same formatter and format.
        /// </summary>
        [TemplateField("总数", FormatterType = typeof(AppConvertFormatter), Format = "1000")]
        [TemplateField("总数量", FormatterType = typeof(AppConvertFormatter), Format = "1000")]
        [TemplateField("商品总数", FormatterType = typeof(AppConvertFormatter), Format = "1000")]
        public decimal TotalQty { get; set; }

        /// <summary>
        /// Private and computed on every read through GetTotalCaseCount, which queries repositories
        /// per line, so it reflects TicketItems at the time the template reads it.
        /// </summary>
        [TemplateField("总件数", Format = "0.###")]
        private decimal TotalCase
        {
            get
            {
                return GetTotalCaseCount();
            }
        }


        /// <summary>
        /// FormatProductPriceTotal subtracts the tax and service fees from this amount to get
        /// 商品售价合计.
        /// </summary>
        [TemplateField("应收", FormatterType = typeof(AppConvertFormatter))]
        [TemplateField("消费金额", FormatterType = typeof(AppConvertFormatter))]
        public decimal DiscountTotalAmount
        {
            get
            {
                return this.discountTotalAmount;
            }
            set
            {
                this.discountTotalAmount = value;
            }
        }
        [TemplateField("含税总计", FormatterType = typeof(AppConvertFormatter))]
        public decimal? TotalMoneyWithTax
        {
            get
            {
                return this.totalMoneyWithTax;
            }
            set
            {
                this.totalMoneyWithTax = value;

            }
        }

        [TemplateField("节省金额", FormatterType = typeof(AppConvertFormatter))]
        public decimal SaveAmount
        {
            get
            {
                return this.saveAmount;
            }
            set
            {
                this.saveAmount = value;
            }
        }

        [TemplateField("优惠金额含四舍五入金额", FormatterType = typeof(AppConvertFormatter))]
        public decimal DiscountAmountWithRounding { get; set; }

        [TemplateField("优惠金额不含四舍五入金额", FormatterType = typeof(AppConvertFormatter))]
        public decimal DiscountAmountNoWithRounding { get; set; }

        [TemplateField("四舍五入金额", FormatterType = typeof(AppConvertFormatter))]
        public decimal DiscountAmountRounding { get; set; }

        [TemplateField("整单折扣", FormatterType = typeof(AppConvertFormatter), Format = "%")]
        public decimal TotalDicount
        {
            get
            {
                return this.totalDicount;
            }
            set
            {
                this.totalDicount = value;
            }
        }

        [TemplateField("实收")]
        public string Receivable
        {
            get
            {
                return this.receivable;
            }
            set
            {
                this.receivable = value;
            }
        }

        /// <summary>
        /// Kept as text; FormatKeepChange reparses it with AppConvert.ToDecimal only when a
        /// transfer deposit is shown next to it.
        /// </summary>
        public string KeepChange
        {
            get
            {
                return this.keepChange;
            }
            set
            {
                this.keepChange = value;
            }
        }

        /// <summary>
        /// A positive value changes 找零 from the bare change text to change plus a " 转存:" part.
        /// </summary>
        [TemplateField("存零", FormatterType = typeof(AppConvertFormatter))]
        public decimal TransferDeposit { get; set; }

        public int TicketPrintSize
        {
            get
            {
                return this.ticketPrintSize;
            }
            set
            {
                this.ticketPrintSize = value;
            }
        }

        /// <summary>
        /// Printed as the settle time under 结账时间, used for 下单时间 when no hang time exists, and used
        /// as the end point of 就餐时长.
        /// </summary>
        public DateTime? CreateDate
        {
            get
            {
                return this.createDate;
            }
            set
            {
                this.createDate = value;
            }
        }

        /// <summary>
        /// When set, it takes precedence over CreateDate for 下单时间 and is the start point of 就餐时长;
        /// without it 就餐时长 prints nothing.
        /// </summary>
        public DateTime? HangOrderTime { get; set; }

        /// <summary>
        /// The setter strips trailing semicolons, so "Cash;Card;" is stored as "Cash;Card"; null
        /// and empty values are stored as given.
        /// </summary>
        [TemplateField("支付方式")]
        public string PayMethod
        {
            get
            {
                return this.payMethod;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    payMethod = value;
                }
                else 
                {
                    this.payMethod = value.TrimEnd(';');
                }
            }
        }

        /// <summary>
        /// When the text splits into more than two parts on '.' and into fewer than three parts on
        /// ';', only the part between the first and second dots is kept: "a.b.c;" stores "b". Every
        /// other non-empty value just loses its trailing semicolons, so "x;y;z;" stores "x;y;z".
        /// </summary>
        [TemplateField("支付方式券售价")]
        public string PayMethodForSellingPrice
        {
            get
            {
                return this.payMethodForSellingPrice;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.payMethodForSellingPrice = value;
                }
                else
                {
                    if (value.Split('.').Length > 2 && value.Split(';').Length < 3)
                    {
                        string[] stringArray = value.Split('.');
                        this.payMethodForSellingPrice = stringArray[1];
                    }
                    else
                    {
                        this.payMethodForSellingPrice = value.TrimEnd(';');
                    }
                }
            }
        }

        /// <summary>
        /// Read by 支付平台单号, 电子发票 and 消费前余额; FormatInvoice replaces a null list with an empty one,
        /// after which the invoice line is empty because no payment can match.
        /// </summary>
        public List<TicketPayment> Payments { get; set; }

        /// <summary>
        /// Joins every non-empty externalOrderNo with the full-width separator "；", keeping
        /// duplicates and payment order; returns an empty string when Payments is null or no
        /// payment has an external number.
        /// </summary>
        [TemplateField("支付平台单号")]
        public string TicketExternalOrderNo
        {
            get
            {
                if (Payments == null)
                    return string.Empty;

                var orderPayments = Payments.Where(T => !string.IsNullOrEmpty(T.externalOrderNo));
                if (orderPayments != null && orderPayments.Count() > 0)
                {
                    var idStrs = new List<string>();
                    foreach (var orderPayment in orderPayments)
                    {
                        idStrs.Add(orderPayment.externalOrderNo);
                    }

                    return string.Join("；", idStrs);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// FormatPeopleQty prints 无 for zero or negative values.
        /// </summary>
        public int PeopleQty
        {
            get
            {
                return this.peopleQty;
            }
            set
            {
                this.peopleQty = value;
            }
        }

        /// <summary>
        /// NotNeedRewardPoint turns the reward points into "--" for every reader of this property.
        /// </summary>
        public string CustomerRewardPoint
        {
            get
            {
                if (NotNeedRewardPoint)
                {
                    return "--";
                }
                return this.customerRewardPoint;
            }
            set
            {
                this.customerRewardPoint = value;
            }
        }

        [TemplateField("支付优惠")]
        public string PaymentDiscoutAmounts { get; set; }

        public decimal? TaxFee { get; set; }

        public decimal? ServiceFee { get; set; }

        public decimal CustomerPoint { get; set; }

        public int ActionType { get; set; }

        public bool isRefund { get; set; }

        [TemplateField("预付卡余额", FormatterType = typeof(AppConvertFormatter))]
        public decimal PrepaidCardBalance { get; set; }

        public decimal CreditAmount { get; set; }

        public string CustomerizeTitleTail { get; set; }

        public List<SocketOrderItem> SocketOrderPackageItems { get; set; }

        /// <summary>
        /// Read by FormatOrderDiscount; a list holding only one entry of activityType 29 prints
        /// nothing.
        /// </summary>
        public List<TicketDiscountDetail> DiscountDetails { get; set; }

        /// <summary>
        /// Source of the invite text and the registration QR code; both print empty when it is
        /// null.
        /// </summary>
        public GuestInfo GuestInfo { get; set; }

        public bool NotNeedRewardPoint { set; get; }

        /// <summary>
        /// Never returns null: the getter creates and stores an empty list on first read, and
        /// assigning null makes the next read create a fresh one.
        /// </summary>
        public List<DataItemTemp> TicketItems
        {
            get
            {
                if (this.ticketItems == null)
                {
                    this.ticketItems = new List<DataItemTemp>();
                }
                return this.ticketItems;
            }
            set
            {
                this.ticketItems = value;
            }
        }

        public List<DataItemTemp> RefundItems
        {
            get
            {
                if (this.refundItems == null)
                {
                    this.refundItems = new List<DataItemTemp>();
                }
                return this.refundItems;
            }
            set
            {
                this.refundItems = value;
            }
        }

        [TemplateField("会员剩余优惠券")]
        public string UnUsedCouponsInfo { get; set; }

        [TemplateField("邀请散客转会员文案")]
        public string GetInviteInfo()
        {
            return GuestInfo?.InviteInfo ?? "";
        }

        [TemplateField("邀请散客转会员二维码")]
        public string GetRegisterQRCodeURL()
        {
            if (string.IsNullOrEmpty(GuestInfo?.RegisterQRCodeURL))
            {
                return string.Empty;
            }
            return "#QRC{" + GuestInfo.RegisterQRCodeURL + "}";
        }

        /// <summary>
        /// Produces the rows for the main item list. It checks whether the list element contains a
        /// 品类 or categoryamount field, splits takeaway quantities, optionally reorders by category,
        /// and finally keeps each package's members together. TicketItems is reassigned along the
        /// way, so the stored list itself changes, not just the returned copy.
        /// </summary>
        [TemplateList(ElementFilter = typeof(DataItemElementFilter))]
        public List<DataItemTemp> FormatTicketItems(TemplateBuildArgs args)
        {
            bool isShowCategory = false;
            ItemListElement itemListElement = args.CurrentElement as ItemListElement;
            if (itemListElement != null)
            {
                itemListElement.ForeachChildren(delegate (ElementBase elem)
                {
                    FieldElement fieldElement = elem as FieldElement;
                    // The single | evaluates both name comparisons; the outcome is the same as
                    // with ||, since either match enables category ordering.
                    if (fieldElement != null && (string.Equals(fieldElement.Name, "品类", StringComparison.OrdinalIgnoreCase) | string.Equals(fieldElement.Name, "categoryamount", StringComparison.OrdinalIgnoreCase)))
                    {
                        isShowCategory = true;
                    }
                });
            }

            // The split list replaces TicketItems here, before any ordering, so takeaway and
            // dine-in rows are ordered and grouped as separate lines.
            TicketItems = SetTakeAwayNum(TicketItems);

            Dictionary<long, Category> dictionary = new Dictionary<long, Category>();
            if (isShowCategory && TicketItems.Count > 0)
            {
                DataItemTemp dataItemTemp = TicketItems[0];
                // Only the first item is checked: if it has no category and does have a barcode,
                // every item's category is looked up by barcode and written into its CategoryUId.
                if (dataItemTemp.CategoryUId == 0L && !string.IsNullOrEmpty(dataItemTemp.Barcode))
                {
                    Category category = null;
                    foreach (DataItemTemp ticketItem in TicketItems)
                    {
                        category = CategoryManager.GetCategoryByBarcode(ticketItem.Barcode);
                        ticketItem.CategoryUId = category.uid;
                        if (!dictionary.ContainsKey(category.uid))
                        {
                            dictionary.Add(category.uid, category);
                        }
                    }
                }

                // Package lines (GroupUId not zero) come first in their original order, then plain
                // lines sorted by CategoryUId; OrderBy is stable, so lines in one category keep
                // their order. Example: X(group 5, cat 3), Y(group 0, cat 2), Z(group 0, cat 1)
                // becomes X, Z, Y.
                List<DataItemTemp> list = TicketItems.Where((DataItemTemp T) => T.GroupUId != 0).ToList();
                list.AddRange(TicketItems.Where((DataItemTemp T) => T.GroupUId == 0).OrderBy((DataItemTemp T) => T.CategoryUId).ToList());
                TicketItems = list;
            }

            List<DataItemTemp> list2 = new List<DataItemTemp>();
            // Holds package ids already emitted so each package's members are appended once, at
            // the first member's position.
            IList<string> list3 = new List<string>();
            foreach (DataItemTemp ticketItem2 in TicketItems)
            {
                if (string.IsNullOrEmpty(ticketItem2.PackageUid))
                {
                    list2.Add(ticketItem2);
                    continue;
                }

                if (!list3.Contains(ticketItem2.PackageUid))
                {
                    list3.Add(ticketItem2.PackageUid);

                    // 一次加进去套餐明细，保证打印时候套餐明细在一起
                    foreach (DataItemTemp ticketItem in TicketItems)
                    {
                        if (ticketItem.PackageUid == ticketItem2.PackageUid)
                        {
                            list2.Add(ticketItem);
                        }
                    }
                }
            }
            return list2;
        }

        /// <summary>
        /// Only the restaurant edition splits lines, and only when some line has a TakeAwayNum
        /// above zero; otherwise the same list instance comes back untouched. A line whose takeaway
        /// count is below its quantity becomes two lines: a cloned takeaway line followed by the
        /// reduced dine-in line.
        /// </summary>
        private List<DataItemTemp> SetTakeAwayNum(List<DataItemTemp> ticketItems)
        {
            if (PosClientContext.IndustryVersion != IndustryVersion.Restaurant)
            {
                return ticketItems;
            }

            if (ticketItems == null || ticketItems.Count() == 0 || !ticketItems.Any(T => T.TakeAwayNum > 0))
            {
                return ticketItems;
            }

            List<DataItemTemp> newList = new List<DataItemTemp>();
            foreach (DataItemTemp item in ticketItems)
            {
                if (item.TakeAwayNum == 0)
                {
                    newList.Add(item);
                }
                else if (item.TakeAwayNum >= item.Quantity)
                {
                    newList.Add(item);
                }
                else
                {
                    // Example: Quantity 5, TakeAwayNum 2, PromotionPrice 10 gives splitQty 3; the
                    // original line becomes Qty 3, Amount 30 and TakeAwayNum 0. A null Quantity
                    // makes splitQty null, so the remainder falls back to 1.
                    var splitQty = item.Quantity - item.TakeAwayNum;
                    //新增一行【外带】部分
                    DataItemTemp newItem = item.Clone();
                    newItem.Qty = item.TakeAwayNum;
                    newItem.TakeAwayNum = item.TakeAwayNum;
                    // The takeaway amount uses the clone's Quantity (1 when null) times
                    // PromotionPrice, while Qty was just set from TakeAwayNum.
                    newItem.Amount = AppConvert.ToString((newItem.Quantity ?? 1) * newItem.PromotionPrice);
                    newList.Add(newItem);

                    //修改原行【堂食】部分
                    item.Qty = splitQty ?? 1;
                    item.Amount = AppConvert.ToString((splitQty ?? 1) * item.PromotionPrice);
                    item.TakeAwayNum = 0;
                    newList.Add(item);
                }
            }
            return newList;
        }

        [TemplateList("退菜", ElementFilter = typeof(DataItemElementFilter))]
        public List<DataItemTemp> FormatRefundTicketItems(TemplateBuildArgs args)
        {
            bool isShowCategory = false;

            List<DataItemTemp> list = new List<DataItemTemp>();
            if (RefundItems == null || !RefundItems.Any())
            {
                return list;
            }

            ItemListElement itemListElement = args.CurrentElement as ItemListElement;
            if (itemListElement != null)
            {
                itemListElement.ForeachChildren(delegate (ElementBase elem)
                {
                    FieldElement fieldElement = elem as FieldElement;
                    if (fieldElement != null && (string.Equals(fieldElement.Name, "品类", StringComparison.OrdinalIgnoreCase) | string.Equals(fieldElement.Name, "categoryamount", StringComparison.OrdinalIgnoreCase)))
                    {
                        isShowCategory = true;
                    }
                });
            }

            // RefundItems is reassigned with the split list, so the stored refund list changes as
            // well.
            RefundItems = SetTakeAwayNum(RefundItems);

            Dictionary<long, Category> dictionary = new Dictionary<long, Category>();
            if (isShowCategory)
            {
                DataItemTemp dataItemTemp = RefundItems[0];
                if (dataItemTemp.CategoryUId == 0L && !string.IsNullOrEmpty(dataItemTemp.Barcode))
                {
                    Category category = null;
                    foreach (DataItemTemp ticketItem in RefundItems)
                    {
                        category = CategoryManager.GetCategoryByBarcode(ticketItem.Barcode);
                        ticketItem.CategoryUId = category.uid;
                        if (!dictionary.ContainsKey(category.uid))
                        {
                            dictionary.Add(category.uid, category);
                        }
                    }
                }

                List<DataItemTemp> list2 = RefundItems.Where((DataItemTemp T) => T.GroupUId != 0).ToList();
                list2.AddRange(RefundItems.Where((DataItemTemp T) => T.GroupUId == 0).OrderBy((DataItemTemp T) => T.CategoryUId).ToList());
                RefundItems = list2;
            }

            IList<string> list3 = new List<string>();
            foreach (DataItemTemp ticketItem2 in RefundItems)
            {
                if (string.IsNullOrEmpty(ticketItem2.PackageUid))
                {
                    list.Add(ticketItem2);
                    continue;
                }

                if (!list3.Contains(ticketItem2.PackageUid))
                {
                    list3.Add(ticketItem2.PackageUid);

                    // 一次加进去套餐明细，保证打印时候套餐明细在一起
                    foreach (DataItemTemp ticketItem in RefundItems)
                    {
                        if (ticketItem.PackageUid == ticketItem2.PackageUid)
                        {
                            list.Add(ticketItem);
                        }
                    }
                }
            }
            return list;
        }

        [TemplateList("预付卡")]
        public List<PrepaidCardCost> FormatPrepaidCardCosts() 
        {
            List<PrepaidCardCost> list = new List<PrepaidCardCost>();
            foreach (PrepaidCardCost prepaidCardCost in PrepaidCardCosts)
            {
                if (prepaidCardCost.balance.HasValue)
                {
                    list.Add(prepaidCardCost);
                }
            }
            return list;
        }

        [TemplateField("店名")]
        public string FormatTitle()
        {
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
            {
                return SecurityContext.Account.Company;
            }
            var title = this.Title;
            if (title != null)
            {
                title = title.Replace("[%", string.Empty).Replace("%]", string.Empty);
            }
            return title;
        }


        [TemplateField("票据状态")]
        public string TicketStatus { get; set; }

        /// <summary>
        /// True when the title is one of the refund or reversal titles, starts with their starred
        /// forms, ends with "(退)" or "退款小票", or when TotalAmount is zero. Several formatters use it
        /// to blank or dash member and invoice lines.
        /// </summary>
        private bool IsRejectTicket
        {
            get
            {
                return this.Title == "退货小票" || this.Title.StartsWith("*退货小票*") || this.Title == "反结账单据" || this.Title.StartsWith("*反结账单据*") || this.Title.EndsWith("(退)") || this.Title.EndsWith("退款小票") || this.TotalAmount == 0m;
            }
        }

        [TemplateField("收银员姓名")]
        internal string FormatCashierName()
        {
            return this.Cashier.Name;
        }
        [TemplateField("收银员工号")]
        internal string FormatCashierNumber()
        {
            return this.Cashier.JobNumber;
        }

        [TemplateField("单据号")]
        public string FormatSn()
        {
            return this.getSN(this.Sn);
        }

        [TemplateField("UserId")]
        public string GetUserId()
        {
            return SecurityContext.Account.UserId;
        }

        [TemplateField("peltalin://userBeta/")]
        [TemplateField("peltalin://云端/")]
        public string GetWeidianHost() 
        {
            List<Uri> manageUris = InstanceFactory.Current.GetInstance<IAreaDomainServices>().DispatchAreaDomains("/newUserbase/");
            return manageUris?.FirstOrDefault()?.ToString() ?? RemoteServicePaths.ActivedDefualtManageSiteUrl;
        }

        [TemplateField("peltalin://weidian/")]
        [TemplateField("peltalin://微店/")]
        public string GetUserBetaHost() 
        {
            return InstanceFactory.Current.GetInstance<IAreaDomainServices>().GetStoreWebSizeFullDomain();
        }

        /// <summary>
        /// Unlike GetWeidianHost there is no fallback: null is returned when no URI is dispatched
        /// for "/zdwlapi/".
        /// </summary>
        [TemplateField("peltalin://zdwlapi/")]
        public string GetzdwlapiHost()
        {
            List<Uri> manageUris = InstanceFactory.Current.GetInstance<IAreaDomainServices>().DispatchAreaDomains("/zdwlapi/");
            return manageUris?.FirstOrDefault()?.ToString();
        }

        [TemplateField("单号")]
        [TemplateField("网单号")]
        public string FormatWebOrderNo()
        {
            if (!string.IsNullOrEmpty(this.WebOrderNo))
            {
                return this.WebOrderNo;
            }
            return this.getSN(this.Sn);
        }

        [TemplateField("牌号")]
        public string FormatLineUP(TemplateFieldArgs args)
        {
            // The repository is resolved on every call, even when the first condition is decided
            // by the template argument alone.
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            if (args.GetBooleanValue("IgnoreTableNo", false) || 
                (socketOrder != null && 
                (string.IsNullOrEmpty(socketOrder.OrderSource) ||socketOrder.OrderSource.ToUpper().Contains("ZIYIN")) && 
                userConfigRepository.EqualsValue(UserConfigKeys.BindingIgnoreTableNoForZiyingOrder, "1")))
            {
                return string.IsNullOrEmpty(LineUP) ? "" : LineUP;
            }

            if (string.IsNullOrEmpty(TabletNumber))
            {
                // Only an order that is already held is consulted here; this method never looks
                // one up by webOrderNo.
                if (socketOrder != null) 
                {
                    if (!string.IsNullOrEmpty(socketOrder.RestaurantTableName) && !string.IsNullOrEmpty(socketOrder.RestaurantAreaName))
                    {
                        return string.Format("{0} {1}", socketOrder.RestaurantAreaName, socketOrder.RestaurantTableName);
                    }
                    else if (!string.IsNullOrEmpty(socketOrder.RestaurantAreaName))
                    {
                        return socketOrder.RestaurantAreaName;
                    }
                    else if (!string.IsNullOrEmpty(socketOrder.RestaurantTableName))
                    { 
                        return socketOrder.RestaurantTableName;
                    }

                    return LineUP;
                }
                else
                {
                    return LineUP;
                }
            }
            return TabletNumber;

        }

        [TemplateField("订单序号")]
        public string FormatTicketIndexNum()
        {
            ITicketServices service = ObjectsContainer.GetObject<ITicketServices>(false);
            int num = service.GetTicketOrderIndex(this.Sn, this.WebOrderNo, 100);
            if (num == -1)
            {
                return string.Empty;
            }
            return num.ToString();
        }

        [TemplateField("点送方式")]
        public string FormatDeliverType()
        {
            string text = "无";
            if (!string.IsNullOrEmpty(this.Deliver))
            {
                text = this.Deliver;
            }
            else if (this.ReservationDeliveryType != null)
            {

                if (this.ReservationDeliveryType == 1)
                {
                    text = "自提";
                }
                else if (this.ReservationDeliveryType == 2)
                {
                    text = "配送";
                }
            }
            return text;
        }

        [TemplateField("下单时间")]
        public DateTime FormatCreateDate()
        {
            var time = DateTime.Now;
            if (HangOrderTime != null)
            {
                time = HangOrderTime.Value;
            }
            else if (CreateDate != null)
            {
                time = CreateDate.Value;
            }

            return time;
        }

        [TemplateField("结账时间")]
        public DateTime FormatSettleDate()
        {
            return  this.CreateDate ?? DateTime.Now;
        }

        [TemplateField("当前时间")]
        [TemplateField("打印时间")]
        public DateTime FormatNow()
        {
            return DateTime.Now;
        }


        [TemplateField("预约时间")]
        [TemplateField("预约送达时间")]
        [TemplateField("预约自取时间")]
        public string FormatReservationTime()
        {
            if (socketOrder == null)
            {
                if (this.ReservationBeginTime != null && this.ReservationEndTime != null)
                {                    
                    return this.ReservationBeginTime.Value.ToString("yyyy-MM-dd HH:mm") + " 至 " + this.ReservationEndTime.Value.ToString("HH:mm");
                }
            }
            else 
            {
                //先判断预约或者配送有效，再判断到店时间
                if (SocketOrder.IsReservationOrDeliveryTimeEndValid(socketOrder.GetReservationOrDeliveryTime(), socketOrder.ReservationOrDeliveryTimeEnd))
                {
                    return socketOrder.FormatReservationOrDeliveryTime("yyyy-MM-dd HH:mm");
                }
                else if (this.ReservationTime != null && this.ReservationTime > DateTime.MinValue) 
                {
                    return this.ReservationTime.Value.ToString("yyyy-MM-dd HH:mm");
                }
                else if (socketOrder.DeliveryTime != null && socketOrder.DeliveryTime > DateTime.MinValue)
                {
                    return socketOrder.DeliveryTime.Value.ToString("yyyy-MM-dd HH:mm");
                }
            }

            return "无";
        }

        [TemplateField("就餐人数")]
        public string FormatPeopleQty()
        {
            if (PeopleQty > 0)
            {
                return PeopleQty.ToString();
            }
            return "无";
        }


        [TemplateField("就餐时长")]
        public string FormatUseTimeSpan()
        {
            if (this.HangOrderTime == null) 
            {
                return string.Empty;
            }
            DateTime a = this.CreateDate ?? DateTime.Now;
            DateTime b = this.HangOrderTime ?? DateTime.Now;
            return (a - b).TotalMinutes.ToString("f1") + "分钟";
        }

        [TemplateField("商品信息")]
        public string FormatProductInfo()
        {
            return this.getProductsInfo();
        }


        [TemplateField("抹零")]
        public string FormatDiscountAmountRounding()
        {
            if (this.DiscountAmountRounding != 0m)
            {
                return AppConvert.ToString(this.DiscountAmountRounding);
            }
            return string.Empty;
        }


        [TemplateField("找零")]
        public string FormatKeepChange()
        {
            if (this.TransferDeposit > 0m)
            {
                return AppConvert.ToString(AppConvert.ToDecimal(this.KeepChange)) + " 转存:" + AppConvert.ToString(this.TransferDeposit);
            }
            return this.KeepChange;
        }


        [TemplateField("备注")]
        [TemplateField("整单备注")]
        public string FormatEndNote()
        {
            // EndNote comes from BaseTemp and is passed through StringHelper.FilterPrintContent
            // before printing.
            return StringHelper.FilterPrintContent(this.EndNote);
        }


        [TemplateField("税费")]
        public string FormatTaxFee()
        {
            if (this.TaxFee != null)
            {
                if (this.TaxFee.Value > 0m)
                {
                    return AppConvert.ToString(this.TaxFee.Value);
                }
            }
            return string.Empty;
        }

        [TemplateField("服务费")]
        public string FormatServiceFee()
        {
            if (this.ServiceFee != null)
            {
                if (this.ServiceFee.Value > 0m)
                {
                    return AppConvert.ToString(this.ServiceFee.Value);
                }
            }
            return string.Empty;
        }

        [TemplateField("营养成分")]
        public string FormatNutrientContent()
        {
            List<ProductNutrient> list = new List<ProductNutrient>();
            using (List<DataItemTemp>.Enumerator enumerator = this.TicketItems.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DataItemTemp dataItemTemp = enumerator.Current;
                    ProductNutrient[] productNutrients = ProductNutrientManager.GetProductNutrients(dataItemTemp.ProductUId).ToArray();
                    for (int i = 0; i < productNutrients.Length; i++)
                    {
                        ProductNutrient productNutrient = productNutrients[i];
                        productNutrient.CurrentQuantity = productNutrient.Quantity * Convert.ToDecimal(dataItemTemp.Qty);
                        list.Add(productNutrient);
                    }
                }
            }
            if (list.Count == 0)
            {
                return "";
            }

            StringBuilder stringBuilder = new StringBuilder();
            // Name column width: with GlobalProperty.TicketPrintSize 32 it is 12 columns.
            int num = GlobalProperty.TicketPrintSize - 20;

            Nutrient nutrient = null;
            // Self-service machines get a component/value/unit heading; other editions get an
            // item/content/daily-intake heading.
            if (PosClientContext.IndustryVersion == IndustryVersion.SelfServiceMachine)
            {
                stringBuilder.Append("用品成份".PadRight(num));
                stringBuilder.Append("   数值".PadRight(5));
                stringBuilder.AppendLine("单位");
            }
            else
            {
                stringBuilder.Append("项目".PadRight(num));
                stringBuilder.Append("   含量".PadRight(5));
                stringBuilder.AppendLine("每日摄入量");
            }
            // The separator is cut to this ticket's own TicketPrintSize, not to the global width
            // used for the columns.
            stringBuilder.AppendLine(StringHelper.SubStr("-----------------------------------------------", this.TicketPrintSize, "", true));
            // Each group key and its summed CurrentQuantity are read back below as n.pId and
            // n.qty.
            IEnumerable<q<long, decimal>> list2 = from g in list.GroupBy((ProductNutrient T) => T.NutrientUid)
                                                  select new q<long, decimal>(g.Key, g.Sum((ProductNutrient T) => T.CurrentQuantity));
            foreach (q<long, decimal> n in list2)
            {
                // Name, unit and daily standard are taken from the first record with this
                // NutrientUid.
                nutrient = list.Find((ProductNutrient T) => T.NutrientUid == n.pId).Nutrient;
                stringBuilder.Append(StringHelper.PadRight(nutrient.Name, num, " ", true));
                stringBuilder.Append(n.qty.ToString().PadLeft(7));
                stringBuilder.Append(StringHelper.PadRight(nutrient.UnitName, 5, " ", true));
                // The daily share is printed only when a standard exists: 12 of a 60 standard
                // gives "20%"; Convert.ToInt32 rounds halves to the nearest even number.
                if (nutrient.StandardQuantity > 0m)
                {
                    stringBuilder.Append(((Convert.ToInt32(n.qty / nutrient.StandardQuantity * 100m)).ToString() + "%").PadLeft(5));
                }
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }

        [TemplateField("商品售价合计")]
        public string FormatProductPriceTotal()
        {
            return AppConvert.ToString(this.DiscountTotalAmount - (this.TaxFee ?? 0m) - (this.ServiceFee ?? 0m));
        }

        [TemplateField("电子发票")]
        public string FormatInvoice()
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            if (systemSettingRepository.GetValue(SystemSettingKey.ElectronicInvoice, "1") != "1")
            {
                return string.Empty;
            }
            if (IsRejectTicket)
            {
                return string.Empty;
            }

            //根据OrderSource查询设置是否打印发票二维码
            bool isMeituanOrder = false;
            // The order source is examined only when a web order number exists, even if an order
            // was supplied through SetSocketOrder; a looked-up order is used locally and not
            // stored.
            if (!string.IsNullOrEmpty(this.webOrderNo))
            {
                var socketOrder = this.socketOrder == null ? PosTouch.DAL.SocketOrderServiceBase.GetSocketOrderByOrderNo(this.webOrderNo) : this.socketOrder;
                if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ" && socketOrder != null && socketOrder.OrderSource == "openApi" && systemSettingRepository.GetValue(SystemSettingKey.__胖哒, "0") != "1") 
                {
                    return string.Empty;
                }
                if (socketOrder != null)
                {
                    // Any of these five platform sources sets the flag, so the choice of switch is
                    // not limited to one platform.
                    if (socketOrder.OrderSource == "MEITUAN_WAIMAI" || socketOrder.OrderSource == "ELEME_WAIMAI" || socketOrder.OrderSource == "ELEBE_WAIMAI" || socketOrder.OrderSource == "KOUBEI_WAIMAI" || socketOrder.OrderSource == "OBBEVAN_WAIMAI")
                    {
                        isMeituanOrder = true;
                    }
                }
            }

            IInvoiceUserSettingRepository setRepository = InstanceFactory.Current.GetInstance<IInvoiceUserSettingRepository>();
            InvoiceUserSetting setting = setRepository.GetInvoiceUserSetting(SecurityContext.Account.UserId);

            if (this.Payments == null) 
            {
                this.Payments = new List<TicketPayment>();
            }

            // A payment counts when its numeric code, if present, or otherwise its method name is
            // allowed; with no user setting nothing is allowed.
            var payMethodIsAllowed = setting != null && this.Payments.Any(o => o.PayMethodCode.HasValue ? setting.AllowPaymethodCode(o.PayMethodCode.Value) : setting.AllowPaymethodCode(o.PayMethod));

            return ((!isMeituanOrder && IsPrintInvoiceQRcode) || (isMeituanOrder && IsPrintInvoiceQRcodeWaiMai)) && payMethodIsAllowed ? string.Format("{0}?account={1}&ticketSn={2}", APIHelper.GetInvoiceApiUrl(), SecurityContext.Account.Account, this.Sn) : string.Empty;
        }

        [TemplateField("消耗积分", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerPoint()
        {
            if (this.IsRejectTicket)
            {
                return string.Empty;
            }
            return AppConvert.ToString(this.CustomerPoint);
        }


        [TemplateField("本单欠款")]
        public string FormatCreditAmount()
        {
            if (this.IsRejectTicket)
            {
                return "-";
            }
            return AppConvert.ToString(Math.Abs(this.CreditAmount));
        }


        [TemplateField("消费前余额", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatBalanceBeforeCost()
        {
            if (!this.IsRejectTicket && this.Payments != null && this.Payments.Count > 0 && this.Customer != null)
            {
                TicketPayment ticketPayment = this.Payments.FirstOrDefault((TicketPayment T) => T.PayMethodCode == 2 || T.PayMethod == "储值卡");
                if (ticketPayment != null)
                {
                    return AppConvert.ToString(this.Customer.Money + ticketPayment.Amount);
                }
            }
            return string.Empty;
        }

        [TemplateField("退货反结账单据标题")]
        public string GetRefundTicketTitle()
        {
            if (IsRejectTicket)
            {
                return this.Title;
            }
            return string.Empty;
        }

        [TemplateField("销售单据标题")]
        public string GetSaleTicketTitle()
        {
            if (!IsRejectTicket)
            {
                return this.Title;
            }
            return string.Empty;
        }

        [TemplateField("用户信息")]
        public string FormatAccount()
        {
            return SecurityContext.Account.Account;
        }

        [TemplateField("消费时间")]
        public string FormatNowTicks()
        {
            return DateTime.Now.Ticks.ToString();
        }


        [TemplateField("联系电话")]
        public string FormatUserTel()
        {
            Owner account = SecurityContext.Account;
            if (account != null && !string.IsNullOrEmpty(account.Tel))
            {
                return account.Tel;
            }
            return string.Empty;
        }


        [TemplateField("店址")]
        public string FormatShopAddress()
        {
            return SecurityContext.Account.Address;
        }


        [TemplateField("会员姓名", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerName()
        {
            if (this.Customer != null)
            {
                IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                string realName = this.Customer.Name;
                if (userConfigRepository.EqualsValue(UserConfigKeys.客户名称和手机号都作脱敏处理, "1") && !string.IsNullOrEmpty(realName))
                {
                    realName = realName.Length == 11 ? HideInfoHelper.HideSensitiveInfo(realName, 3, 4, false) : realName;
                }
                return realName;
            }
            return string.Empty;
        }


        [TemplateField("会员号", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerNumber()
        {
            if (this.Customer != null)
            {
                IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                string realNumber = this.Customer.Number;
                if (userConfigRepository.EqualsValue(UserConfigKeys.脱敏处理会员编号, "1"))
                {
                    realNumber = HideInfoHelper.HideSensitiveInfo(realNumber, 0, 3, true);
                }
                return realNumber;
            }
            return string.Empty;
        }


        [TemplateField("会员等级", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerLevel()
        {
            if (this.Customer != null)
            {
                if (string.IsNullOrEmpty(this.Customer.CustomerCategory?.name))
                {
                    return "-";
                }
                return this.Customer.CustomerCategory.name;
            }
            return string.Empty;
        }


        [TemplateField("余额", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerMoney()
        {
            if (this.Customer != null)
            {
                return AppConvert.ToString(this.Customer.Money);
            }
            return string.Empty;
        }


        [TemplateField("积分", LineVisible = typeof(LineVisibleForCheckCustomer))]
        [TemplateField("Point", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerPoint2()
        {
            if (this.Customer != null)
            {
                return AppConvert.ToString(this.Customer.Point);
            }
            return string.Empty;
        }


        [TemplateField("会员地址", LineVisible = typeof(LineVisibleForCheckCustomer))]
        [TemplateField("地址", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerAddress()
        {
            if (this.Customer != null)
            {
                return this.Customer.Address;
            }
            return string.Empty;
        }


        [TemplateField("会员电话", LineVisible = typeof(LineVisibleForCheckCustomer))]
        [TemplateField("电话", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerTel()
        {
            if (this.Customer != null)
            {
                IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                string realTel = this.Customer.Tel;
                if (userConfigRepository.EqualsValue(UserConfigKeys.客户名称和手机号都作脱敏处理, "1"))
                {
                    realTel = HideInfoHelper.HideSensitiveInfo(realTel, 3, 4, false);
                }
                return realTel;
            }
            return string.Empty;
        }


        [TemplateField("会员模糊手机号", LineVisible = typeof(LineVisibleForCheckCustomer))]
        [TemplateField("模糊手机号", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerVagueTel()
        {
            if (this.Customer != null && !string.IsNullOrEmpty(this.Customer.Tel))
            {
                if (this.Customer.Tel.Length != 11)
                {
                    return this.Customer.Tel;
                }
                return Regex.Replace(this.Customer.Tel, "(\\d{3})\\d{4}(\\d{4})", "$1****$2");
            }
            return string.Empty;
        }


        [TemplateField("办会员卡优惠提示")]
        public string FormatVipCardRecomment()
        {
            if (this.Customer != null && this.Customer.UId != 0L)
            {
                return string.Empty;
            }
            decimal num = 0m;
            decimal num2 = 0m;
            foreach (DataItemTemp dataItemTemp in this.TicketItems)
            {
                if (dataItemTemp.GroupUId <= 0L && !(dataItemTemp.CustomerPrice == 0m))
                {
                    num2 = dataItemTemp.PromotionPrice - dataItemTemp.CustomerPrice;
                    if (num2 > 0m)
                    {
                        num += num2 * Convert.ToDecimal(dataItemTemp.Qty);
                    }
                }
            }
            if (num > 0m)
            {
                string result = string.Format("如果您加入本店会员，此单可为您节省{0}元，更多优惠请咨询服务员", num.ToString("F1"));
                return result;
            }
            return string.Empty;
        }

        private static int CalcWordSize(string str)
        {
            int num = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] < '\u0080')
                {
                    num++;
                }
                else
                {
                    num += 2;
                }
            }
            return num;
        }

        private void AppendOrderDiscount(StringBuilder sb, int ticketSize, string left, string right)
        {
            int num = DataTemp.CalcWordSize(left);
            int num2 = DataTemp.CalcWordSize(right);
            if (num + num2 > ticketSize)
            {
                sb.Append(left);
                sb.AppendLine();
                int num3 = ticketSize - num2;
                for (int i = 0; i < num3; i++)
                {
                    sb.Append(' ');
                }
                sb.Append(right);
                return;
            }
            sb.Append(left);
            int num4 = ticketSize - num - num2;
            for (int j = 0; j < num4; j++)
            {
                sb.Append(' ');
            }
            sb.Append(right);
        }

        [TemplateField("订单优惠")]
        public string FormatOrderDiscount()
        {
            if (this.DiscountDetails != null && this.DiscountDetails.Count > 0)
            {
                if (this.DiscountDetails.Count != 1 || this.DiscountDetails[0].activityType != 29)
                {
                    int ticketPrintSize = this.TicketPrintSize;
                    StringBuilder stringBuilder = new StringBuilder();
                    foreach (TicketDiscountDetail ticketDiscountDetail in this.DiscountDetails)
                    {
                        stringBuilder.AppendLine();
                        string left = string.Format("  【{0}】×{1}", ticketDiscountDetail.activityName, ticketDiscountDetail.discountTimes ?? 0);
                        string right;
                        if (ticketDiscountDetail.discountTotalAmount < 0m)
                        {
                            right = "+" + AppConvert.ToMoney(-(ticketDiscountDetail.discountTotalAmount ?? 0m), false);
                        }
                        else
                        {
                            right = "-" + AppConvert.ToMoney(ticketDiscountDetail.discountTotalAmount ?? 0m, false);
                        }
                        this.AppendOrderDiscount(stringBuilder, ticketPrintSize, left, right);
                    }
                    return stringBuilder.ToString();
                }
            }
            return string.Empty;
        }

        [TemplateField("挂账账户名")]
        public string FormatConsumerName()
        {
            return Convert.ToString(this.GetValue("挂账账户名"));
        }

        [TemplateField("已挂账金额")]
        public decimal FormatConsumerUsedAmount()
        {
            return Convert.ToDecimal(this.GetValue("已挂账金额"));
        }

        /// <summary>
        /// Shares the list name 预付卡 with FormatPrepaidCardCosts, which filters this same list to
        /// entries with a balance.
        /// </summary>
        [TemplateList("预付卡")]
        public List<PrepaidCardCost> PrepaidCardCosts { get; set; }

        [TemplateField("储值卡支付明细")]
        public string CustomerBalanceShow
        {
            get
            {
                if (this.CustomerBalanceUsedLog != null)
                    return "储值卡支付明细";
                else
                    return string.Empty;
            }
        }

        public CustomerBalanceUsedLog CustomerBalanceUsedLog { get; set; }

        [TemplateField("本次支付卡余额")]
        public decimal usedMoney { get { return this.CustomerBalanceUsedLog?.usedMoney ?? 0; } }

        [TemplateField("本次支付赠金")]
        public decimal usedGiftMoney { get { return this.CustomerBalanceUsedLog?.usedGiftMoney ?? 0; } }

        [TemplateField("本次支付本金")]
        public decimal usedCustomerMoney { get { return this.CustomerBalanceUsedLog?.usedCustomerMoney ?? 0; } }

        [TemplateField("支付后卡余额")]
        public decimal afterUsedMoney { get { return this.CustomerBalanceUsedLog?.afterUsedMoney ?? 0; } }

        [TemplateField("支付后赠金")]
        public decimal afterUsedGiftMoney { get { return this.CustomerBalanceUsedLog?.afterUsedGiftMoney ?? 0; } }

        [TemplateField("支付后本金")]
        public decimal afterCustomerMoney { get { return this.CustomerBalanceUsedLog?.afterCustomerMoney ?? 0; } }

        [TemplateField("支付前卡余额")]
        public decimal beforeUsedMoney { get { return this.CustomerBalanceUsedLog?.beforeUsedMoney ?? 0; } }

        [TemplateField("支付前赠金")]
        public decimal beforeUsedGiftMoney { get { return this.CustomerBalanceUsedLog?.beforeUsedGiftMoney ?? 0; } }

        [TemplateField("支付前本金")]
        public decimal beforeCustomerMoney { get { return this.CustomerBalanceUsedLog?.beforeCustomerMoney ?? 0; } }

        [TemplateField("外卖平台")]
        [TemplateField("外卖平台名称")]
        public string FormatOrderPlatform()
        {
            SocketOrder socketOrder = this.socketOrder == null ? PosTouch.DAL.SocketOrderServiceBase.GetSocketOrderByOrderNo(webOrderNo) : this.socketOrder;

            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
            {
                if (socketOrder == null)
                {
                    return "POS";
                }
                return TemplateFieldDataManager.GetOrderPlatform_DQ(socketOrder.OrderSource, socketOrder.DeliveryType);
            }

            if (socketOrder != null)
            {
                return TemplateFieldDataManager.GetOrderPlatform(socketOrder);
            }

            return null;
        }

        [TemplateField("派单序号")]
        public string DaySeq { get; set; }

        public DateTime? DeliveryTime { get; set; }

        [TemplateField("到店时间")]
        public DateTime? ReservationTime { get; set; }

        [TemplateField("预约结束时间")]
        public DateTime? ReservationOrDeliveryTimeEnd { get; set; }

        [TemplateField("配送费")]
        public decimal? ShippingFee { get; set; }

        [TemplateField("打包费")]
        public decimal? PackageFee { get; set; }

        [TemplateField("商家优惠")]
        public decimal? ActivityFeeShopPart { get; set; }

        [TemplateField("积分抵扣")]
        public decimal PointToMoney { get; set; }

        [TemplateField("顾客实付")]
        public decimal CustomerActualPay { get; set; }

        [TemplateField("外卖平台优惠")]
        [TemplateField("平台优惠")]
        public decimal? ActivityFeePlatFormPart { get; set; }

        public List<ProductOrderExtraFee> ExtraFee { get; set; }

        [TemplateField("其他费用")]
        public string FormatExtraFee()
        {
            StringBuilder sb = new StringBuilder();
            decimal total = 0;
            if (ExtraFee != null && ExtraFee.Count > 0)
            {
                foreach (var fee in ExtraFee)
                {
                    total += fee.fee;
                    sb.Append(fee.fee >= 0 ? " + " : " - ");
                    sb.Append(AppConvert.ToMoney(Math.Abs(fee.fee), false));
                    sb.Append("(");
                    sb.Append(fee.desc);
                    sb.Append(")");
                }
            }
            return sb.ToString();
        }

        [TemplateField("美团外卖一维码")]
        [TemplateField("美团订单一维码")]
        [TemplateField("外卖出餐一维码")]
        public string FormatWaimaiPrintCode()
        {
            return GetWaimaiPrintCode();
        }

        private string GetWaimaiPrintCode() 
        {
            string result = "";
            if (!string.IsNullOrEmpty (this.webOrderNo))
            {
                var socketOrder = this.socketOrder == null ? PosTouch.DAL.SocketOrderServiceBase.GetSocketOrderByOrderNo(webOrderNo) : this.socketOrder;

                if (socketOrder != null) 
                {
                    result = ObjectsContainer.GetObject<IProductOrderServices>(false).GetWaiMaiCode(socketOrder);
                }
            }

            return result;
        }

        [TemplateField("网单发票抬头")]
        public string FormatSocketOrderInvoice() 
        {
            if (socketOrder != null &&
                socketOrder.HasInvoiced == 1 && 
                !string.IsNullOrEmpty(socketOrder.InvoiceTitle))
            {
                return socketOrder.InvoiceTitle;
            }
            return string.Empty;
        }

        [TemplateField("网单发票税号")]
        public string FormatSocketOrderTax()
        {
            if (socketOrder != null &&
                socketOrder.HasInvoiced == 1 &&
                !string.IsNullOrEmpty(socketOrder.TaxpayerId))
            {
                return socketOrder.TaxpayerId;
            }
            return string.Empty;
        }

        [TemplateField("退单原因")]
        public string RefundReason { get; set; }

        /// <summary>
        /// A non-nullable DateTime: when never assigned it holds DateTime.MinValue and is printed
        /// as such; the delivery-time properties below behave the same way.
        /// </summary>
        [TemplateField("退单时间")]
        public DateTime RefundDateTime { get; set; }

        [TemplateField("原单据号")]
        public string OriginalOrderNo { get; set; }

        [TemplateField("外卖平台退单号")]
        public string OriginalPlatformRefundOrderNo { get; set; }

        [TemplateField("外卖平台原单号")]
        public string OriginalPlatformOrderNo { get; set; }

        [TemplateField("原派单序号")]
        public string OriginalDaySeq { get; set; }

        [TemplateField("退单商品总数", Format = "0.##")]
        public decimal RefundTotalQty { get; set; }

        [TemplateField("预计骑手到店时间")]
        public DateTime KnightArriveTime { get; set; }

        [TemplateField("建议备餐时间")]
        public DateTime StartCookingTime { get; set; }

        [TemplateField("预计送达时间")]
        public DateTime EstimatedDeliverTime { get; set; }

        [TemplateField("原送达时间")]
        public DateTime HistoryEstimateDeliveryTime { get; set; }

        [TemplateField("新送达时间")]
        public DateTime NewEstimateDeliveryTime { get; set; }

        [TemplateField("原备注内容")]
        public string OldMemo { get; set; }

        [TemplateField("新备注内容")]
        public string NewMemo { get; set; }

        [TemplateField("外卖平台")]
        public string DeliveryStatusPlatformName { get; set; }
        
        [TemplateField("状态描述")]
        public string DeliveryStatusDesc { get; set; }
        
        [TemplateField("配送备注")]
        public string DeliveryStatusRemark { get; set; }

        [TemplateField("优惠券码")] 
        public string CouponCode { get; set; }

        [TemplateField("过期时间")]
        public string CouponExpireDate { get; set; }

        [TemplateField("优惠券名称")]
        public string CouponName { get; set; }

        [TemplateField("优惠券说明")]
        public string CouponDescription { get; set; }

        [TemplateField("优惠券条码")]
        public string GetCouponBarcode() 
        {
            return CouponCode;
        }

        [TemplateField("优惠券二维码")]
        public string GetCouponQRC()
        {
            return CouponCode;
        }

        /// <summary>
        /// This class answers these BaseTemp hooks with constant values: true for ClearTemplate,
        /// null for the two context getters.
        /// </summary>
        internal override bool ClearTemplate()
        {
            return true;
        }

        internal override string GetCurrentContext()
        {
            return null;
        }

        internal override string GetDriveContext()
        {
            return null;
        }

        /// <summary>
        /// Used by FormatInvoice for orders not from the listed delivery platforms;
        /// IsPrintInvoiceQRcodeWaiMai is used for those platforms. Both default to true.
        /// </summary>
        public bool IsPrintInvoiceQRcode { get; set; } = true;

        public bool IsPrintInvoiceQRcodeWaiMai { get; set; } = true;
    }

}
