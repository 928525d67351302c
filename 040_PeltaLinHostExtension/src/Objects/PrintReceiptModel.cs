/*
 * Holds receipt print data. The header model carries order, customer and delivery details plus a
 * list of item rows built from pending order items. PrintReceiptModelAttribute tags properties and
 * parameterless Format methods with one or more label names, and optionally with NullText for
 * empty values, so each label resolves to a member. Format methods turn raw fields into display
 * strings. The flag-based ones read Flag, the delivery ones read SocketOrder, and two of them
 * resolve services or repositories from ObjectsContainer on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PeltaLin.Domain.Objects;
using PosTouch;
using PeltaLin;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// Receipt header. Per-line data lives in Items, and several members carry more than one label
    /// so alternate label names resolve to the same value.
    /// </summary>
    public class PrintReceiptModel
    {
        [PrintReceiptModelAttribute("时间")]
        public DateTime DateTime { get; set; }
        /// <summary>
        /// Both labels map to SN, and "无" stands in when it is empty.
        /// </summary>
        [PrintReceiptModelAttribute("单号", NullText = "无")]
        [PrintReceiptModelAttribute("单据号", NullText = "无")]
        public string SN { get; set; }
        [PrintReceiptModelAttribute("牌号", NullText = "无")]
        public string TabletNumber { get; set; }
        [PrintReceiptModelAttribute("收银员")]
        [PrintReceiptModelAttribute("收银员名称")]
        public string CashierName { get; set; }
        [PrintReceiptModelAttribute("导购员")]
        [PrintReceiptModelAttribute("导购员名称")]
        public string GuiderName { get; set; }
        [PrintReceiptModelAttribute("会员姓名")]
        public string CustomerName { get; set; }
        [PrintReceiptModelAttribute("会员电话")]
        [PrintReceiptModelAttribute("电话")]
        public string CustomerTel { get; set; }
        /// <summary>
        /// Nullable so a missing head count is distinct from zero. Its NullText is "0".
        /// </summary>
        [PrintReceiptModelAttribute("人数", NullText = "0")]
        [PrintReceiptModelAttribute("就餐人数", NullText = "0")]
        public int? PeopleQuantity { get; set; }
        [PrintReceiptModelAttribute("点送方式")]
        public string Delivery { get; set; }
        [PrintReceiptModelAttribute("备注")]
        public string Remark { get; set; }
        public string WeChatIdentify { get; set; }
        [PrintReceiptModelAttribute("派单序号", NullText = "")]
        public string DaySeq { get; set; }
        /// <summary>
        /// 当前票据序号
        /// </summary>
        [PrintReceiptModelAttribute("订单序号")]
        public string TicketOrderIndex { get; set; }
        /// <summary>
        /// 预约送达时间
        /// </summary>
        public DateTime? deliveryTime { get; set; }
        /// <summary>
        /// 美团外卖订单/饿了么外卖订单 平台订单号/流水号
        /// </summary>
        [PrintReceiptModelAttribute("网单流水号", NullText = "无")]
        public string WebOrderNo { get; set; }
        /// <summary>
        /// The source-name and delivery-code Format methods read this field, and both return an
        /// empty string when it is null.
        /// </summary>
        public SocketOrder SocketOrder { get; set; }
        public List<PrintReceiptItemModel> Items { get; set; }
        public string SystemNotice { get; set; }

        /// <summary>
        /// 商品总数量
        /// </summary>
        public decimal TotalQuantity { get; set; }

        public bool IsNotPrintItems { get; set; } = false;
        public bool IsKitchenPrintUseTicketPrintDevice { get; set; } = false;

        public string IsCheckPrinterState { get; set; }
        [PrintReceiptModelAttribute("设备名")]
        public string DeviceName { get; set; }
        public long DeviceId { get; set; }
        /// <summary>
        /// 前厅厨房通知类型
        /// </summary>
        public int Flag { get; set; } = 0;
        /// <summary>
        /// Maps Flag codes to bracketed titles. Codes 8 and 10 share one title. Code 0, the
        /// default, and any unlisted code give an empty string. For example, Flag 3 gives "【改单】".
        /// </summary>
        [PrintReceiptModelAttribute("通知类型")]
        public string FlagTitle
        {
            get
            {
                string title = "";
                switch (Flag)
                {
                    case 1:
                        title = "【退单】";
                        break;
                    case 2:
                        title = "【催菜单】";
                        break;
                    case 3:
                        title = "【改单】";
                        break;
                    case 4:
                        title = "【追加单】";
                        break;
                    case 5:
                        title = "【等叫】";
                        break;
                    case 6:
                        title = "【叫起】";
                        break;
                    case 7:
                        title = "【补打单】";
                        break;
                    case 8:
                    case 10:
                        title = "【换桌】";
                        break;
                    case 9:
                        title = "【上菜】";
                        break;
                    case 11:
                        title = "【等叫/改单】";
                        break;
                }
                return title;
            }
        }

        /// <summary>
        /// Only codes 1, 2, 5, 6 and 7 have message text. Every other code gives an empty string.
        /// FormatSystemMessage uses this text when SystemNotice is empty.
        /// </summary>
        public string FlagContent
        {
            get
            {
                string cont = "";
                switch (Flag)
                {
                    case 1:
                        cont = "挂单移除，此单不用做了!";
                        break;
                    case 2:
                        cont = "催单！催单！这个单需要加快!";
                        break;
                    case 5:
                        cont = "本单据等叫！";
                        break;
                    case 6:
                        cont = "本单据叫起！";
                        break;
                    case 7:
                        cont = "补打单，请勿重复！";
                        break;
                    default:
                        cont = "";
                        break;
                }
                return cont;
            }
        }

        public string PrintAddress { get; set; }
        public string ReserveAddress { get; set; }
        
        public string CloudPrinterSn { get; set; }
        public int? PrintType { get; set; }
        public int PrintSize { get; set; }
        public int PrintSort { get; set; } = 0;
        public string AreaUid { get; set; }
        /// <summary>
        /// Null or empty numbers give an empty string. Only numbers of exactly 11 characters are
        /// masked, and any other length prints unchanged.
        /// </summary>
        [PrintReceiptModelAttribute("会员模糊手机号")]
        [PrintReceiptModelAttribute("模糊手机号")]
        public string FormatCustomerVagueTel()
        {
            if (!string.IsNullOrEmpty(CustomerTel))
            {
                // The regex keeps the first three and last four digits. For example, "12345678901"
                // becomes "123****8901". An 11-character value that is not all digits does not
                // match and stays as it was.
                string formatted = CustomerTel.Length == 11
                    ? Regex.Replace(CustomerTel, @"(\d{3})\d{4}(\d{4})", "$1****$2")
                    : CustomerTel;
                return formatted;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Upper-cases OrderSource and tests the substrings in a fixed order, so the first match
        /// wins. An empty source or no match gives the self-operated label "自营外卖", and a null
        /// SocketOrder gives an empty string.
        /// </summary>
        [PrintReceiptModelAttribute("外卖平台名称")]
        [PrintReceiptModelAttribute("外卖平台")]
        public string FormatSocketOrderSource()
        {
            if (SocketOrder != null)
            {
                if (!string.IsNullOrEmpty(SocketOrder.OrderSource))
                {
                    var orderSource = SocketOrder.OrderSource.ToUpper();
                    return orderSource.Contains("MEITUAN") ? "美团外卖" :
                           orderSource.Contains("ELEME") ? "饿了么" :
                           orderSource.Contains("ELEBE") ? "饿了么零售" :
                           orderSource.Contains("KOUBEI") ? "口碑外卖" :
                           "自营外卖";
                }
                else
                    return "自营外卖";
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// The service is looked up only when SocketOrder is set. Otherwise the result stays empty.
        /// </summary>
        [PrintReceiptModelAttribute("外卖出餐一维码")]
        public string FormatWaimaiPrintCode()
        {
            var returnString = string.Empty;
            if (SocketOrder != null)
            {
                IProductOrderServices productOrderServices = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IProductOrderServices>(false);
                returnString = productOrderServices.GetWaiMaiCode(SocketOrder);
            }
            return returnString;
        }

        /// <summary>
        /// 预约送达时间
        /// </summary>
        [PrintReceiptModelAttribute("预约送达时间")]
        [PrintReceiptModelAttribute("预约时间")]
        public string FormatDeliveryTime()
        {
            // A null deliveryTime prints as an empty string. Otherwise the time prints with
            // seconds in a fixed 24-hour pattern.
            return deliveryTime.HasValue ? deliveryTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : "";
        }


        /// <summary>
        /// Reads the user options through the repository each time this is called, so the trailing
        /// message reflects the stored options at print time.
        /// </summary>
        [PrintReceiptModelAttribute("尾注")]
        public string FormatLabelMessage()
        {
            IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>(false);
            UserOption userOption = userOptionRepository.Get();
            return userOption.GetLabelMessage();
        }

        /// <summary>
        /// A non-empty SystemNotice wins. Otherwise the flag text is used. For example, an empty
        /// notice with Flag 2 prints the rush-order message.
        /// </summary>
        [PrintReceiptModelAttribute("系统消息")]
        public string FormatSystemMessage()
        {
            if (string.IsNullOrEmpty(SystemNotice))
            {
                return this.FlagContent;
            }
            else
            {
                return SystemNotice ?? string.Empty;
            }
        }

        /// <summary>
        /// Uses the local clock at the moment of formatting, date only, not the DateTime property.
        /// </summary>
        [PrintReceiptModelAttribute("打印日期")]
        public string FormatPrintTime()
        {
            return System.DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Gives an empty string unless TotalQuantity is above zero. It is set from outside, unlike
        /// the summed value below.
        /// </summary>
        [PrintReceiptModelAttribute("商品总数")]
        public string FormatProductTotalQuantity()
        {
            string quantity = string.Empty;
            if (TotalQuantity > Decimal.Zero) quantity = TotalQuantity.ToString();
            return quantity;
        }
        /// <summary>
        /// Sums Quantity over Items. For example, rows of 2 and 1.5 give "3.5". A null or empty
        /// list, or a total of zero or less, gives an empty string.
        /// </summary>
        [PrintReceiptModelAttribute("商品合计")]
        public string FormatProductQuantity()
        {
            decimal totalQuantity = new decimal();
            if (Items != null && Items.Count > 0)
                totalQuantity += Items.Sum(T => T.Quantity);
            if (totalQuantity > Decimal.Zero)
                return totalQuantity.ToString();
            else
                return "";
        }
    }

    /// <summary>
    /// One printable order line. The constructor snapshots the pending order item, product,
    /// category and cate, and the Format methods derive display strings from them.
    /// </summary>
    public class PrintReceiptItemModel
    {
        /// <summary>
        /// A null category leaves CategoryId, CategoryName and CategoryOrder at their defaults, and
        /// a null categoryOrder becomes 0. Price takes the promotional price, Remark combines tags
        /// with the remark, and PureRemark keeps the raw remark.
        /// </summary>
        public PrintReceiptItemModel(PeltaLin.Domain.Objects.PendingOrderItem pendingOrderItem, Product product, Category category, Cate cate)
        {
            this.Product = product;
            this.ProductName = this.GetProductName(product);
            if (category != null)
            {
                CategoryId = category.uid;
                CategoryName = category.name;
                CategoryOrder = category.categoryOrder ?? 0;
            }
            this.Cate = cate;
            this.Subtotal = pendingOrderItem.SubTotal;
            // Original total is SellPrice times Quantity, plus each numeric attribute value times
            // Quantity. For example, SellPrice 10 and quantity 2 with attribute values "3" and
            // "abc" gives 20 + 6 = 26, because the non-numeric value is skipped.
            this.TotalOriginalMoney = pendingOrderItem.SellPrice * pendingOrderItem.Quantity;

            if (pendingOrderItem.ProductAttributes != null)
            {
                foreach (var item in pendingOrderItem.ProductAttributes)
                {
                    decimal price = new decimal();
                    if (decimal.TryParse(item.attributeValue, out price))
                    {
                        this.TotalOriginalMoney += (price * pendingOrderItem.Quantity);
                    }
                }
            }

            this.Barcode = pendingOrderItem.Barcode;
            if (pendingOrderItem.ProductAttributes != null && pendingOrderItem.ProductAttributes.Any())
                this.Attributes = string.Join(",", pendingOrderItem.ProductAttributes.Select(t => t.attributeName));
            this.Quantity = pendingOrderItem.Quantity;
            this.Price = pendingOrderItem.PromotionalPrice;
            this.Remark = GetTagAndRemark(pendingOrderItem.ProductAttributes, pendingOrderItem.Remark);
            this.PureRemark = pendingOrderItem.Remark;
        }

        /// <summary>
        /// Appends "-" and attribute6 when that field has text. A null product gives an empty name.
        /// </summary>
        private string GetProductName(Product product)
        {
            string productName = string.Empty;
            if (product != null)
            {
                productName = product.name;
                if (!string.IsNullOrEmpty(product.attribute6)) productName = product.name + "-" + product.attribute6;
            }
            return productName;
        }

        /// <summary>
        /// Groups attributes by uid in order of first appearance and adds "xN" when a uid repeats.
        /// A value that is empty or "0" prints the name only. Otherwise the discount price is used
        /// when present, or else the parsed value, formatted with the localized "¥0.##" pattern.
        /// Each entry ends with "/" and the remark follows. For example, two of uid 7 "Spicy"
        /// valued "0" and one of uid 8 "Egg" valued "2" with remark "less salt" give
        /// "Spicyx2/Egg¥2/less salt".
        /// </summary>
        private string GetTagAndRemark(IEnumerable<PeltaLin.Domain.Objects.ProductAttribute> pAttrs, string remark)
        {
            string returnStr = "";
            if (pAttrs != null && pAttrs.Any())
            {
                if (pAttrs != null)
                {
                    string formatedStr = string.Empty;
                    List<long> count = new List<long>();
                    foreach (PeltaLin.Domain.Objects.ProductAttribute T in pAttrs)
                    {
                        // Each uid is emitted once. Its repeats are counted below instead of being
                        // printed again.
                        if (count.Contains(T.uid))
                        {
                            continue;
                        }
                        var num = pAttrs.Where(o => o.uid == T.uid).Count();
                        count.Add(T.uid);

                        if (string.IsNullOrEmpty(T.attributeValue) || T.attributeValue == "0")
                        {
                            returnStr += T.attributeName + (num > 1 ? "x" + num : "") + "/";
                        }
                        else
                        {
                            formatedStr = string.Empty;
                            decimal temp = new decimal();
                            // A non-numeric value without a discount price leaves formatedStr
                            // empty, so only the name and count print.
                            if (!T.discountPrice.HasValue && decimal.TryParse(T.attributeValue, out temp))
                            {
                                formatedStr = temp.ToString("¥0.##".Localize());
                            }
                            else if (T.discountPrice.HasValue)
                            {
                                formatedStr = T.discountPrice.Value.ToString("¥0.##".Localize());
                            }

                            returnStr += (T.attributeName + formatedStr + (num > 1 ? "x" + num : "") + "/");
                        }
                    }


                }
            }
            // Concatenating a null remark adds nothing, so an item with no attributes and no
            // remark yields an empty string.
            returnStr += remark;
            return returnStr;
        }

        public Product Product { get; set; }
        public Cate Cate { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// When the product has no name, the stored ProductName is returned with no takeaway prefix
        /// or indent. Otherwise the name is rebuilt, the takeaway prefix is added when TakeAwayNum
        /// is above zero, and the two-space indent goes outermost.
        /// </summary>
        [PrintReceiptModelAttribute("商品名称")]
        [PrintReceiptModelAttribute("品项")]
        [PrintReceiptModelAttribute("品名")]
        public string FormatProductName()
        {
            string theProductName;
            if (string.IsNullOrEmpty(this.Product?.name))
                theProductName = this.ProductName;
            else
            {
                if (!string.IsNullOrEmpty(this.Product.attribute6))
                    theProductName = this.Product.name + "-" + this.Product.attribute6;
                else
                    theProductName = this.Product.name;

                if (this.TakeAwayNum > 0) theProductName = "【打包】" + theProductName;

                if (this.IsIndent) theProductName = "  " + theProductName;
            }

            return theProductName;
        }
        /// <summary>
        /// An Index of zero or less prints as an empty string.
        /// </summary>
        [PrintReceiptModelAttribute("顺序号")]
        [PrintReceiptModelAttribute("下单序号")]
        public string FormatIndex()
        {
            string str = string.Empty;
            if (Index > 0)
            {
                str = Index.ToString();
            }
            return str;
        }
        public long CategoryId { get; set; }
        [PrintReceiptModelAttribute("品类")]
        [PrintReceiptModelAttribute("分类")]
        [PrintReceiptModelAttribute("分类名称")]
        public string CategoryName { get; set; }
        [PrintReceiptModelAttribute("条码")]
        public string Barcode { get; set; }
        public long CategoryOrder { get; set; }
        [PrintReceiptModelAttribute("小计")]
        public decimal Subtotal { get; set; }
        [PrintReceiptModelAttribute("原价小计")]
        [PrintReceiptModelAttribute("商品原价小计")]
        public decimal TotalOriginalMoney { get; set; }
        [PrintReceiptModelAttribute("口味")]
        public string Attributes { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Null HistoryQuantity gives an empty string. Quantity 0 prints the old amount with its
        /// unit. An unequal amount prints the difference padded to width 4, so history 3 and
        /// quantity 1 give "2" padded on the left. An equal amount prints the old and new amounts
        /// with units, marked as changed.
        /// </summary>
        [PrintReceiptModelAttribute("数量")]
        public string FormatQuantity()
        {
            string str = string.Empty;
            if (HistoryQuantity != null)
            {
                // Falls back to "份" when the product or its base unit name is missing.
                string unitName = string.IsNullOrEmpty(this.Product?.baseUnitName) ? "份" : this.Product.baseUnitName;
                if (Quantity == 0) str = string.Format("{0}{1}", HistoryQuantity, unitName);
                else if (HistoryQuantity > Quantity)
                {
                    str = (HistoryQuantity.Value - Quantity).ToString().PadLeft(4);
                }
                else if (HistoryQuantity < Quantity)
                {
                    str = (Quantity - HistoryQuantity.Value).ToString().PadLeft(4);
                }
                else
                {
                    str = string.Format("{0}{2}【改{1}{2}】", HistoryQuantity, Quantity, unitName);
                }
            }
            return str;
        }
        [PrintReceiptModelAttribute("单位")]
        public string FormatUnitName()
        {
            // Uses the same "份" fallback as FormatQuantity, right-padded to width 3 for column
            // alignment.
            string str = (string.IsNullOrEmpty(this.Product?.baseUnitName) ? "份" : this.Product.baseUnitName).PadRight(3);
            return str;
        }
        public decimal? HistoryQuantity { get; set; }
        [PrintReceiptModelAttribute("单价")]
        public string FormatSellPrice()
        {
            string str;
            // Prefers the product's own sell price and falls back to Price, which is the
            // promotional price, when no product is attached. Both are left-padded to width 5.
            if (Product != null)
                str = AppConvert.ToString(Product.sellPrice).PadLeft(5);
            else
                str = AppConvert.ToString(Price).PadLeft(5);
            return str;
        }
        [PrintReceiptModelAttribute("折扣价")]
        [PrintReceiptModelAttribute("折后价")]
        public string FormatPrice()
        {
            return AppConvert.ToString(Price).PadLeft(5);
        }
        [PrintReceiptModelAttribute("价格")]
        [PrintReceiptModelAttribute("售价")]
        public decimal Price { get; set; }
        [PrintReceiptModelAttribute("备注")]
        public string Remark { get; set; }
        public string PureRemark { get; set; }
        public string PrintDeviceName { get; set; }
        public bool IsIndent { get; set; }
        public int Index { get; set; }
        public string CartName { get; set; }
        public decimal TakeAwayNum { get; set; }

        public string GetUserPrintUids
        {
            get
            {
                return this.Cate?.PrinterUids;
            }
        }

        /// <summary>
        /// A null Cate or null PrinterUids gives false instead of throwing.
        /// </summary>
        public bool IsSetPrinter(long printerUid)
        {
            return this.Cate?.PrinterUids?.Contains(printerUid.ToString()) ?? false;
        }

        /// <summary>
        /// 套餐名称
        /// </summary>
        [PrintReceiptModelAttribute("套餐名称")]
        public string PackageName { get; set; }
        public long PackageUid { get; set; }
        /// <summary>
        /// 订单商品-套餐商品-套餐数量
        /// </summary>
        [PrintReceiptModelAttribute("套餐数量")]
        public decimal PackageQuantity { get; set; }
    }

    /// <summary>
    /// AllowMultiple lets one member carry several labels, and Inherited lets subclasses keep them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class PrintReceiptModelAttribute : System.Attribute
    {
        public PrintReceiptModelAttribute(string attributeName)
        {
            this.AttributeName = attributeName;
        }

        /// <summary>
        /// 属性对应中文
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// 如果值为空，显示这个
        /// </summary>
        public string NullText { get; set; }

    }
}
