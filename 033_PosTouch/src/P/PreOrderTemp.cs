/*
 * Fills receipt templates for an order with its header figures, its item rows and optional refund
 * rows. An instance comes from GetTemplate, gets header values from SetTemplate and the property
 * setters, item rows from the two AddItem overloads and refund rows from AddRefundContent;
 * PreOrderItems and RefundPreOrderItems hold that state. Two render paths read it: members marked
 * TemplateField or TemplateList supply single values and item lists to the template engine, while
 * GetCurrentContext and GetDriveContext run getContent, which picks a 58 or 80 column layout and
 * replaces its "#{...}" placeholders by string edits. FormatList and getContent both reorder
 * PreOrderItems in place, so every item must be added before either runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using System.Windows.Forms;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using static PeltaLin.Domain.Objects.Ticket;
using PendingOrderRefundItem = PeltaLin.Domain.Objects.PendingOrderRefundItem;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using ProductAttribute = PeltaLin.Domain.Objects.ProductAttribute;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.HostExtension.Objects;
using PosTouch.DAL;

namespace PosTouch.P
{
    /// <summary>
    /// Holds one ticket's data and renders it; the constructor is private, so GetTemplate is the
    /// only way to get an instance.
    /// </summary>
    class PreOrderTemp : BaseTemp
    {

        private static PreOrderTemp tTemplate;
        /// <summary>
        /// Backing list for PreOrderItems; null until first read, and reset to null by
        /// ClearTemplate so the next read starts an empty list.
        /// </summary>
        private List<PreOrderItemTemp> preOrderItems;
        /// <summary>
        /// Backing list for RefundPreOrderItems; AddRefundContent replaces it with a new list on
        /// every call.
        /// </summary>
        private List<PreOrderItemTemp> refundPreOrderItems;
        
        /// <summary>
        /// Default 58 column layout. The text between the two '#item' markers is the per-row block
        /// that getValue extracts and modifyValue replaces; '[[' and ']]' wrap large-font text and
        /// are turned into printer commands or dropped by getContent.
        /// </summary>
        public const string DefaultPreOrderTemplate58 = @"     [[ #{店名}]]
牌号：#{牌号}      人数：#{人数}
--------------------------------
商品名称     单价  数量   小计
#item
#{商品名称} #{单价}  #{数量} #{小计}
#{备注}
#item
--------------------------------
原价：#{原价}      总数：#{总数}
现价：#{总计}
--------------------------------
打印时间：#{打印时间}
";


        /// <summary>
        /// Default 80 column layout with the same placeholders as the 58 version but wider gaps;
        /// getContent measures the gap after '#{商品名称}' to size the product name column, so changing
        /// these spaces changes the name width.
        /// </summary>
        public const string DefaultPreOrderTemplate80 = @"     [[ #{店名}]]
牌号：#{牌号}                人数：#{人数}
-----------------------------------------------
商品名称            单价    数量      小计
#item
#{商品名称}        #{单价}    #{数量}     #{小计}
#{备注}
#item
-----------------------------------------------
原价：#{原价}             总数：#{总数}
现价：#{总计}
-----------------------------------------------
打印时间：#{打印时间}
";

        /// <summary>
        /// Set only through WebOrderNo, whose setter also loads socketOrder.
        /// </summary>
        private string webOrderNo;
        /// <summary>
        /// Order found by the web order number; it keeps its previous value when WebOrderNo is set
        /// to null or empty.
        /// </summary>
        private SocketOrder socketOrder;

        public override PrintAction DefaultPrintAction
        {
            get { return PrintAction.PreOrderTicket; }
        }

        /// <summary>
        /// Web order number for the print task record; null when none was set.
        /// </summary>
        public override string PrintTaskWebOrderNo
        {
            get { return WebOrderNo; }
        }

        /// <summary>
        /// Snapshot of the pending-order id for the print task: a one-element list only when the
        /// bound DataAdapter is a PendingOrder with a positive Uid, otherwise null.
        /// </summary>
        protected override List<long> CreatePrintTaskHangOrderUidsSnapshot()
        {
            var pendingOrder = DataAdapter as PendingOrder;
            if (pendingOrder != null && pendingOrder.Uid > 0)
            {
                return new List<long> { pendingOrder.Uid };
            }
            return null;
        }

        /// <summary>
        /// Product names for the print task, in row order, with null or empty names dropped;
        /// repeated names are kept.
        /// </summary>
        public override List<string> PrintTaskProductDescs
        {
            get
            {
                if (PreOrderItems != null)
                {
                    return PreOrderItems.Select(T => T.ProductName).Where(T => !string.IsNullOrEmpty(T)).ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Product ids for the print task with duplicates removed by Distinct, so two rows of the
        /// same product give one id.
        /// </summary>
        public override List<long> PrintTaskProductUids
        {
            get
            {
                if (PreOrderItems != null)
                {
                    return PreOrderItems.Select(T => T.ProductUId).Distinct().ToList();
                }
                return null;
            }
        }

        private PreOrderTemp()
        {
        }

        #region 数据

        /// <summary>
        /// Value printed for '#{牌号}'; both FormatLineUp and getContent print '无' instead when it is
        /// null or empty.
        /// </summary>
        public string LineUp
        {
            get;
            set;
        }
        [TemplateField("联台桌台明细")]
        public string LineUp_LorroDor
        {
            get;
            set;
        }
        /// <summary>
        /// Amount due; BalancePaymentStr uses it unless the data source supplies a total, and
        /// NewBalancePayment subtracts PartialPayment from it.
        /// </summary>
        public decimal BalancePayment { get; set; }

        /// <summary>
        /// 订金
        /// </summary>
        public decimal? deposit { get; set; }
        
        /// <summary>
        /// Text for '应收': the data source's TotalBusiMoney replaces BalancePayment when present,
        /// and a nonzero deposit is subtracted and also shown. Example: a total of 100 with deposit
        /// 30 prints "70, 订金已收30"; with no deposit 12.50 prints "12.5" because of the "0.##"
        /// format.
        /// </summary>
        [TemplateField("应收")]
        public string BalancePaymentStr
        {
            get
            {
                decimal balancePaymentStr = BalancePayment;
                if (DataSource != null && DataSource.TotalBusiMoney.HasValue)
                {
                  balancePaymentStr = DataSource.TotalBusiMoney.Value;
                }
                if (deposit.GetValueOrDefault() != 0)
                {
                    return (balancePaymentStr - deposit.GetValueOrDefault()).ToString("0.##") + ", 订金已收" + deposit.GetValueOrDefault().ToString("0.##");
                }
                else
                {
                    return balancePaymentStr.ToString("0.##");
                }
            }
        }
        
        /// <summary>
        /// Remaining amount after the partial payment, exposed under two labels. Example:
        /// BalancePayment 100 and PartialPayment 40 give 60; a partial payment larger than the
        /// amount due gives a negative value.
        /// </summary>
        [TemplateField("待支付",Format="$",FormatterType=typeof(AppConvertFormatter))]
        [TemplateField("尾款", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal NewBalancePayment
        {
            get
            {
                return BalancePayment - PartialPayment;
            }
        }
        /// <summary>
        /// Amount already paid, bound to two labels and subtracted in NewBalancePayment; set by
        /// SetTemplate.
        /// </summary>
        [TemplateField("已支付", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        [TemplateField("已付", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal PartialPayment
        {
            get;
            set;
        }

        [TemplateField("支付方式")]
        public string PayMethodForPartialPayment { get; set; }

        public string Deliver
        {
            get;
            set;
        }

        /// <summary>
        /// Both '原价' and '总计' map to this one amount, here and in getContent, so the two fields
        /// print the same value.
        /// </summary>
        [TemplateField("原价",Format="$",FormatterType=typeof(AppConvertFormatter))]
        [TemplateField("总计", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal OriginalAmount
        {
            get;
            set;
        }

        /// <summary>
        /// Whole-order discount percentage; FormatTotalDicount hides the value 100 in Chinese-food
        /// mode, and FormatDiscountDetails appends it to custom-discount names.
        /// </summary>
        public decimal TotalDicount
        {
            get;
            set;
        }

        /// <summary>
        /// Free text from AddRefundContent, printed by FormatRefundContent and appended after the
        /// item rows by getContent under a refund heading; it starts empty, so getContent adds no
        /// heading until it is set.
        /// </summary>
        private string refundContent = string.Empty;

        /// <summary>
        /// Returns null instead of exactly 100 in Chinese-food mode, so the '%?' formatter receives
        /// no value there; every other case passes the raw percentage.
        /// </summary>
        [TemplateField("整单折扣", Format = "%?", FormatterType = typeof(AppConvertFormatter))]
        public decimal? FormatTotalDicount()
        {
            if (PosClientContext.IsChineseFood && TotalDicount == 100m)
            {
                return null;
            }
            return TotalDicount;
        }

        /// <summary>
        /// Order-level discount entries printed by FormatDiscountDetails and by the '#{订单优惠}' step
        /// of getContent; a list holding only one custom-price entry prints nothing.
        /// </summary>
        public List<TicketDiscountDetail> DiscountDetails
        {
            get;
            set;
        }
        
        /// <summary>
        /// Table number for the payment QR link; zero or negative suppresses the link in both
        /// GetRegisterQRCodeURL and getContent.
        /// </summary>
        public long TableNo
        {
            get;
            set;
        }
        
        [TemplateField("总数")]
        public decimal TotalQty
        {
            get;
            set;
        }
        [TemplateField("节省金额", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal SaveAmount
        {
            get;
            set;
        }

        /// <summary>
        /// Printed only when it has a value above zero; otherwise its placeholder becomes empty
        /// text.
        /// </summary>
        public decimal? TaxFee
        {
            get;
            set;
        }

        /// <summary>
        /// Same rule as TaxFee: printed only when set and above zero.
        /// </summary>
        public decimal? ServiceFee
        {
            get;
            set;
        }

        /// <summary>
        /// Order creation time, used for the order-time fields and as the start of the elapsed time
        /// in FormatTotalMinutes and '#{就餐时长}'. getContent prints it without seconds, while the
        /// attribute format includes them.
        /// </summary>
        [TemplateField("下单时间", Format = "yyyy-MM-dd HH:mm:ss")]
        [TemplateField("时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime CreateTime
        {
            get;
            set;
        }
        
        [TemplateField("下单序号")]
        public int OrderIdx
        {
            get;
            set;
        }
        
        [TemplateField("导购员", NullText = "无")]
        public string GuiderName
        {
            get;
            set;
        }
        
        /// <summary>
        /// Zero or less prints as '无' in every path that shows it.
        /// </summary>
        public int PeopleQty
        {
            get;
            set;
        }
        
        [TemplateField("本次积分")]
        public string CustomerRewardPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Printable width used for wrapping: getContent can fall back to ContentSize - 20 for the
        /// product name column, and discount lines wrap at ContentSize - 11. Zero leaves those
        /// widths non-positive, which turns wrapping and padding off in getAutoNewLine.
        /// </summary>
        public int ContentSize
        {
            get;
            set;
        }
        
        [TemplateField("整单总计", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal TotalAmountForAll
        {
            get;
            set;
        }

        /// <summary>
        /// When true, getContent puts a large-font paid banner line above the template before any
        /// other processing.
        /// </summary>
        public bool IsPaid
        {
            get;
            set;
        }


        /// <summary>
        /// Phone of the current SecurityContext account, or empty text when there is no account or
        /// no phone; the customer's phone is handled by FormatCustomerTel.
        /// </summary>
        [TemplateField("联系电话")]
        public string FormatUserTel()
        {
            var account = SecurityContext.Account;
            if (account != null && !string.IsNullOrEmpty(account.Tel))
            {
                return account.Tel;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Builds the table payment link: the StoreWebSizeFullDomain property wins, and the system
        /// setting of the same key fills in when it is empty. Example: table 12 gives an https link
        /// ending in '/m/table?tableno=12'; no domain or a TableNo of zero gives empty text.
        /// </summary>
        [TemplateField("付款二维码")]
        public string GetRegisterQRCodeURL()
        {
            var domain = StoreWebSizeFullDomain;

            if (string.IsNullOrEmpty(domain))
            {
                domain = ObjectsContainer.GetObject<ISystemSettingRepository>()
                    .GetValue(SystemSettingKey.StoreWebSizeFullDomain);
            }

            if (!string.IsNullOrEmpty(domain) && TableNo > 0)
            {
                return string.Format("https://{0}/m/table?tableno={1}", domain, TableNo);
            }

            return string.Empty;
        }

        /// <summary>
        /// Optional domain for GetRegisterQRCodeURL; getContent does not read it and takes the
        /// domain from the system setting.
        /// </summary>
        public string StoreWebSizeFullDomain { get; set; } 
        
        /// <summary>
        /// Replaces rather than appends the refund rows: each call starts a new RefundPreOrderItems
        /// list and overwrites refundContent, so only the last call's data prints. When refund
        /// items are given, the product list is loaded once and each refund item becomes one row
        /// flagged IsRefund.
        /// </summary>
        public void AddRefundContent(string content, IEnumerable<PendingOrderRefundItem> pendingOrderRefundItems = null)
        {
            // Attribute quantities above this value get an 'x' suffix in the label.
            var quantityCompareValue = 1;
            this.RefundPreOrderItems = new List<PreOrderItemTemp>();
            this.refundContent = content;
            if (pendingOrderRefundItems != null && pendingOrderRefundItems.Any())
            {
                // Loaded once outside the loop; a null list leaves unit, category and attribute6
                // unset on every row.
                var products = ObjectsContainer.GetObject<IProductRepository>().GetPoductList();
                foreach (var item in pendingOrderRefundItems)
                {
                    var product = products?.FirstOrDefault(o => o.uId == item.ProductUid);

                    PreOrderItemTemp preOrderItemTemp = new PreOrderItemTemp();
                    // Amounts scale by the refunded quantity, not the ordered one. Example:
                    // attributes priced 2 x1 and 3 x2 add 8 per unit, so refunding 2 gives an
                    // AdditionPrice of 16; an attribute with a null price or quantity yields null
                    // and Sum skips it.
                    preOrderItemTemp.Amount = item.SellPrice * item.RefundQuantity;
                    preOrderItemTemp.AdditionPrice = (item.ProductAttributes?.Sum(o => o.discountPrice * o.quantity) ?? 0) * item.RefundQuantity;
                    preOrderItemTemp.Barcode = item.Barcode;
                    preOrderItemTemp.Price = item.SellPrice;
                    preOrderItemTemp.ProductName = item.ProductName;
                    preOrderItemTemp.Qty = AppConvert.ToString(item.RefundQuantity);
                    // Quantity has to be set before the attribute loop below, which multiplies
                    // non-fixed-price attributes by it.
                    preOrderItemTemp.Quantity = item.RefundQuantity;
                    preOrderItemTemp.Remark = item.GetTagAndRemark();
                    preOrderItemTemp.Tag = item.GetTag();
                    preOrderItemTemp.PureRemark = item.Remark;

                    // Combo promotion rows get a package and PackageUid so FormatRefundList and
                    // getContent keep them together; Convert.ToInt64 throws FormatException when
                    // the batch number is not numeric.
                    if (!string.IsNullOrEmpty(item.PromotionComboGroupBatchNo))
                    {
                        preOrderItemTemp.Package = new TicketItemPackage
                        {
                            PromotionComboGroupUId = item.PromotionComboGroupUid,
                            Qty = item.PromotionComboGroupQuantity,
                            ExpectQty = item.PromotionComboGroupQuantity,
                            Name = item.PromotionComboGroupName,
                            SellPrice = item.PromotionComboGroupSellPrice,
                            Id = item.PromotionComboGroupRuleUid,
                            Uid = item.PromotionComboGroupBatchNo,
                            Price = item.PromotionComboGroupSystemPrice,
                            GroupBatchUId = Convert.ToInt64(item.PromotionComboGroupBatchNo),
                        };
                        preOrderItemTemp.PackageUid = item.PromotionComboGroupBatchNo;
                        preOrderItemTemp.GroupUId = item.PromotionComboGroupUid;
                    }

                    preOrderItemTemp.ProductUId = item.ProductUid;
                    if (product != null)
                    {
                        preOrderItemTemp.UnitName = product.baseUnitName;
                        preOrderItemTemp.Attribute6 = product.attribute6;
                        preOrderItemTemp.CategoryUId = product.categoryUId;
                    }

                    preOrderItemTemp.IsRefund = true;

                    // 设置属性
                    if (item.ProductAttributes != null && item.ProductAttributes.Count() > 0)
                    {
                        // Builds one label per attribute plus a price total. Example: an attribute
                        // named A with value "2" and quantity 3 gives A, then 2 in the money
                        // format, then "x3"; a value of "0" or empty gives just the name.
                        List<string> atts = new List<string>();
                        var tmpPricePlus = 0.00M;
                        foreach (ProductAttribute att in item.ProductAttributes)
                        {
                            // discountPrice wins over the parsed attributeValue; when
                            // discountPrice is null and attributeValue is not a decimal,
                            // Convert.ToDecimal throws.
                            string attValue = !string.IsNullOrEmpty(att.attributeValue) && att.attributeValue != "0"
                                                  ? (att.discountPrice ?? Convert.ToDecimal(att.attributeValue)).ToString(PosClientContext.MoneyFormatString)
                                                  : "";
                            atts.Add(att.attributeName + attValue +
                                     ((att.quantity > quantityCompareValue)  ? ("x" + att.quantity) : ""));

                            // The total uses the raw attributeValue, not discountPrice, and an
                            // unparsable value counts as zero instead of throwing.
                            decimal dValue = 0M;
                            if (!decimal.TryParse(att.attributeValue, out dValue))
                            {
                                dValue = 0M;
                            }
                            // Fixed-price attributes count once per row, others once per unit.
                            // Example: value 2, attribute quantity 1, row quantity 3 adds 6 when
                            // not fixed and 2 when fixed; a null attribute quantity adds 0.
                            tmpPricePlus = tmpPricePlus + dValue * (att.quantity ?? 0)* ((att.fixedPrice ?? 0) == (int)FixedPriceStatus.Yes ? 1m : preOrderItemTemp.Quantity);
                            
                        }

                        // The label list is kept only in Chinese-food mode; in other modes the row
                        // keeps just the Tag from GetTag.
                        if (PosClientContext.IsChineseFood)
                        {
                            preOrderItemTemp.TagList = atts;
                        }
                        preOrderItemTemp.AttributeAmount = tmpPricePlus;
                    }

                    RefundPreOrderItems.Add(preOrderItemTemp);
                }
            }
        }

        /// <summary>
        /// Created on first read, so reads never return null; the protected setter lets FormatList
        /// and getContent swap in a reordered list.
        /// </summary>
        public List<PreOrderItemTemp> PreOrderItems
        {
            get
            {
                if (preOrderItems == null)
                {
                    preOrderItems = new List<PreOrderItemTemp>();
                }
                return preOrderItems;
            }
            protected set
            {
                preOrderItems = value;
            }
        }

        /// <summary>
        /// Same create-on-read pattern for refund rows.
        /// </summary>
        public List<PreOrderItemTemp> RefundPreOrderItems
        {
            get
            {
                if (refundPreOrderItems == null)
                {
                    refundPreOrderItems = new List<PreOrderItemTemp>();
                }
                return refundPreOrderItems;
            }
            protected set
            {
                refundPreOrderItems = value;
            }
        }
        
        /// <summary>
        /// Adds a row from a ticket item. The caller supplies totalAmount as the row amount;
        /// BelongProduct and its baseUnit are read without checks, so both must be set. A flag of 1
        /// appends the append marker to the name, and isHotpotBase prefixes the hotpot type when
        /// one is present.
        /// </summary>
        internal void AddItem(V_TicketItem item, decimal totalAmount, int flag = 0, bool isHotpotBase = false)
        {
            var preOrderItemTemp = new PreOrderItemTemp();
            preOrderItemTemp.SetDataAdapter(item);
            Product product = item.BelongProduct;
            preOrderItemTemp.Product = product;
            preOrderItemTemp.CategoryUId = product.categoryUId;
            preOrderItemTemp.Amount = totalAmount;
            // AdditionalPrice is per unit, so it is multiplied by quantity; a null price counts as
            // zero.
            preOrderItemTemp.AdditionPrice = (item.AdditionalPrice ?? 0) * item.Quantity;
            preOrderItemTemp.Barcode = product.barcode;
            preOrderItemTemp.Price = item.Price;

            string itemName = product.name;

            if (isHotpotBase)
            {
                if (!string.IsNullOrEmpty(item.SelfServiceOrderExtData?.hotpotType))
                {
                    // Example: hotpot type T and product P give the name 'T-P'; the gift and
                    // append markers are added after this.
                    itemName = $"{item.SelfServiceOrderExtData.hotpotType}-{product.name}";
                }
            }

            preOrderItemTemp.ProductName = itemName + getDiscountTypeFlag(item) + getItemFlag(flag);
            preOrderItemTemp.Attribute6 = product.attribute6;
            preOrderItemTemp.PromotionPrice = item.PromotionalPrice;
            preOrderItemTemp.Qty = AppConvert.ToString(item.Quantity);
            preOrderItemTemp.Quantity = item.Quantity;
            preOrderItemTemp.Remark = item.GetTagAndRemark();
            preOrderItemTemp.Tag = item.GetTag();
            // TagList is filled only in Chinese-food mode, as in the refund and pending-order
            // paths.
            if (PosClientContext.IsChineseFood)
            {
                preOrderItemTemp.TagList = item.GetTagList();
            }
            preOrderItemTemp.PureRemark = item.Remark;
            preOrderItemTemp.UnitName = product.baseUnit.Name;
            preOrderItemTemp.GroupUId = item.GroupUId;
            preOrderItemTemp.Package = item.Package;
            preOrderItemTemp.DiscountDetails = item.DiscountDetails;
            preOrderItemTemp.StandardPackage = item.StandardPackage;
            // PackageUid decides grouping in FormatList and getContent. In Chinese-food mode a
            // package without Uid falls back to its GroupBatchUId text and a standard package also
            // gets one; in other modes only Package.Uid counts, so standard-package rows stay
            // ungrouped.
            if (item.Package != null)
            {
                if (PosClientContext.IsChineseFood)
                {
                    preOrderItemTemp.PackageUid = item.Package.Uid ?? item.Package.GroupBatchUId.ToString();
                }
                else
                {
                    preOrderItemTemp.PackageUid = item.Package.Uid;
                }
            }
            else if (item.StandardPackage != null && PosClientContext.IsChineseFood)
            {
                preOrderItemTemp.PackageUid = item.StandardPackage.GroupBatchUId.ToString();
            }

            if (item.GuiderList != null && item.GuiderList.Count > 0)
            {
                // Guiders are joined with ';', each written through SaleGuider's ToString.
                preOrderItemTemp.Guider = string.Join(";", (from o in item.GuiderList select o.ToString()).ToArray());
            }

            preOrderItemTemp.ProductUId = product.uId;
            // Attribute cost for the whole quantity comes from the ticket item's own method,
            // unlike the pending-order overload, which computes it inline.
            preOrderItemTemp.AttributeAmount = item.GetProductAttributeOrignalPrice(item.Quantity);
            preOrderItemTemp.IsPacked = item.IsProductPacked;
            PreOrderItems.Add(preOrderItemTemp);
        }

        /// <summary>
        /// 给挂单打印拆分商品使用
        /// </summary>
        /// <param name="item"></param>
        /// <param name="belongProduct"></param>
        /// <param name="flag"></param>
        /// <param name="isHotpotBase"></param>
        internal void AddItem(PendingOrderItem item, Product belongProduct, int flag = 0, bool isHotpotBase = false)
        {
            // belongProduct and its baseUnit are read without checks, so the caller must pass the
            // product for this item; attribute quantities above 1 get an 'x' suffix.
            var quantityCompareValue = 1;
            PreOrderItemTemp preOrderItemTemp = new PreOrderItemTemp();

            Product product = belongProduct;
            preOrderItemTemp.Product = product;
            preOrderItemTemp.CategoryUId = product.categoryUId;
            // Unlike the ticket overload, the row amount is derived here as PromotionalPrice times
            // Quantity, e.g. 12.5 x 2 = 25; AdditionPrice takes the stored attribute subtotal as
            // is, with no scaling.
            preOrderItemTemp.Amount = item.PromotionalPrice * item.Quantity;
            preOrderItemTemp.AdditionPrice = item.ProductAttributeSubtotal ?? 0;
            preOrderItemTemp.Barcode = product.barcode;
            preOrderItemTemp.Price = item.SellPrice;
            string gifttype = "";

            // Gift detection parses the DiscountDetails JSON; a null parse result makes the
            // comparison false, so the gift marker is added only when an ITEM_MANUAL_GIFT entry is
            // found.
            bool hasType = JsonHelper.ToObject<List<TicketItemDiscountDetail>>(item.DiscountDetails)?.Any(o => o.discountType == "ITEM_MANUAL_GIFT") == true;

            if (hasType)
            {
                gifttype = "【赠】";
            }

            string itemName = product.name;

            // The hotpot prefix applies only when both the flag and a hotpot type are present,
            // e.g. 'T-P'.
            if (isHotpotBase && !string.IsNullOrEmpty(item.HotpotType))
            {
                itemName = $"{item.HotpotType}-{product.name}";
            }

            preOrderItemTemp.ProductName = itemName + gifttype;
            preOrderItemTemp.Attribute6 = product.attribute6;
            preOrderItemTemp.PromotionPrice = item.PromotionalPrice;
            preOrderItemTemp.Qty = AppConvert.ToString(item.Quantity);
            preOrderItemTemp.Quantity = item.Quantity;
            preOrderItemTemp.Remark = item.GetTagAndRemark();
            preOrderItemTemp.PureRemark = item.Remark;
            preOrderItemTemp.UnitName = product.baseUnit.Name;

            // 设置属性
            if (item.ProductAttributes != null && item.ProductAttributes.Count() > 0)
            {
                // Tag is built here from the attributes instead of GetTag, each label followed by
                // '/', e.g. 'A/Bx2/'; without attributes Tag stays unset.
                string strTag = "";
                List<string> atts = new List<string>();
                string str = string.Empty;
                var tmpPricePlus = 0.00M;
                foreach (ProductAttribute att in item.ProductAttributes)
                {
                    str = !string.IsNullOrEmpty(att.attributeValue) && att.attributeValue != "0"
                              ? (att.discountPrice ?? Convert.ToDecimal(att.attributeValue)).ToString(PosClientContext.MoneyFormatString)
                              : "";
                    string attStr = att.attributeName + str +
                                     ((att.quantity > quantityCompareValue) ? ("x" + att.quantity) : "");
                    strTag += attStr + "/";
                    atts.Add(attStr);

                    decimal dValue = 0M;
                    if (!decimal.TryParse(att.attributeValue, out dValue))
                    {
                        dValue = 0M;
                    }
                    // Same per-row versus per-unit rule as in AddRefundContent, using the pending
                    // item's Quantity.
                    tmpPricePlus = tmpPricePlus + dValue * (att.quantity ?? 0)* ((att.fixedPrice ?? 0) == (int)FixedPriceStatus.Yes ? 1m : item.Quantity);
                }

                preOrderItemTemp.Tag = strTag;

                if (PosClientContext.IsChineseFood)
                {
                    preOrderItemTemp.TagList = atts;
                }
                preOrderItemTemp.AttributeAmount = tmpPricePlus;
            }

            // A combo batch number takes precedence over a standard package, which is parsed only
            // when the batch number is empty. HistoryQuantity is carried only on this path, and a
            // non-numeric batch number makes Convert.ToInt64 throw.
            if (!string.IsNullOrEmpty(item.PromotionComboGroupBatchNo))
            {
                preOrderItemTemp.Package = new TicketItemPackage
                {
                    PromotionComboGroupUId = item.PromotionComboGroupUid,
                    Qty = item.PromotionComboGroupQuantity,
                    ExpectQty = item.PromotionComboGroupQuantity,
                    Name = item.PromotionComboGroupName,
                    SellPrice = item.PromotionComboGroupSellPrice,
                    Id = item.PromotionComboGroupRuleUid,
                    Uid = item.PromotionComboGroupBatchNo,
                    Price = item.PromotionComboGroupSystemPrice,
                    GroupBatchUId = Convert.ToInt64(item.PromotionComboGroupBatchNo),
                    TicketItemPackageExtend = new TicketItemPackageExtend()
                    {
                        HistoryQuantity = item.PromotionComboGroupHistoryQuantity
                    }
                };
                preOrderItemTemp.PackageUid = item.PromotionComboGroupBatchNo;
                preOrderItemTemp.GroupUId = item.PromotionComboGroupUid;
            }
            else if (!string.IsNullOrEmpty(item.StandardPackage))
            {
                preOrderItemTemp.StandardPackage = JsonHelper.ToObject<TicketItemStandardPackage>(item.StandardPackage);

                // A standard package with a zero batch id, or one whose JSON parses to null,
                // leaves PackageUid empty, so the row is not grouped.
                if (preOrderItemTemp.StandardPackage != null && preOrderItemTemp.StandardPackage.GroupBatchUId > 0L)
                {
                    preOrderItemTemp.PackageUid = preOrderItemTemp.StandardPackage.GroupBatchUId.ToString();
                }
            }

            if (!string.IsNullOrEmpty(item.Guiders))
            {
                // The guider list is stored as JSON; an empty or null result leaves Guider unset,
                // which getContent prints as '无'.
                var guiders = JsonHelper.ToObject<List<SaleGuider>>(item.Guiders);
                if (guiders != null && guiders.Count > 0)
                {
                    preOrderItemTemp.Guider = string.Join(";", (from o in guiders select o.ToString()).ToArray());
                }
            }
            preOrderItemTemp.ProductUId = product.uId;

            preOrderItemTemp.DiscountDetails = JsonHelper.ToObject<List<TicketItemDiscountDetail>>(item.DiscountDetails);
            preOrderItemTemp.IsPacked = item.IsPacked;
            PreOrderItems.Add(preOrderItemTemp);
        }

        #endregion 数据

        #region 公共方法

        /// <summary>
        /// Each call returns a new, empty instance.
        /// </summary>
        internal static PreOrderTemp GetTemplate()
        {
            return new PreOrderTemp();
        }

        /// <summary>
        /// Copies the header values into properties without checks and returns true in every case.
        /// ContentSize must be set here before getContent runs, since the name and discount
        /// wrapping widths derive from it.
        /// </summary>
        internal bool SetTemplate(
            int contentSize, 
            string title, 
            Cashier cashier, 
            Customer customer, 
            string customerRewardPoint, 
            string guiderName, 
            string lineUp, 
            int peopleQty, 
            decimal balancePayment,
            decimal partialPayment,
            string payMethodForPartialPayment,
            string deliver,
            string endNote, 
            decimal originalAmount,
            decimal totalDicount,
            decimal totalQty,
            decimal saveAmount,
            decimal? taxFee,
            decimal? serviceFee,
            DateTime createTime,
            List<SaleGuider> saleGuiders)
        {
            ContentSize = contentSize;
            Title = title;
            Cashier = cashier;
            Customer = customer;
            CustomerRewardPoint = customerRewardPoint;
            GuiderName = guiderName;
            LineUp = lineUp;
            PeopleQty = peopleQty;
            BalancePayment = balancePayment;
            PartialPayment = partialPayment;
            PayMethodForPartialPayment = payMethodForPartialPayment;
            Deliver = deliver;
            EndNote = endNote;
            OriginalAmount = originalAmount;
            TotalDicount = totalDicount;
            TotalQty = totalQty;
            SaveAmount = saveAmount;
            TaxFee = taxFee;
            ServiceFee = serviceFee;
            CreateTime = createTime;
            SaleGuiders = saleGuiders;
            return true;
        }

        /// <summary>
        /// 导购员
        /// </summary>
        public List<SaleGuider> SaleGuiders
        {
            get;
            set;
        }
        
        /// <summary>
        /// 点餐商品
        /// </summary>
        [TemplateList(ElementFilter = typeof(PreOrderItemElementFilter))]
        public List<PreOrderItemTemp> FormatList(TemplateBuildArgs args)
        {
            // Numbers rows 1..n in insertion order before any reordering, so Index keeps the order
            // in which rows were added. Rows are then sorted by category only when the template
            // shows a category field, and in every case rows of one package batch are gathered at
            // the position of the batch's first row.
            int idx = 1;
            foreach (PreOrderItemTemp orderItem in PreOrderItems)
            {
                orderItem.Index = idx++;
            }

            // Category sorting is used only when the template's item list element has a child
            // field named '品类' or 'categoryamount', compared case-insensitively.
            bool isShowCategory = false;

            var itemListElement = args.CurrentElement as ItemListElement;


            if (itemListElement != null)
            {

                itemListElement.ForeachChildren(elem =>
                {

                    var field = elem as FieldElement;

                    if (field != null && (string.Equals(field.Name, "品类", StringComparison.OrdinalIgnoreCase) || string.Equals(field.Name, "categoryamount", StringComparison.OrdinalIgnoreCase)))
                    {
                        isShowCategory = true;
                    }
                });
            }
            if (isShowCategory)
            {
                // Categories for all row category ids are fetched in one call; a null result
                // becomes an empty list, so every lookup then yields order 0.
                var categories = ((ICategoryRepository)new PeltaLin.Domain.Repositories.CategoryRepository()).GetCategoriesWithOrderByUids(PreOrderItems.Select(T => T.CategoryUId).ToArray()) ?? new List<Category>();
                foreach (var item in PreOrderItems)
                {
                    // Three fixed product ids get orders 9998, 9999 and 10000, placing them after
                    // any row whose category order is below 9998; a row with no matching category
                    // gets 0.
                    var category = categories.FirstOrDefault(T => T.uid == item.CategoryUId);
                    //添加java临时生成的赠送菜品识别
                    if (item.ProductUId == 9998|| item.Barcode == "NullCodeProduct")
                    {
                        item.CategoryOrder = 9998;
                    }
                    else if (item.ProductUId == 88881238886947888)
                    {
                        item.CategoryOrder = 9999;
                    }
                    else if (item.ProductUId == 999912388869479999)
                    {
                        item.CategoryOrder = 10000;
                    }
                    else
                    {
                        item.CategoryOrder = category?.categoryOrder ?? 0;
                    }
                }

                // 如果是小分类，则把大的分类填充到里面
                CheckFillWithTopCategoryInfos(args, PreOrderItems);


                // Rows with a group id keep their current order and come first; ungrouped rows
                // follow, sorted by CategoryOrder and then CategoryUId. List.Sort is not stable,
                // so rows with equal keys have no guaranteed order between them.
                var clist = PreOrderItems.Where(T => T.GroupUId != 0).ToList();
                var commonList = PreOrderItems.Where(T => T.GroupUId == 0).ToList();
                if (commonList.Count > 0)
                {
                    commonList.Sort((x, y) =>
                    {
                        var flag = x.CategoryOrder - y.CategoryOrder;
                        if (flag == 0)
                        {
                            flag = x.CategoryUId - y.CategoryUId;
                        }
                        // The difference is reduced to -1, 0 or 1 for the comparison result.
                        return flag > 0 ? 1 : (flag < 0 ? -1 : 0);
                    });

                    clist.AddRange(commonList);
                }
                // The reordered list replaces PreOrderItems itself, so getContent and later reads
                // see this order.
                PreOrderItems = clist;
            }

            //合并套餐打印项
            List<string> strGroupBatchUIdList = new List<string>();//套餐批次号列表
            // Example of the merge: rows A (batch P1), B (no batch), C (P1) come out as A, C, B;
            // each batch is emitted once, at its first row, and rows without a PackageUid keep
            // their place.
            List<PreOrderItemTemp> lstNewPreOrderItems = new List<PreOrderItemTemp>();

            foreach (var preOrderItem in PreOrderItems)
            {
                if (string.IsNullOrEmpty(preOrderItem.PackageUid))
                {
                    lstNewPreOrderItems.Add(preOrderItem);
                    continue;
                }

                if (!strGroupBatchUIdList.Contains(preOrderItem.PackageUid))
                {
                    strGroupBatchUIdList.Add(preOrderItem.PackageUid);
                    // The inner scan adds the batch's rows in their list order.
                    foreach (var item in PreOrderItems)
                    {
                        if (item.PackageUid == preOrderItem.PackageUid)
                        {
                            lstNewPreOrderItems.Add(item);
                        }
                    }
                }
            }

            return lstNewPreOrderItems;
        }

        /// <summary>
        /// Applies the same batch gathering to RefundPreOrderItems, without numbering or category
        /// sorting; an empty list gives an empty result.
        /// </summary>
        [TemplateList("退菜", ElementFilter = typeof(PreOrderItemElementFilter))]
        public List<PreOrderItemTemp> FormatRefundList()
        {
            //合并套餐打印项
            List<string> strGroupBatchUIdList = new List<string>();//套餐批次号列表
            List<PreOrderItemTemp> lstNewPreOrderItems = new List<PreOrderItemTemp>();

            foreach (var preOrderItem in RefundPreOrderItems)
            {
                if (string.IsNullOrEmpty(preOrderItem.PackageUid))
                {
                    lstNewPreOrderItems.Add(preOrderItem);
                    continue;
                }

                if (!strGroupBatchUIdList.Contains(preOrderItem.PackageUid))
                {
                    strGroupBatchUIdList.Add(preOrderItem.PackageUid);
                    foreach (var item in RefundPreOrderItems)
                    {
                        if (item.PackageUid == preOrderItem.PackageUid)
                        {
                            lstNewPreOrderItems.Add(item);
                        }
                    }
                }
            }

            return lstNewPreOrderItems;
        }


        /// <summary>
        /// Reads SecurityContext.Account directly, so a signed-in account must be present.
        /// </summary>
        [TemplateField("店名")]
        public string FormatCompany()
        {
            return SecurityContext.Account.Company;
        }

        [TemplateField("店址")]
        public string FormatAddress()
        {
            return SecurityContext.Account.Address;
        }

        /// <summary>
        /// Cashier is read directly, so SetTemplate must have supplied one.
        /// </summary>
        [TemplateField("收银员姓名")]
        public string FormatCashierName()
        {
            return Cashier.Name;
        }

        [TemplateField("收银员工号")]
        public string FormatCashierNumber()
        {
            return Cashier.JobNumber;
        }
        
        /// <summary>
        /// Null or empty LineUp prints '无', the same fallback getContent uses.
        /// </summary>
        [TemplateField("牌号")]
        public string FormatLineUp()
        {
            if (!string.IsNullOrEmpty(LineUp))
            {
                return LineUp;
            }
            else
            {
                return "无";
            }
        }

        
        /// <summary>
        /// Area name, a space and the table name when an area is set; otherwise the table name
        /// alone.
        /// </summary>
        [TemplateField("桌号")]
        public string FormatTableNo()
        {
            return !string.IsNullOrEmpty(AreaName) ? AreaName + " " + TableName : TableName;
        }
        
        [TemplateField("点送方式")]
        public string FormatDeliver()
        {
            if (!string.IsNullOrEmpty(Deliver))
            {
                return Deliver;
            }
            else
            {
                return "无";
            }
        }
        
        /// <summary>
        /// Print time is taken at call time, with seconds; getContent's own replacement prints it
        /// without seconds.
        /// </summary>
        [TemplateField("打印时间")]
        public string FormatPrintTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        
        /// <summary>
        /// Bound to two labels; zero or negative prints '无'.
        /// </summary>
        [TemplateField("就餐人数")]
        [TemplateField("人数")]
        public string FormatPeopleQty()
        {
            if (PeopleQty > 0)
            {
                return PeopleQty.ToString();
            }
            else
            {
                return "无";
            }
        }
        
        /// <summary>
        /// Minutes since CreateTime at one decimal, e.g. 95 minutes 30 seconds prints '95.5分钟'; an
        /// unset CreateTime gives a very large value.
        /// </summary>
        [TemplateField("就餐时长")]
        public string FormatTotalMinutes()
        {
            return (DateTime.Now - CreateTime).TotalMinutes.ToString("f1") + "分钟";
        }

        [TemplateField("备注")]
        public string FormatRemark()
        {
            return EndNote;
        }

        /// <summary>
        /// Positive fees print with up to two decimals through '0.##', so 5.50 prints '5.5'; null,
        /// zero or negative prints empty text.
        /// </summary>
        [TemplateField("税费")]
        public string FormatTaxFee()
        {
            if (TaxFee.HasValue)
            {
                if (TaxFee.Value > 0)
                {
                    return TaxFee.Value.ToString("0.##");
                }
            }
            return "";
        }

        /// <summary>
        /// Same rule as the tax fee.
        /// </summary>
        [TemplateField("服务费")]
        public string FormatServiceFee()
        {
            if (ServiceFee.HasValue)
            {
                if (ServiceFee.Value > 0)
                {
                    return ServiceFee.Value.ToString("0.##");
                }
            }
            return "";
        }

        /// <summary>
        /// Prints only for a customer with a positive UId, otherwise null. When the hide-phone
        /// setting is '1', a name of exactly 11 characters is masked through HideSensitiveInfo(3,
        /// 4), while other names print as they are.
        /// </summary>
        [TemplateField("会员姓名")]
        public string FormatCustomerName()
        {
            if (Customer != null && Customer.UId > 0)
            {
                var cfg = ObjectsContainer.GetObject<IUserConfigRepository>();
                var name = Customer.Name;
                if (cfg.EqualsValue(UserConfigKeys.PRINT_HIDE_TEL_CUSTOMER, "1") && !string.IsNullOrEmpty(name))
                {
                    name = name.Length == 11 ? HideInfoHelper.HideSensitiveInfo(name, 3, 4, false) : name;
                }
                return name;
            }
            return null;
        }

        /// <summary>
        /// The member number is masked by HideSensitiveInfo(0, 3) when the hide-number setting is
        /// '1'.
        /// </summary>
        [TemplateField("会员号")]
        public string FormatCustomerNumber()
        {
            if (Customer != null && Customer.UId > 0)
            {
                var cfg = ObjectsContainer.GetObject<IUserConfigRepository>();
                var number = Customer.Number;
                if (cfg.EqualsValue(UserConfigKeys.PRINT_HIDE_CUSTOMER_NUMBER, "1"))
                {
                    number = HideInfoHelper.HideSensitiveInfo(number, 0, 3);
                }
                return number;
            }
            return null;
        }

        /// <summary>
        /// Balance, points and address follow one rule: values only for a customer with a positive
        /// UId, otherwise null.
        /// </summary>
        [TemplateField("余额")]
        public string FormatCustomerMoney()
        {
            if (Customer != null && Customer.UId > 0)
            {
                return AppConvert.ToString(Customer.Money);
            }
            return null;
        }

        [TemplateField("积分")]
        public string FormatCustomerPoint()
        {
            if (Customer != null && Customer.UId > 0)
            {
                return AppConvert.ToString(Customer.Point);
            }
            return null;
        }

        [TemplateField("地址")]
        public string FormatCustomerAddress()
        {
            if (Customer != null && Customer.UId > 0)
            {
                return Customer.Address;
            }
            return null;
        }

        /// <summary>
        /// Empty text for a customer without a phone but null without a customer; masking uses the
        /// same hide-phone setting as the name.
        /// </summary>
        [TemplateField("电话")]
        public string FormatCustomerTel()
        {
            if (Customer != null && Customer.UId > 0)
            {
                if (string.IsNullOrEmpty(Customer.Tel))
                {
                    return string.Empty;
                }

                var tel = Customer.Tel;
                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.PRINT_HIDE_TEL_CUSTOMER, "1"))
                {
                    tel = HideInfoHelper.HideSensitiveInfo(tel, 3, 4, false);
                }
                return tel;
            }
            return null;
        }

        /// <summary>
        /// Raw text stored by AddRefundContent; empty until that runs.
        /// </summary>
        [TemplateField("退单商品明细")]
        public string FormatRefundContent()
        {
            return this.refundContent;
        }

        /// <summary>
        /// Uses only the first SaleGuider; an empty list, a null first entry or a blank name prints
        /// '无'.
        /// </summary>
        [TemplateField("导购员姓名")]
        public string FormatGuiderName()
        {
            string guiderName = "无";
            if (this.SaleGuiders != null && this.SaleGuiders.Any())
            {
                var firstGuiderInfo = this.SaleGuiders.FirstOrDefault();
                if (firstGuiderInfo != null && !string.IsNullOrEmpty(firstGuiderInfo.GuiderName))
                {
                    guiderName = firstGuiderInfo.GuiderName;
                }
            }
            return guiderName;
        }

        [TemplateField("导购员编号")]
        public string FormatGuiderNo()
        {
            string guiderNo = "无";
            if (this.SaleGuiders != null && this.SaleGuiders.Any())
            {
                var firstGuiderInfo = this.SaleGuiders.FirstOrDefault();
                if (firstGuiderInfo != null && !string.IsNullOrEmpty(firstGuiderInfo.GuiderJobNumber))
                {
                    guiderNo = firstGuiderInfo.GuiderJobNumber;
                }
            }
            return guiderNo;
        }

        /// <summary>
        /// Sum of row quantities, leaving out two fixed product ids; empty text when there are no
        /// rows. Refund rows live in RefundPreOrderItems and are not counted.
        /// </summary>
        [TemplateField("商品总数")]
        public string FormatProductTotalQuantity()
        {
            string quantity = string.Empty;
            if (this.PreOrderItems != null && this.PreOrderItems.Any())
            {
                quantity = this.PreOrderItems.Where(T => T.ProductUId != 88881238886947888 && T.ProductUId!= 999912388869479999).Sum(T => T.Quantity).ToString();
            }
            return quantity;
        }

        /// <summary>
        /// Shown only when no member is attached (null customer or UId 0). For each non-package row
        /// whose product has a nonzero member price, a positive PromotionPrice minus that price is
        /// multiplied by the row's Qty string. Example: 30 against 25 with Qty '2' saves 10,
        /// printed as '10.0'; no positive saving prints empty text.
        /// </summary>
        [TemplateField("办会员卡优惠提示")]
        public string FormatVipCardRecomment()
        {
            if (this.Customer == null || this.Customer.UId == 0)
            {
                if(this.PreOrderItems != null && this.PreOrderItems.Any())
                {
                    // Products for all rows are fetched in one call; rows whose product is not
                    // found add nothing.
                    var products = ObjectsContainer.GetObject<IProductRepository>().GetPoductListByUids(this.PreOrderItems.Select(T=>T.ProductUId));

                    decimal save = 0M;
                    decimal tmp = 0M;
                    foreach (var tit in this.PreOrderItems)
                    {
                        var product = products.FirstOrDefault(T => T.uId == tit.ProductUId);
                        if (product != null && tit.GroupUId <= 0)
                        {
                            if (product.customerPrice != null && product.customerPrice != 0)
                            {
                                tmp = tit.PromotionPrice - (product.customerPrice ?? 0);
                                if (tmp > 0)
                                {
                                    save = save + tmp * Convert.ToDecimal(tit.Qty);
                                }
                            }
                        }
                    }
                    if (save > 0)
                    {
                        return "如果您加入本店会员，此单可为您节省" + save.ToString("F1") + "元，更多优惠请咨询服务员";
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Setting a non-empty number queries the socket order service right away, on every set,
        /// even when the number is unchanged.
        /// </summary>
        public string WebOrderNo
        {
            get { return webOrderNo; }
            set
            {
                this.webOrderNo = value;

                if (!string.IsNullOrEmpty(this.webOrderNo))
                {
                    this.socketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(this.webOrderNo);
                }
            }
        }

        /// <summary>
        /// Passes the web order number and the socket order's source to the base overload, with
        /// null as the source when no socket order was found.
        /// </summary>
        public override OrderSourceTemp GetOrderSource()
        {
            return GetOrderSource(webOrderNo, socketOrder?.GetOrderSource());
        }

        /// <summary>
        /// Builds the multi-line discount block for '订单优惠'. A list holding only one custom-price
        /// entry prints nothing, entries flagged isOpenIncome are skipped, and in Chinese-food mode
        /// a custom-discount name gets TotalDicount and a percent sign in brackets.
        /// </summary>
        [TemplateField("订单优惠")]
        public string FormatDiscountDetails()
        {
            var str = string.Empty;
            if (this.DiscountDetails != null && this.DiscountDetails.Count > 0)
            {
                if (this.DiscountDetails.Count == 1)
                {
                    if (this.DiscountDetails[0].activityType == (int)PeltaLin.Domain.Objects.PromotionDispatchType.CustomPrice)
                    {
                        return str;
                    }
                }

                // The heading is written even when every entry is then skipped as isOpenIncome.
                var sb = new StringBuilder();

                sb.Append("* 本单订单优惠明细：");

                foreach (var item in this.DiscountDetails)
                {
                    if (item.isOpenIncome)
                    {
                        continue;
                    }
                    sb.AppendLine();

                    var name = item.activityName;
                    if (PosClientContext.IsChineseFood && item.activityType == (int)PeltaLin.Domain.Objects.PromotionDispatchType.CustomDiscount)
                    {
                        name = $"{name}({this.TotalDicount}%)";
                    }
                    var content = $"【{name}】×{item.discountTimes ?? 0}";


                    var strResult = string.Empty;

                    // Each name wraps at ContentSize - 11 columns, leaving room for the 12-column
                    // right-aligned amount; ContentSize 32 wraps names at 21. Overflow lines from
                    // getAutoNewLine are split on line breaks and indented two spaces.
                    content = getAutoNewLine(content, this.ContentSize - 11, out strResult);

                    sb.Append("  " + content);
                    sb.Append(StringHelper.PadLeft("-" + AppConvert.ToMoney(item.discountTotalAmount ?? 0, false), 12, " ", true));
                    if (!string.IsNullOrEmpty(strResult))
                    {
                        var strResults = strResult.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach(string resultStr in strResults)
                        {
                            sb.AppendLine();
                            sb.Append("  " + resultStr);
                        }
                    }
                }

                str = sb.ToString();
            }
            return str;
        }

        #endregion 公共方法

        #region 内部方法

        /// <summary>
        /// Drops both row lists so their getters start empty again, clears the static slot and
        /// returns true.
        /// </summary>
        internal override bool ClearTemplate()
        {
            preOrderItems = null;
            refundPreOrderItems = null;
            tTemplate = null;
            return true;
        }

        /// <summary>
        /// Returns the filled template with printer commands in place.
        /// </summary>
        internal override string GetDriveContext()
        {
            return GetTemplateContent();
        }

        /// <summary>
        /// The same filled text plus a trailing newline, with every '{' and '}' removed, so an
        /// unfilled placeholder shows as '#name' instead of '#{name}'.
        /// </summary>
        internal override string GetCurrentContext()
        {
            return (GetTemplateContent() + "\n").Replace("{", "").Replace("}", "");
        }

        /// <summary>
        /// Picks the layout from the user options: width 58 or 80 selects the custom template for
        /// that width, falling back to the built-in default when the custom text is empty; any
        /// other width, or no options, uses the 80 column default. Each choice goes through
        /// getContent with commands enabled.
        /// </summary>
        private string GetTemplateContent()
        {
            var template = "";

            UserOptionExt userOption = ObjectsContainer.GetObject<IUserOptionRepository>().GetUserOptionExtInfo();
            if (userOption != null)
            {
                if (userOption.SelectedPreTicketPrinterTemplate == 58)
                {
                    if (string.IsNullOrEmpty(userOption.PreTicketPrinterTemplate))
                    {
                        template = getContent(DefaultPreOrderTemplate58);
                    }
                    else
                    {
                        template = getContent(userOption.PreTicketPrinterTemplate);
                    }
                }
                else if (userOption.SelectedPreTicketPrinterTemplate == 80)
                {
                    if (string.IsNullOrEmpty(userOption.PreTicketPrinterTemplate80))
                    {
                        template = getContent(DefaultPreOrderTemplate80);
                    }
                    else
                    {
                        template = getContent(userOption.PreTicketPrinterTemplate80);
                    }
                }
                else
                {
                    template = getContent(DefaultPreOrderTemplate80);
                }
            }
            else
            {
                template = getContent(DefaultPreOrderTemplate80);
            }
            // One application edition gets a label replaced in the finished text; since this runs
            // after filling, it changes filled values as well as template text.
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix")
            {
                template = template.Replace("预付卡", "集团卡");
            }
            return template;
        }

        /// <summary>
        /// Returns the text between the first pair of '#item' markers with leading whitespace
        /// trimmed, or empty text when the input is empty or the markers are absent. With the
        /// default layouts this is the product line plus the remark line.
        /// </summary>
        private string getValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }

            // Lookbehind and lookahead keep the markers out of the match, and the lazy quantifier
            // stops at the nearest closing marker.
            const string pattern = @"(?<=(#item))[.\s\S]*?(?=(#item))";

            Regex regex = new Regex(pattern, RegexOptions.Singleline | RegexOptions.Multiline);
            return regex.Match(value).Value.TrimStart();
        }

        /// <summary>
        /// Fills one template: an optional paid banner, then getKeyFormat pulls per-field formats
        /// into kf and may rewrite str, then the '#item' block is expanded once per row, then font
        /// markers and header placeholders are replaced. isCommand true turns '[[', ']]', '[%' and
        /// '%]' into printer commands; false just removes them.
        /// </summary>
        private string getContent(string template, bool isCommand = true)
        {
            var str = template;

            if (this.IsPaid)
            {
                str = "     [[ 本单据已支付]]\n" + str;
            }

            bool isCompareValue = true;

            Dictionary<string, string> kf = getKeyFormat(ref str, isCommand);

            if (PreOrderItems != null )
            {
                string value = getValue(str);
               
                if (!string.IsNullOrEmpty(value))
                {
                    var sb = new StringBuilder();
                    // _contentSize becomes the product name column width, taken from the template
                    // gap when one is found.
                    int _contentSize = ContentSize;

                    string itemContent = "";
                    string pName = "";
                    string n = "";

                    //获取商品名称格式
                    string keyvalue = caughtMiddle(value, "#{商品名称}", "#{");

                    // keyvalue is the text CaughtMiddle finds between '#{商品名称}' and the next
                    // placeholder. When it has no line break, the column width is its GetStrLen
                    // plus 10 and the gap is cut to its last character, because getAutoNewLine
                    // pads the name to that width. Example: a gap with GetStrLen 8 gives a width
                    // of 18 and leaves one space before the price.
                    if (!string.IsNullOrEmpty(keyvalue))
                    {
                        if (keyvalue.IndexOf("\n") == -1)
                        {
                            int len = StringHelper.GetStrLen(keyvalue) + 10;
                            _contentSize = len;
                            value = value.Replace("#{商品名称}" + keyvalue.Remove(keyvalue.Length - 1), "#{商品名称}");
                        }
                    }
                    else
                    {
                        // With nothing found the width is ContentSize - 20, so 48 gives 28; a gap
                        // that spans a line break keeps the full ContentSize.
                        _contentSize = _contentSize - 20;
                    }

                    // Rebuilds the block into sb with a '#{pNameExpansion}' marker after each
                    // product-name line; sb is then the per-row pattern.
                    checkIsUseExpanstion(sb, value);
                    Dictionary<long, Category> categoryMapping = new Dictionary<long, Category>();
                    // Category headings are used only when IndexOf finds '#{品类}' past the start of
                    // the template and there are rows.
                    var isShowCategory = str.IndexOf("#{品类}") > 0 && this.PreOrderItems.Count > 0;

                    if (isShowCategory)
                    {
                        var item = this.PreOrderItems[0];

                        // If the first row has no category but has a barcode, every row's category
                        // is resolved from its barcode and cached in categoryMapping for the
                        // heading lookup below.
                        if (item.CategoryUId == 0 && !string.IsNullOrEmpty(item.Barcode))
                        {
                            Category pcurrent = null;
                            foreach (var preOrderItemTemp in this.PreOrderItems)
                            {
                                pcurrent = CategoryManager.GetCategoryByBarcode(preOrderItemTemp.Barcode);
                                preOrderItemTemp.CategoryUId = pcurrent.uid;
                                if (!categoryMapping.ContainsKey(pcurrent.uid))
                                {
                                    categoryMapping.Add(pcurrent.uid, pcurrent);
                                }
                            }
                        }
                        // Grouped rows come first in their current order, then ungrouped rows
                        // ordered by CategoryUId; OrderBy is stable, so rows of one category keep
                        // their relative order.
                        var tlist = this.PreOrderItems.Where(T => T.GroupUId != 0).ToList();
                        tlist.AddRange(this.PreOrderItems.Where(T => T.GroupUId == 0).OrderBy(T => T.CategoryUId).ToList());
                        this.PreOrderItems = tlist;
                    }

                    // isAppendSplitLin and groupBatchNo track the open package run, so separators
                    // go between runs and after the last one.
                    bool isAppendSplitLin = false;//是否加分割线
                    string groupBatchNo = "";//套餐批次标识

                    long categoryUId = 0L;
                    List<string> groupUidList = new List<string>();
                    List<PreOrderItemTemp> list = new List<PreOrderItemTemp>();
                    // Same gathering as FormatList: rows of one PackageUid are pulled together at
                    // the first row's position, e.g. A (P1), B, C (P1) becomes A, C, B.
                    foreach (var detail in this.PreOrderItems)
                    {
                        if (string.IsNullOrEmpty(detail.PackageUid))
                        {
                            list.Add(detail);
                            continue;
                        }

                        if (!groupUidList.Contains(detail.PackageUid))
                        {
                            groupUidList.Add(detail.PackageUid);
                            foreach(var item2 in this.PreOrderItems)
                            {
                                if(item2.PackageUid == detail.PackageUid)
                                {
                                    list.Add(item2);
                                }
                            }
                        }
                    }

                    foreach (var item in list)
                    {
                        bool isPackageHeader = false;
                        if (!string.IsNullOrEmpty(item.PackageUid))
                        {
                            // A combo header prints when no run is open or the batch changed, and
                            // only if the group id is registered in
                            // GlobalProperty.CURRENTCOMBOGROPRODUCT; otherwise the row prints
                            // without a header. A separator comes first when it follows another
                            // batch.
                            if (!isAppendSplitLin || groupBatchNo != item.PackageUid)
                            {
                                if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.GroupUId))
                                {
                                    if (isAppendSplitLin && groupBatchNo != item.PackageUid)
                                    {
                                        itemContent += "- - - - - - - - - - - - - - - -\n";
                                    }
                                    groupBatchNo = item.PackageUid;
                                    // Header example: a package named M with sell price 58 and
                                    // quantity 2 prints '* M(套餐价：58.00)×2'; a missing price prints
                                    // '未设置' and a missing Qty counts as 1.
                                    itemContent = itemContent + "* " + item.Package.Name + "(套餐价：" + (item.Package?.SellPrice?.ToString("N2") ?? "未设置") + ")×" + (item.Package?.Qty ?? 1) + "\n";
                                    isAppendSplitLin = true;
                                    isPackageHeader = true;
                                }
                            }

                        }

                        // The header does not replace the row: the same row is still printed below
                        // it.
                        if (!isPackageHeader)
                        {
                            // A standard-package row writes a header line for itself, preceded by
                            // a separator when its batch id differs from the open one.
                            if (item.StandardPackage != null)
                            {
                                if (isAppendSplitLin)
                                {
                                    if (groupBatchNo != item.StandardPackage.GroupBatchUId.ToString())
                                    {
                                        itemContent += "- - - - - - - - - - - - - - - -\n";
                                    }
                                }

                                groupBatchNo = item.StandardPackage.GroupBatchUId.ToString();
                                itemContent = itemContent + "* " + item.StandardPackage.Name + "(套餐价：" + (item.StandardPackage.Price.ToString("N2") ?? "未设置") + ")×" + item.StandardPackage.Qty + "\n";
                                isAppendSplitLin = true;
                            }
                            else if (isAppendSplitLin && item.GroupUId <= 0)
                            {
                                // The first plain row after a package run closes it with a
                                // separator and resets the run state.
                                groupBatchNo = string.Empty;
                                isAppendSplitLin = false;
                                itemContent +=  "- - - - - - - - - - - - - - - -\n";
                            }
                        }

                        // The product's attribute6, when set, is appended to the name after a
                        // dash, before wrapping.
                        var product = ProductService.GetProductByUId(item.ProductUId);
                        if (product != null)
                        {
                            n = item.ProductName + (string.IsNullOrEmpty(product.attribute6) ? "" : "-" + product.attribute6);
                        }
                        else
                        {
                            n = item.ProductName;
                        }
                        if (isCompareValue)
                        {
                            // The name is split at the column width: the first part fills
                            // '#{商品名称}', and the overflow, ending in a line break, fills
                            // '#{pNameExpansion}' on the next line, or nothing when the name fits.
                            n = getAutoNewLine(n, _contentSize, out pName);
                        }

                        // sb is appended to the running itemContent, and the replacements below
                        // act on the whole string; earlier rows' placeholders are already filled,
                        // so only the new row's are hit.
                        itemContent = itemContent + sb.ToString().Replace("#{商品名称}", formatValue(kf, "商品名称", n)).Replace("#{pNameExpansion}", formatValue(kf, "商品名称", pName));

                        // Grouped rows never show a category heading. Other rows get one only when
                        // their category differs from the last heading's, so one heading per
                        // category needs rows ordered by category.
                        if (item.GroupUId > 0)
                        {
                            itemContent = itemContent.Replace("#{品类}\n", "");
                            itemContent = itemContent.Replace("#{品类}", "");
                        }
                        else if (isShowCategory)
                        {
                            if (item.CategoryUId > 0 &&
                                categoryUId != item.CategoryUId)
                            {
                                categoryUId = item.CategoryUId;

                                var category = categoryMapping.ContainsKey(categoryUId)
                                    ? categoryMapping[categoryUId]
                                    : CategoryManager.GetCategoryByUId(categoryUId);
                                if (category != null)
                                {
                                    // The heading subtotal sums Amount plus AdditionPrice over
                                    // every row of that category outside packages, e.g. rows of 20
                                    // + 2 and 15 give a subtotal of 37.
                                    var cSum = this.PreOrderItems.Where(T => T.CategoryUId == categoryUId && T.Package == null && T.StandardPackage == null).Sum(T => (decimal)(T.Amount + T.AdditionPrice));

                                    itemContent = itemContent.Replace("#{品类}", ">>" + category.name + "(小计:" +
                                                                           cSum + ")");
                                }
                            }
                            else
                            {
                                itemContent = itemContent.Replace("#{品类}\n", "");
                                itemContent = itemContent.Replace("#{品类}", "");
                            }
                        }


                        // An empty remark removes the placeholder together with its line break, so
                        // no blank line is printed.
                        if (string.IsNullOrEmpty(item.Remark))
                        {
                            itemContent = itemContent.Replace("#{备注}\n", "");
                            itemContent = itemContent.Replace("#{备注}", "");
                        }
                        else
                        {
                            itemContent = itemContent.Replace("#{备注}", formatValue(kf, "备注", item.Remark));
                        }

                        // Column fields are right-aligned by getAutoFilling to at least 4 columns
                        // (6 for the guider), taking template spaces when the value is longer.
                        itemContent = getAutoFilling(itemContent, kf, "#{导购员}", (item.Guider ?? "无"), 6);

                        itemContent = itemContent.Replace("#{条码}", formatValue(kf, "条码", item.Barcode));
                        // Timed products print '--' for both prices and a time-formatted quantity
                        // instead of the number.
                        V_TimingProduct timingProductInfo = ProductSettingManager.GetTimingProduct(item.ProductUId, null);
                        if (timingProductInfo == null)
                        {
                            itemContent = getAutoFilling(itemContent, kf, "#{单价}", AppConvert.ToString(item.Price), 4);
                            itemContent = getAutoFilling(itemContent, kf, "#{折后价}", AppConvert.ToString(item.PromotionPrice), 4);
                            itemContent = getAutoFilling(itemContent, kf, "#{数量}", item.Qty.ToString(), 4);
                        }
                        else
                        {
                            itemContent = getAutoFilling(itemContent, kf, "#{单价}", "--", 4);
                            itemContent = getAutoFilling(itemContent, kf, "#{折后价}", "--", 4);
                            itemContent = getAutoFilling(itemContent, kf, "#{数量}", timingProductInfo.getTimeFormatedString(Convert.ToDecimal(item.Qty)), 4);
                        }
                        // The discount percentage is PromotionPrice over Price: 15 against 20
                        // gives 75 with a '%' sign; a zero price prints '**' instead of dividing.
                        itemContent = getAutoFilling(itemContent, kf, "#{折扣}", item.Price == 0m ? "**" : AppConvert.ToString(item.PromotionPrice / item.Price * 100m) + "%", 4);

                        itemContent = itemContent.Replace("#{单位}", item.UnitName);
                        // Package member rows (GroupUId above zero) print an empty subtotal;
                        // others print Amount plus AdditionPrice.
                        itemContent = getAutoFilling(itemContent, kf, "#{小计}", (item.GroupUId > 0 ? "" : AppConvert.ToMoney(item.Amount + item.AdditionPrice, false)), 4);
                    }

                    // Refund text from AddRefundContent goes after all rows, under its own heading
                    // line.
                    if (!string.IsNullOrEmpty(this.refundContent))
                    {
                        itemContent = itemContent + "* 退单商品明细\n" +  this.refundContent;
                    }

                    // The trimmed rows replace the block between the '#item' markers, and the
                    // markers are removed.
                    str = modifyValue(str, itemContent.Trim());
                }
            }

            // Font markers are converted after the item block is filled, so markers inside it are
            // converted too.
            str = str.Replace("[[", isCommand ? TicketPrinter.bigFont : "");
            str = str.Replace("]]", isCommand ? TicketPrinter.normalFont : "");
            str = str.Replace("[%", isCommand ? TicketPrinter.blodFont : "");
            str = str.Replace("%]", isCommand ? TicketPrinter.normalFont : "");

            // The store name and address come from the signed-in account here.
            str = str.Replace("#{店名}", formatValue(kf, "店名", SecurityContext.Account.Company));

            str = str.Replace("#{店址}", formatValue(kf, "店址", SecurityContext.Account.Address));

            str = str.Replace("#{收银员姓名}", formatValue(kf, "收银员姓名", Cashier.Name));

            str = str.Replace("#{收银员工号}", formatValue(kf, "收银员工号", Cashier.JobNumber));

            str = str.Replace("#{导购员}", formatValue(kf, "导购员", GuiderName ?? "无"));

            str = str.Replace("#{牌号}", formatValue(kf, "牌号", string.IsNullOrEmpty(LineUp) ? "无" : LineUp));

            str = str.Replace("#{点送方式}", formatValue(kf, "点送方式", string.IsNullOrEmpty(Deliver) ? "无" : Deliver));

            str = str.Replace("#{支付方式}", formatValue(kf, "支付方式", PayMethodForPartialPayment));

            // Order and print times are printed to the minute here.
            str = str.Replace("#{下单时间}", formatValue(kf, "下单时间", CreateTime.ToString("yyyy-MM-dd HH:mm")));

            str = str.Replace("#{打印时间}", formatValue(kf, "打印时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm")));

            str = str.Replace("#{就餐人数}", formatValue(kf, "就餐人数", "" + (PeopleQty > 0 ? PeopleQty.ToString() : "无")));

            str = str.Replace("#{人数}", formatValue(kf, "人数", "" + (PeopleQty > 0 ? PeopleQty.ToString() : "无")));

            str = str.Replace("#{就餐时长}", formatValue(kf, "就餐时长", (DateTime.Now - CreateTime).TotalMinutes.ToString("f1") + "分钟"));

            str = str.Replace("#{总数}", formatValue(kf, "总数", "" + TotalQty));

            str = str.Replace("#{原价}", formatValue(kf, "原价", AppConvert.ToMoney(OriginalAmount, false)));

            // '#{应收}' receives BalancePaymentStr's ready text without a kf format.
            str = str.Replace("#{应收}", BalancePaymentStr);

            str = str.Replace("#{整单折扣}", formatValue(kf, "整单折扣", AppConvert.ToString(TotalDicount) + "%"));

            str = str.Replace("#{节省金额}", formatValue(kf, "节省金额", "" + AppConvert.ToMoney(SaveAmount,false)));

            str = str.Replace("#{已付}", formatValue(kf, "已付", AppConvert.ToMoney(PartialPayment, false)));

            str = str.Replace("#{尾款}", formatValue(kf, "尾款", AppConvert.ToMoney(NewBalancePayment, false)));

            // '#{总计}' prints OriginalAmount, the same value as '#{原价}'.
            str = str.Replace("#{总计}", formatValue(kf, "总计", AppConvert.ToMoney(OriginalAmount, false)));

            str = str.Replace("#{整单总计}", formatValue(kf, "整单总计", AppConvert.ToMoney(TotalAmountForAll, false)));
            
            // Header replacement runs after the item block, so a '#{备注}' left outside the block
            // receives EndNote while the ones inside it already hold row remarks.
            str = str.Replace("#{备注}", formatValue(kf, "备注", EndNote));

            str = str.Replace("#{本次积分}", formatValue(kf, "本次积分", CustomerRewardPoint));

            // Fees print only when above zero; otherwise the placeholder becomes empty text and
            // its line stays in place.
            str = str.Replace("#{税费}", (TaxFee.HasValue && TaxFee.Value > 0) ? formatValue(kf, "税费", AppConvert.ToMoney(TaxFee.Value, false)) : "");

            str = str.Replace("#{服务费}", (ServiceFee.HasValue && ServiceFee.Value > 0) ? formatValue(kf, "服务费", AppConvert.ToMoney(ServiceFee.Value, false)) : "");

            // With a member, each field gets a label prefix and the same masking rules as
            // FormatCustomerName and FormatCustomerNumber; an empty address or phone removes the
            // placeholder with its line break, trying '\r\n' before '\n' so both line endings are
            // handled.
            if (Customer != null && Customer.UId > 0)
            {
                var cfg = ObjectsContainer.GetObject<IUserConfigRepository>();
                var number = Customer.Number;
                if (cfg.EqualsValue(UserConfigKeys.PRINT_HIDE_CUSTOMER_NUMBER, "1"))
                {
                    number = HideInfoHelper.HideSensitiveInfo(number, 0, 3);
                }

                var name = Customer.Name;
                if (cfg.EqualsValue(UserConfigKeys.PRINT_HIDE_TEL_CUSTOMER, "1") && !string.IsNullOrEmpty(name))
                {
                    name = name.Length == 11 ? HideInfoHelper.HideSensitiveInfo(name, 3, 4, false) : name;
                }

                str = str.Replace("#{会员姓名}", formatValue(kf, "会员姓名", "会员：" + name));

                str = str.Replace("#{会员号}", formatValue(kf, "会员号", number));

                str = str.Replace("#{余额}", formatValue(kf, "余额", "余额：" + (AppConvert.ToString(Customer.Money))));

                str = str.Replace("#{积分}", formatValue(kf, "积分", "积分：" + (AppConvert.ToString(Customer.Point))));

                //增加判断，只有标记的属性有值是，标记填充
                if (string.IsNullOrEmpty(Customer.Address))
                {
                    str = str.Replace(("#{地址}\r\n"), "").Replace(("#{地址}\n"), "").Replace((("#{地址}")), "");
                }
                else
                {
                    str = str.Replace("#{地址}", formatValue(kf, "地址", "地址：" + Customer.Address));
                }

                if (string.IsNullOrEmpty(Customer.Tel))
                {
                    str = str.Replace(("#{电话}\r\n"), "").Replace(("#{电话}\n"), "").Replace((("#{电话}")), "");
                }
                else
                {
                    var tel = Customer.Tel;
                    if (cfg.EqualsValue(UserConfigKeys.PRINT_HIDE_TEL_CUSTOMER, "1"))
                    {
                        tel = HideInfoHelper.HideSensitiveInfo(tel, 3, 4, false);
                    }
                    str = str.Replace("#{电话}", formatValue(kf, "电话", "电话：" + tel));
                }
            }
            else
            {
                //会员信息没设置就为空
                str = str.Replace("#{会员姓名}" + "\r\n", "");
                str = str.Replace("#{会员姓名}" + "\n", "");
                str = str.Replace("#{会员姓名}", "");

                str = str.Replace("#{会员号}" + "\r\n", "");
                str = str.Replace("#{会员号}" + "\n", "");
                str = str.Replace("#{会员号}", "");

                str = str.Replace("#{余额}" + "\r\n", "");
                str = str.Replace("#{余额}" + "\n", "");
                str = str.Replace("#{余额}", "");

                str = str.Replace("#{积分}" + "\r\n", "");
                str = str.Replace("#{积分}" + "\n", "");
                str = str.Replace("#{积分}", "");

                str = str.Replace("#{电话}" + "\r\n", "");
                str = str.Replace("#{电话}" + "\n", "");
                str = str.Replace("#{电话}", "");

                str = str.Replace("#{地址}" + "\r\n", "");
                str = str.Replace("#{地址}" + "\n", "");
                str = str.Replace("#{地址}", "");

            }

            // PP-1898 订单优惠明细
            bool isOnlyCustomPrice = this.DiscountDetails != null && this.DiscountDetails.Count == 1
                && this.DiscountDetails[0].activityType == (int)PeltaLin.Domain.Objects.PromotionDispatchType.CustomPrice;

            // Same block as FormatDiscountDetails, except that isOpenIncome entries are not
            // skipped here and custom-discount names get no percentage.
            if (this.DiscountDetails != null && this.DiscountDetails.Count > 0 && !isOnlyCustomPrice)
            {
                var sb = new StringBuilder();

                sb.Append("* 本单订单优惠明细：");

                foreach (var item in this.DiscountDetails)
                {
                    sb.AppendLine();

                    var content = $"【{item.activityName}】×{item.discountTimes ?? 0}";


                    var strResult = string.Empty;

                    content = getAutoNewLine(content, this.ContentSize - 11, out strResult);

                    sb.Append("  " + content);
                    sb.Append(StringHelper.PadLeft("-" + AppConvert.ToMoney(item.discountTotalAmount ?? 0, false), 12, " ", true));
                    if (!string.IsNullOrEmpty(strResult))
                    {
                        var strResults = strResult.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string resultStr in strResults)
                        {
                            sb.AppendLine();
                            sb.Append("  " + resultStr);
                        }
                    }
                }

                str = str.Replace("#{订单优惠}", formatValue(kf, "订单优惠", sb.ToString()));
            }
            else
            {
                str = str.Replace("#{订单优惠}\r\n", "");
                str = str.Replace("#{订单优惠}\n", "");
                str = str.Replace("#{订单优惠}", "");
            }

            // 用于处理付款二维码的命令
            var domain = ObjectsContainer.GetObject<ISystemSettingRepository>()
                .GetValue(SystemSettingKey.StoreWebSizeFullDomain);

            // The QR placeholder becomes a '#QRC[...]' printer command holding the table link,
            // with the domain taken from the system setting only. Without a domain or a positive
            // TableNo the placeholder and its line break are removed.
            if (!string.IsNullOrEmpty(domain) && TableNo > 0)
            {
                // #QRC[配置的域名 + /m/table?tableno= + 桌号]
                var content = string.Format("https://{0}/m/table?tableno={1}", domain, TableNo);

                str = str.Replace("#{付款二维码}", string.Format("#QRC[{0}]", content));
            }
            else
            {
                str = str.Replace("#{付款二维码}\r\n", "");
                str = str.Replace("#{付款二维码}\n", "");
                str = str.Replace("#{付款二维码}", "");
            }

            return str.Replace("¥", "¥") ;
        }

        /// <summary>
        /// Copies the block into sb line by line, joining with '\n', and after each line holding
        /// '#{商品名称}' adds '#{pNameExpansion}'. The marker lands after that line's break, at the
        /// start of the next line. Example: 'N #{单价}' then '#{备注}' becomes 'N
        /// #{单价}\n#{pNameExpansion}#{备注}'.
        /// </summary>
        private void checkIsUseExpanstion(StringBuilder sb, string content)
        {
            string temValue = "";

            string[] arrayValue = content.Split(new string[] { "\n" }, StringSplitOptions.None);
            int _len = arrayValue.Length;
            for (int i = 0; i < _len; i++)
            {
                temValue = arrayValue[i];
                if (temValue.Length > 0)
                    sb.Append(temValue);
                if (i < _len - 1)
                    sb.Append("\n");
                if (temValue.IndexOf("#{商品名称}") > -1)
                {
                    sb.Append("#{pNameExpansion}");
                }
            }
        }

        /// <summary>
        /// Splits a name at width tS: StringHelper.Insert adds a line break at tS, the part before
        /// the first break is returned, and the rest plus a trailing line break goes to
        /// pNameExpansion. A name that stays on one line is right-padded with spaces to tS so later
        /// columns line up; with tS of zero or less no break is inserted or padding added, though a
        /// break already in the name still splits it.
        /// </summary>
        private string getAutoNewLine(string pName, int tS, out string pNameExpansion)
        {
            if (tS > 0)
            {
                pName = StringHelper.Insert(pName, tS, "\n", true);
            }

            var tempLen = pName.Split(new string[] { "\n" }, StringSplitOptions.None).Length;
            int newLine = 0;
            if (tempLen > 1)
            {
                newLine = pName.IndexOf("\n");
                pNameExpansion = pName.Substring(newLine + 1) + '\n';
                pName = pName.Substring(0, newLine);
            }
            else
            {
                pNameExpansion = "";
                if (tS > 0)
                {
                    pName = StringHelper.PadRight(pName, tS, " ", true);
                }
            }
            return pName;
        }
                
        /// <summary>
        /// Replaces the placeholder "value" with newValue right-aligned to minLen printed columns.
        /// Example: "5" with minLen 4 becomes "   5". A longer value takes spaces from the
        /// template's padding on its left to keep the columns aligned; the placeholder name is then
        /// taken from "#{...}", past those spaces, for formatValue.
        /// </summary>
        private string getAutoFilling(string text, Dictionary<string, string> kf, string value, string newValue, int minLen)
        {
            // Short values are left-padded to minLen, e.g. '5' with 4 becomes '   5'. For longer
            // values, count is the overflow and tcount the spaces just left of the placeholder:
            // more spaces than overflow lets the placeholder absorb count of them, none adds one
            // space before the value, from two up to count absorbs all but one, and exactly one
            // space is left alone.
            int newLen = StringHelper.GetStrLen(newValue);

            int count = 0;
            int tcount = 0;

            if (newLen < minLen)
            {
                count = minLen - newLen;
                while (count-- > 0)
                {
                    newValue = " " + newValue;
                }
            }
            else if (newLen > minLen)
            {
                string _space = "";
                if (caughtLeftSpace(text, value, out _space))
                {
                    tcount = _space.Length;
                    count = newLen - minLen;
                    if (tcount > count)
                    {
                        // Example: an overflow of 1 with five spaces before '#{单价}' makes the
                        // search text ' #{单价}', so one space is replaced along with the
                        // placeholder.
                        value = _space.Remove(count) + value;
                    }
                    else if (tcount == 0)
                    {
                        newValue = " " + newValue;
                    }
                    else if (tcount > 1)
                    {
                        value = _space.Remove(tcount - 1) + value;
                    }
                }
            }
            // The kf field name is cut from the search text, e.g. ' #{单价}' yields '单价'; Replace
            // changes every occurrence, which in getContent is only the newest row's.
            return text.Replace(value, formatValue(kf, value.TrimStart(' ').Remove(0, 2).TrimEnd('}'), newValue));
        }

        private string caughtMiddle(string text, string beginValue, string endValue)
        {
            return StringHelper.CaughtMiddle(text, beginValue, endValue);
        }

        /// <summary>
        /// Finds the first occurrence of value and returns in resultText one space for each space
        /// directly before it. Example: 'ab   #{x}' yields three spaces and true; a value that is
        /// not found yields empty text and false.
        /// </summary>
        private bool caughtLeftSpace(string text, string value, out string resultText)
        {
            bool ret = false;
            resultText = "";
            int newLine = text.IndexOf(value);
            if (newLine >= 0)
            {
                resultText = text.Substring(0, newLine);
                char[] strItem = resultText.ToCharArray();
                int count = strItem.Length - 1;
                resultText = "";
                for (int i = count; i >= 0; i--)
                {
                    if (strItem[i] != ' ')
                    {
                        break;
                    }
                    resultText += " ";
                }
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Builds rich text through a RichTextBoxExtended: the item block is repeated per row with
        /// RTF paragraph breaks, then header fields are replaced by name through ReplaceText, and
        /// the rich text is read before the using block disposes the control.
        /// </summary>
        private string getDriveContent(string template)
        {
            var str = "";
            using (var driverXh = new PosBar.RichTextBoxExtended())
            {
                driverXh.RichText = template;

                if (this.PreOrderItems != null)
                {

                    string value = getValue(template);
                   
                    if (!string.IsNullOrEmpty(value))
                    {
                        int i = 0, k = 0;
                        string beforeValue = "", afterValue = "";

                        // Text before the first '#' in the block and after its last '}' is kept
                        // once, as prefix and suffix around the repeated rows.
                        i = value.IndexOf("#");
                        if (i > 0)
                        {
                            beforeValue = value.Substring(0, i);
                        }

                        value = value.Substring(i);
                        k = value.LastIndexOf("}") + 1;
                        if (k > 0)
                        {
                            afterValue = value.Substring(k, value.Length - k);
                        }

                        value = value.Substring(0, k);

                        if (!string.IsNullOrEmpty(value))
                        {
                            var sb = new StringBuilder();
                            sb.Append(beforeValue);
                            int j = 0;
                            foreach (var item in this.PreOrderItems)
                            {
                                // Placeholders are matched in the encoded form HexParam returns;
                                // name, prices and quantity are padded with spaces to 13, 6 and 5
                                // characters.
                                sb.Append(value.Replace(driverXh.HexParam("商品名称"), StringHelper.PadRight(item.ProductName ?? "", 13, " ", false))
                                .Replace(driverXh.HexParam("导购员"), item.Guider ?? "")
                                .Replace(driverXh.HexParam("条码"), item.Barcode ?? "")
                                .Replace(driverXh.HexParam("单价"), StringHelper.PadRight(AppConvert.ToString(item.Price), 6, " ", false))
                                .Replace(driverXh.HexParam("折扣"), item.Price == 0m ? "**" : (AppConvert.ToString(item.PromotionPrice / item.Price * 100m) + "%"))
                                .Replace(driverXh.HexParam("折后价"), StringHelper.PadRight(AppConvert.ToString(item.PromotionPrice), 6, " ", false))
                                .Replace(driverXh.HexParam("数量"), StringHelper.PadRight(item.Qty ?? "", 5, " ", false))
                                .Replace(driverXh.HexParam("小计"), AppConvert.ToMoney(item.Amount + item.AdditionPrice, false))
                                .Replace(driverXh.HexParam("备注"), item.Remark ?? ""));
                                // '\par' separates rows and is left off after the last one.
                                if (++j < this.PreOrderItems.Count)
                                    sb.Append("\\par");
                            }
                            sb.Append(afterValue);
                            driverXh.RichText = modifyValue(driverXh.RichText, sb.ToString());
                        }
                    }
                }

                // In this path the store name comes from Title rather than the account.
                driverXh.ReplaceText("店名", this.Title);

                driverXh.ReplaceText("店址", SecurityContext.Account.Address);

                driverXh.ReplaceText("收银员姓名", Cashier.Name);

                driverXh.ReplaceText("收银员工号", Cashier.JobNumber);

                driverXh.ReplaceText("导购员", "" + (GuiderName ?? "无"));

                driverXh.ReplaceText("牌号", LineUp);

                driverXh.ReplaceText("点送方式", "" + (string.IsNullOrEmpty(Deliver) ? "无" : Deliver));

                driverXh.ReplaceText("支付方式", PayMethodForPartialPayment);

                driverXh.ReplaceText("下单时间", CreateTime.ToString("yyyy-MM-dd HH:mm:ss"));

                driverXh.ReplaceText("打印时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                driverXh.ReplaceText("就餐人数", "" + (PeopleQty > 0 ? PeopleQty.ToString() : "无"));

                driverXh.ReplaceText("人数", "" + (PeopleQty > 0 ? PeopleQty.ToString() : "无"));

                driverXh.ReplaceText("就餐时长", (DateTime.Now - CreateTime).TotalMinutes.ToString("f1") + "分钟");

                driverXh.ReplaceText("总数", "" + TotalQty);

                driverXh.ReplaceText("原价", AppConvert.ToMoney(OriginalAmount, false));

                driverXh.ReplaceText("应收", BalancePaymentStr);

                driverXh.ReplaceText("整单折扣", AppConvert.ToString(TotalDicount) + "%");

                driverXh.ReplaceText("节省金额", AppConvert.ToString(SaveAmount));

                driverXh.ReplaceText("已付", AppConvert.ToMoney(PartialPayment, false));

                driverXh.ReplaceText("尾款", AppConvert.ToMoney(NewBalancePayment, false));

                driverXh.ReplaceText("总计", AppConvert.ToMoney(OriginalAmount, false));

                driverXh.ReplaceText("备注", EndNote);

                driverXh.ReplaceText("本次积分", CustomerRewardPoint);

                // Fees are replaced only when positive; otherwise their fields are left as they
                // are.
                if (TaxFee.HasValue && TaxFee.Value > 0)
                {
                    driverXh.ReplaceText("税费", "" + TaxFee.Value);
                }

                if (ServiceFee.HasValue && ServiceFee.Value > 0)
                {
                    driverXh.ReplaceText("服务费", "" + ServiceFee.Value);
                }

                if (Customer != null && Customer.UId > 0)
                {
                    var cfg = ObjectsContainer.GetObject<IUserConfigRepository>();
                    var number = Customer.Number;
                    if (cfg.EqualsValue(UserConfigKeys.PRINT_HIDE_CUSTOMER_NUMBER, "1"))
                    {
                        number = HideInfoHelper.HideSensitiveInfo(number, 0, 3);
                    }

                    var name = Customer.Name;
                    if (cfg.EqualsValue(UserConfigKeys.PRINT_HIDE_TEL_CUSTOMER, "1") && !string.IsNullOrEmpty(name))
                    {
                        name = name.Length == 11 ? HideInfoHelper.HideSensitiveInfo(name, 3, 4, false) : name;
                    }

                    var tel = Customer.Tel;
                    if (cfg.EqualsValue(UserConfigKeys.PRINT_HIDE_TEL_CUSTOMER, "1"))
                    {
                        tel = HideInfoHelper.HideSensitiveInfo(tel, 3, 4, false);
                    }

                    driverXh.ReplaceText("会员姓名", "会员：" + name);

                    driverXh.ReplaceText("会员号", number);

                    driverXh.ReplaceText("余额", "余额：" + AppConvert.ToString(Customer.Money));

                    driverXh.ReplaceText("积分", "积分：" + AppConvert.ToString(Customer.Point));

                    driverXh.ReplaceText("电话", "电话：" + tel);

                    driverXh.ReplaceText("地址", "地址：" + Customer.Address);
                }
                else
                {
                    // Without a member only the name, number, balance and points fields are
                    // cleared; phone and address are left as they are.
                    driverXh.ReplaceText("会员姓名", "");

                    driverXh.ReplaceText("会员号", "");

                    driverXh.ReplaceText("余额", "");

                    driverXh.ReplaceText("积分", "");
                }

                str = driverXh.RichText;
            }
            return str;
        }

        /// <summary>
        /// Replaces every span between a pair of '#item' markers with content, then deletes the
        /// marker text. With the default layouts the result is the rendered rows followed by the
        /// line break that came after the closing marker.
        /// </summary>
        private string modifyValue(string value, string content)
        {
            string pattern = @"(?<=(#item))[.\s\S]*?(?=(#item))";
            Regex regex = new Regex(pattern, RegexOptions.Singleline | RegexOptions.Multiline);
            value = regex.Replace(value, content);
            value = value.Replace("#item", "");
            return value;
        }

        /// <summary>
        /// Hides the inherited member of the same name; a flag of 1 marks an appended row with
        /// '[追加]', and any other value adds nothing.
        /// </summary>
        private new string getItemFlag(long flag)
        {
            if (flag == 1)
            {
                return "[追加]";
            }

            return string.Empty;
        }

        /// <summary>
        /// Restaurant and leisure editions mark a row as a gift by an ITEM_MANUAL_GIFT discount
        /// entry; other editions need the product's isGift flag of 1 and a zero promotional price.
        /// </summary>
        private string getDiscountTypeFlag(V_TicketItem item)
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant || PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                if (item?.DiscountDetails?.Any(o => o.discountType == "ITEM_MANUAL_GIFT") == true)
                {
                    return "【赠】";
                }
            }
            else
            {
                if (item?.BelongProduct?.isGift == 1 && item.PromotionalPrice == 0)
                {
                    return "【赠】";
                }
            }

            return string.Empty;
        }

        #endregion 内部方法
    }
}
