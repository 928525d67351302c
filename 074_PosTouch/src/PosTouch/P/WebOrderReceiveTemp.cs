/*
 * Turns a received online order into printable ticket text. It ensures a template file exists on
 * disk, creating it from a built-in default when missing, and reads it once per instance. It then
 * replaces its "#{...}" tags with order values set through SetParam and with the related
 * SocketOrder fetched from SocketManager. An optional "#item" block is repeated once per product.
 * Finally the bold and big markers are turned into TicketPrinter font codes and the remaining
 * braces into brackets. Callers take an instance from Current, call SetParam, then one of the
 * context getters.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PosTouch.P
{
    /// <summary>
    /// 网上订单处理单模板
    /// </summary>
    class WebOrderReceiveTemp : BaseTemp
    {
        /// <summary>
        /// Backing instance for Current; because the Current getter calls init every time, each
        /// read builds a fresh instance with cleared values and an empty template cache, so
        /// SetParam and the getter must be called on the same reference.
        /// </summary>
        private static WebOrderReceiveTemp current;

        // 外卖订单 派单
        public static WebOrderReceiveTemp Current { get { init(); return current; } }

        /// <summary>
        /// Dispatch sequence; when empty, the whole "#{派单序号}" line is dropped from the ticket
        /// instead of printing a blank label.
        /// </summary>
        private string DaySeq { get; set; }
        private string CashierName { get; set; }
        private string GuiderName { get; set; } //导购员
        private string SN { get; set; }
        private string CustomerName { get; set; } // 订单收货人姓名
        private string OrderSource { get; set; } // 订单来源
        private string OrderSourceSn { get; set; } // 订单来源SN
        private string DeliveryTime { get; set; } // 送达时间
        private string ReservationTime { get; set; } // 预约时间
        private string PrintTime { get; set; } // 打印时间
        /// <summary>
        /// Caller-supplied total printed for "#{总数量}"; it is separate from the quantity summed from
        /// the items for the table's total row.
        /// </summary>
        private double TotalQuantity { get; set; } // 总数量
        public decimal ShippingFee { get; set; } // 配送费
        public decimal PackageFee { get; set; } // 打包费
        public List<ProductOrderExtraFee> ExtraFee { get; set; } // 其他费用
        /// <summary>
        /// Inserted as-is after the payment label of the default template.
        /// </summary>
        private string PayMethod { get; set; } // 付款方式
        public string CustomerTel { get; set; } // 客户电话
        public string CustomerAddress { get; set; } // 客户地址
        public string Remark { get; set; } // 备注
        public decimal PointToMoney { get; set; } // 积分抵扣
        public decimal UsedPoint { get; set; }// 使用了多少积分
        /// <summary>
        /// Only read when the order source is the mini-app code: 0 and 2 pick their own source
        /// labels, and any other value, such as 1, falls back to the generic mini-app label.
        /// </summary>
        public int DeliverType { get; set; } //配送类型0外卖1堂食2自提

        /// <summary>
        /// A null value removes the shop discount line; any non-null value, zero included, is
        /// printed.
        /// </summary>
        public decimal? ActivityFeeShopPart { get; set; }
        /// <summary>
        /// Feeds both the "#{外卖平台优惠}" and the "#{平台优惠}" tags, each removed when this is null.
        /// </summary>
        public decimal? ActivityFeePlatFormPart { get; set; }

        /// <summary>
        /// Must be non-null when the context is built: it drives both the fixed product table and
        /// the repeated "#item" block, and its last item's OrderId selects the SocketOrder.
        /// </summary>
        public List<SocketOrderItem> SocketOrderItems { get; set; }

        protected string defaultTempate = string.Empty;

        protected string drivePrintTempateDirectoryName = string.Empty;

        protected string drivePrintTempateFileName = string.Empty;

        /// <summary>
        /// Cached template text; an empty string means not loaded yet, so the first getContext call
        /// on an instance reads the file and later calls reuse it.
        /// </summary>
        protected string currentTempate = string.Empty;

        private WebOrderReceiveTemp()
        {
            // Starts from empty strings, zeros and new lists, so the lists are never null before
            // SetParam runs.
            this.ClearTemplate();
        }

        /// <summary>
        /// Parameter order differs from field order (guiderName, reservationTime, deliverType and
        /// the two activity fees come last), so match arguments by name. The lists are stored by
        /// reference, not copied.
        /// </summary>
        public void SetParam(string daySeq,string cashierName, string sn, string customerName, string orderSource, string orderSourceSn, string deliveryTime, string printTime, double totalQuantity, decimal shippingFee, decimal packageFee, List<ProductOrderExtraFee> extraFee,
                    string payMethod, string customerTel, string customerAddress, string remark, decimal pointToMoney, decimal usedPoint, List<SocketOrderItem> socketOrderItems,string guiderName,string reservationTime , int deliverType , decimal? activityFeeShopPart , decimal? activityFeePlatFormPart )
        {
            this.DaySeq = daySeq;
            this.CashierName = cashierName;
            this.SN = sn;
            this.CustomerName = customerName;
            this.OrderSource = orderSource;
            this.OrderSourceSn = orderSourceSn;
            this.DeliveryTime = deliveryTime;
            this.PrintTime = printTime;
            this.TotalQuantity = totalQuantity;
            this.ShippingFee = shippingFee;
            this.PackageFee = packageFee;
            this.ExtraFee = extraFee;
            this.PayMethod = payMethod;
            this.CustomerTel = customerTel;
            this.CustomerAddress = customerAddress;
            this.Remark = remark;
            this.PointToMoney = pointToMoney;
            this.UsedPoint = usedPoint;
            this.SocketOrderItems = socketOrderItems;
            this.GuiderName = guiderName;
            this.ReservationTime = reservationTime;
            this.DeliverType = deliverType;
            this.ActivityFeeShopPart = activityFeeShopPart;
            this.ActivityFeePlatFormPart = activityFeePlatFormPart;
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        private static void init()
        {
            // A new instance is made on every call, so any earlier instance's parameters and
            // cached template are discarded.
            current = new WebOrderReceiveTemp();
            // Both paths are built by plain concatenation onto SysHelper.APPCURRPATH, so that
            // value has to end with a path separator for the file to land inside the DPT folder.
            current.drivePrintTempateDirectoryName = SysHelper.APPCURRPATH + @"DPT";
            current.drivePrintTempateFileName = SysHelper.APPCURRPATH + @"DPT\webOrderReceive.dpt";
            // Runs before the first use so that getContext can read the file without a
            // missing-file error.
            current.CheckAndCreateDrivePrintTemplate();
        }


        /// <summary>
        /// 检测并设置打印模板
        /// </summary>
        protected void CheckAndCreateDrivePrintTemplate()
        {
            string directoryName = this.drivePrintTempateDirectoryName;
            // Only a missing file is written; an existing file, including one a user has edited,
            // is left untouched.
            if (!File.Exists(this.drivePrintTempateFileName))
            {
                if (!Directory.Exists(directoryName))
                {
                    // The folder has to exist before File.WriteAllText, which does not create
                    // directories.
                    Directory.CreateDirectory(directoryName);
                }
                File.WriteAllText(this.drivePrintTempateFileName, getDefaultTemplate());
            }
        }

        /// <summary>
        /// 得到默认模板内容
        /// </summary>
        /// <returns></returns>
        protected string getDefaultTemplate()
        {
            StringBuilder defaultTempate = new StringBuilder();
            // Beauty salon installs get the shop name in bold ("[%...%]"); the others get it in
            // the big font ("[[...]]"), as mapped to printer codes at the end of getContext.
            if (PosClientContext.IndustryVersion == IndustryVersion.BeautySalon)
            {
                defaultTempate.AppendLine("             [%#{店名}%]");
            }
            else
            {
                defaultTempate.AppendLine("     [[ #{店名}]]");
            }
            // Tags standing alone on a line, like this one, are removed together with their line
            // break when their value is missing, so no empty line is printed.
            defaultTempate.AppendLine("#{外卖平台}");
            defaultTempate.AppendLine("#{派单序号}");
            defaultTempate.AppendLine("收银员：#{收银员}");
            defaultTempate.AppendLine("流水号：#{流水号}");
            defaultTempate.AppendLine("#{外卖单号}");
            defaultTempate.AppendLine("打印时间：#{打印时间}");
            // The default has no "#item" block and no "#{合计金额=...}" tag, so the product table
            // inserted here is the only product listing it prints.
            defaultTempate.AppendLine("#{商品信息}");
            defaultTempate.AppendLine("#{打包费}");
            defaultTempate.AppendLine("#{配送费}");
            defaultTempate.AppendLine("#{商家优惠}");
            defaultTempate.AppendLine("#{外卖平台优惠}");
            defaultTempate.AppendLine("#{积分抵扣}");
            defaultTempate.AppendLine("#{顾客实付}");
            defaultTempate.AppendLine("付款方式：#{付款方式}");
            defaultTempate.AppendLine("#{分割线}");
            defaultTempate.AppendLine("#{送达时间}");
            defaultTempate.AppendLine("订单备注：#{备注}");
            defaultTempate.AppendLine("收货人：[%#{收货人}%]");
            defaultTempate.AppendLine("联系电话：[%#{客户电话}%]");
            defaultTempate.AppendLine("地址：[%#{客户地址}%]");
            
            return defaultTempate.ToString();
        }

        /// <summary>
        /// Resets the order fields to empty strings, zero and new lists. The two activity-fee
        /// fields are not among them and keep their values.
        /// </summary>
        internal override bool ClearTemplate()
        {
            this.DaySeq = string.Empty;
            this.CashierName = string.Empty;
            this.GuiderName = string.Empty;
            this.SN = string.Empty;
            this.CustomerName = string.Empty;
            this.OrderSource = string.Empty;
            this.OrderSourceSn = string.Empty;
            this.DeliveryTime = string.Empty;
            this.ReservationTime = string.Empty;
            this.PrintTime = string.Empty;
            this.TotalQuantity = 0;
            this.ShippingFee = 0;
            this.PackageFee = 0;
            this.ExtraFee = new List<ProductOrderExtraFee>();
            this.PayMethod = string.Empty;
            this.CustomerTel = string.Empty;
            this.CustomerAddress = string.Empty;
            this.Remark = string.Empty;
            this.PointToMoney = 0;
            this.UsedPoint = 0;
            this.DeliverType = 0;
            this.SocketOrderItems = new List<SocketOrderItem>();
            return true;
        }

        /// <summary>
        /// Both receipt paths share getContext with the kitchen flag off, so the invoice tag is
        /// filled before brace conversion.
        /// </summary>
        internal override string GetCurrentContext()
        {
            return getContext();
        }

        internal override string GetDriveContext()
        {
            return getContext();
        }

        /// <summary>
        /// 获取当前打印内容
        /// </summary>
        /// <returns>打印内容</returns>
        internal string GetCurrentContextForKitchenPrint()
        {
            // The kitchen path fills the invoice tag only after braces have been turned into
            // brackets, so its QR text keeps its own braces.
            return getContext(true);
        }


        /// <summary>
        /// 获取当前模版转化后内容
        /// </summary>
        /// <returns>模版转化后内容</returns>
        private string getContext(bool isUseByKitchenPrint = false)
        {
            // Stays 0 when there are no items; otherwise it holds the OrderId of the last item,
            // which is then used to look up the order.
            long orderId = 0;
            if (this.currentTempate == string.Empty)
            {
                // Recreates the file if it was deleted after init, then reads the shared
                // instance's path.
                this.CheckAndCreateDrivePrintTemplate();
                this.currentTempate = File.ReadAllText(current.drivePrintTempateFileName);
            }
            string contextTemplate = this.currentTempate;
            StringBuilder context = new StringBuilder();
            // Sums ProductTotalAmount and is used only for the "商品合计" part of "#{合计金额=...}".
            decimal totalAmount = 0;
            // Sums price times quantity and is shown on the table's total row and for "#{总计}"; for
            // example 2 × 12.5 plus 1 × 3 gives 28.
            decimal totalAmountWithAttributePrice = 0;
            decimal totalQuantity = 0;
            //获取商品名称，单价，数量，小计的正确打印顺序。
            string tempStr = "";
            string pName = "";
            // Separator cut to the ticket width, reused for the table borders and for "#{分割线}".
            string tempS = StringHelper.SubStr("-----------------------------------------------", @_.TicketPrintSize, "", true);
            context.AppendLine(tempS);
            // The name column is padded to TicketPrintSize - 20 and leaves 20 columns for price,
            // quantity and line amount; with a width of 32 the name column is 12 wide.
            context.AppendLine(StringHelper.PadRight("商品名称", @_.TicketPrintSize - 20, " ", true) + "单价   数量   小计");
            foreach (SocketOrderItem soi in SocketOrderItems)
            {
                orderId = soi.OrderId;

                // Missing amounts, prices and quantities count as 0 instead of stopping the
                // ticket.
                totalAmount += soi.ProductTotalAmount ?? 0;
                totalAmountWithAttributePrice += (soi.ProductPrice ?? 0) * (decimal)(soi.ProductQuantity ?? 0);
                totalQuantity += (decimal)(soi.ProductQuantity ?? 0);

                pName = soi.ProductName;
                // A non-empty attribute6 on the linked product is appended after a dash, for
                // example "Tea" and "L" give "Tea-L".
                if (!string.IsNullOrEmpty(soi.Product?.attribute6))
                {
                    pName = pName + "-" + soi.Product?.attribute6;
                }

                // Only for the Chinese medical edition, the barcode is added in brackets after the
                // name.
                if (PosClientContext.IndustryVersion == IndustryVersion.ChineseMedical && !string.IsNullOrEmpty(soi.ProductBarcode))
                {                    
                    pName = $"{pName}({soi.ProductBarcode})";
                }

                // This edition prints the whole name on its own big-font lines at full width and
                // puts the numbers on a separate row under a blank name column.
                if (PosClientContext.IndustryVersion == IndustryVersion.ChineseMedical)
                {
                    //tempStr 通过截字符进行换行排版
                    tempStr = StringHelper.Insert(pName, @_.TicketPrintSize, "\n", true, 1);
                    //通过字符串拆分数组判断是否会长度会换行
                    if (tempStr.Split(new string[] { "\n" }, StringSplitOptions.None).Length > 1)
                    {
                        // Every wrapped segment gets its own big-font line, and the numbers row
                        // follows at the end without a trailing newline.
                        string[] tempStrArr = tempStr.Split(new string[] { "\n" }, StringSplitOptions.None);
                        string tempS1 = "";
                        for (int i = 0; i < tempStrArr.Length; i++)
                        {
                            tempS1 += $"{TicketPrinter.bigFont}{tempStrArr[i]}{TicketPrinter.normalFont}" + "\n";
                        }

                        // An empty name column keeps the price under the "单价" header.
                        var tempS2 = StringHelper.PadRight("", @_.TicketPrintSize - 20, " ", true);
                        var tempS3 = soi.ProductPrice.ToString().PadRight(7);
                        var tempS4 = soi.ProductQuantity.ToString().PadRight(7);
                        var tempS5 = (soi.ProductPrice ?? 0) * (decimal)(soi.ProductQuantity ?? 0);
                        var tempS6 = tempS2 + tempS3 + tempS4 + tempS5;

                        tempS1 += string.Format("{0}{1}{2}", TicketPrinter.bigFont, tempS6, TicketPrinter.normalFont);
                        context.Append(tempS1);
                    }
                    else
                    {
                        context.AppendLine($"{TicketPrinter.bigFont}{tempStr}{TicketPrinter.normalFont}");
                        var tempS2 = StringHelper.PadRight("", @_.TicketPrintSize - 20, " ", true);
                        var tempS3 = soi.ProductPrice.ToString().PadRight(7);
                        var tempS4 = soi.ProductQuantity.ToString().PadRight(7);
                        var tempS5 = (soi.ProductPrice ?? 0) * (decimal)(soi.ProductQuantity ?? 0);
                        var tempS6 = tempS2 + tempS3 + tempS4 + tempS5;

                        context.Append(string.Format("{0}{1}{2}", TicketPrinter.bigFont, tempS6, TicketPrinter.normalFont));
                    }
                }
                else
                {
                    //tempStr 通过截字符进行换行排版
                    tempStr = StringHelper.Insert(pName, @_.TicketPrintSize - 22, "\n", true, 1);
                    //通过字符串拆分数组判断是否会长度会换行
                    if (tempStr.Split(new string[] { "\n" }, StringSplitOptions.None).Length > 1)
                    {
                        // Here the name is wrapped at TicketPrintSize - 22, two columns narrower
                        // than its column, so the first segment always fits beside the numbers.
                        string[] tempStrArr = tempStr.Split(new string[] { "\n" }, StringSplitOptions.None);
                        string tempS1 = "";
                        for (var i = 0; i < tempStrArr.Length; i++)
                        {
                            // Only the first segment shares the row with price, quantity and
                            // amount; the later segments follow on their own lines.
                            if (i == 0)
                            {
                                var tempS2 = StringHelper.PadRight(tempStrArr[i], @_.TicketPrintSize - 20, " ", true);
                                var tempS3 = soi.ProductPrice.ToString().PadRight(7);
                                var tempS4 = soi.ProductQuantity.ToString().PadRight(7);
                                var tempS5 = (soi.ProductPrice ?? 0) * (decimal)(soi.ProductQuantity ?? 0);
                                tempS1 = tempS2 + tempS3 + tempS4 + tempS5;
                                tempS1 = string.Format("{0}{1}{2}", TicketPrinter.bigFont, tempS1, TicketPrinter.normalFont) + "\n";
                            }
                            else
                            {
                                tempS1 += $"{TicketPrinter.bigFont}{tempStrArr[i]}{TicketPrinter.normalFont}" + "\n";
                            }
                        }
                        context.Append(tempS1);
                    }
                    else
                    {
                        // A name that fits on one line is padded to the name column width, and the
                        // numbers follow on the same row.
                        var tempS2 = StringHelper.PadRight(tempStr, @_.TicketPrintSize - 20, " ", true);
                        var tempS3 = soi.ProductPrice.ToString().PadRight(7);
                        var tempS4 = soi.ProductQuantity.ToString().PadRight(7);
                        var tempS5 = (soi.ProductPrice ?? 0) * (decimal)(soi.ProductQuantity ?? 0);
                        tempStr = tempS2 + tempS3 + tempS4 + tempS5;
                        context.Append(string.Format("{0}{1}{2}", TicketPrinter.bigFont, tempStr, TicketPrinter.normalFont));
                    }
                }
                
                //添加做法说明
                string comment = soi.ConvertProductAttributeTOComment();
                // If the free-text comment already contains the attribute text, it is used alone
                // so the text is not printed twice; otherwise they are joined with "/". For
                // example "spicy" and "no ice" give "spicy/no ice", and "spicy" with an empty
                // comment gives "spicy".
                if (!string.IsNullOrEmpty(soi.Comment) && soi.Comment.Contains(comment))
                {
                    tempStr = soi.Comment.TrimEnd('/');
                }
                else
                {
                    tempStr = comment + ("/" + soi.Comment).TrimEnd('/');
                }

                // The remark goes on its own line only when there is one. The final AppendLine
                // always ends the product's block.
                if (!string.IsNullOrEmpty(tempStr))
                {
                    context.AppendLine();
                    context.Append(tempStr);
                }
                context.AppendLine();
            }
            context.AppendLine(tempS);
            // "合计" is padded to TicketPrintSize - 13, which is 20 columns less 7, so the total
            // quantity lands under the quantity column.
            context.AppendLine($"{StringHelper.PadRight("合计", @_.TicketPrintSize - 13, " ", true)}{totalQuantity.ToString().PadRight(7)}{totalAmountWithAttributePrice}");

            // Can return no order (for example when no items gave an OrderId), so every later use
            // of it is null-guarded.
            SocketOrder order = SocketManager.GetSocketOrderById(orderId);
            StringBuilder commentInfoStr = new StringBuilder();

            decimal extraFee = 0;
            // Each fee is summed with its sign but printed as " + " or " - " and its absolute
            // value with the description in brackets, so a fee of -2 prints " - " followed by the
            // money text of 2.
            if (this.ExtraFee != null && this.ExtraFee.Count > 0)
            {
                commentInfoStr.Append("其他费用：");
                foreach (var item in this.ExtraFee)
                {
                    extraFee += item.fee;
                    commentInfoStr.Append(item.fee >= 0 ? " + " : " - ");
                    commentInfoStr.Append(AppConvert.ToMoney(Math.Abs(item.fee), false));
                    commentInfoStr.Append("(");
                    commentInfoStr.Append(item.desc);
                    commentInfoStr.Append(")");
                }
            }

            #region 处理合计金额
            // Handles a tag such as "#{合计金额=配送费+打包费+商品合计}": the names after "=" are split on "+"
            // and their values summed, and unknown names add nothing. With shipping 5, packing 2
            // and items 30 the tag prints 37.
            int themeTotalStart = contextTemplate.IndexOf("#{合计金额=");
            if (themeTotalStart > 0)
            {
                int themeTotalEnd = contextTemplate.IndexOf('}', themeTotalStart);
                if (themeTotalEnd > themeTotalStart)
                {
                    decimal totalOrderPrice = 0;
                    string pTotalLablel = contextTemplate.Substring(themeTotalStart, themeTotalEnd - themeTotalStart + 1);
                    string[] priceItemArray = (contextTemplate.Substring(themeTotalStart + "#{合计金额=".Length, themeTotalEnd - themeTotalStart - "#{合计金额=".Length)).Split('+');
                    foreach (string priceItem in priceItemArray)
                    {
                        if (priceItem == "配送费")
                        {
                            totalOrderPrice += this.ShippingFee;
                        }
                        else if (priceItem == "打包费")
                        {
                            totalOrderPrice += this.PackageFee;
                        }
                        else if (priceItem == "商品合计")
                        {
                            totalOrderPrice += totalAmount;
                        }
                        else if (priceItem == "其他费用")
                        {
                            totalOrderPrice += extraFee;
                        }
                    }

                    // If the label text contains "总金额", the computed sum is discarded and the
                    // order's TotalAmount (or 0) is printed instead.
                    if (pTotalLablel.Contains("总金额"))
                    {
                        totalOrderPrice = order?.TotalAmount ?? 0;
                    }

                    contextTemplate = contextTemplate.Replace(pTotalLablel, AppConvert.ToMoney(totalOrderPrice, false));
                }
            }
            #endregion

            #region 处理item标签
            // The "#item" block is only expanded when there are items; with none, the block text
            // stays in the template as written.
            if (SocketOrderItems.Count > 0)
            {
                // The template is passed by ref, so it may be rewritten before the item block is
                // read from it.
                Dictionary<string, string> keyFormat = getKeyFormat(ref contextTemplate, true);
                StringBuilder sbIm = new StringBuilder();
                string value = getValue(contextTemplate);
                // sbIm gets the block with "#{pNameExpansion}" added after the line break that
                // follows each product-name line, so wrapped name text lands at the start of the
                // next line.
                this.checkIsUseExpanstion(sbIm, value);
                string context2 = string.Empty;
                string pNameExpansion = "";
                int tS = @_.TicketPrintSize;
                string beginMark = "#{";
                // Spaces are stripped only for this check, so "[% #{商品名称}" and "[%#{商品名称}" both
                // select the bold marker as the end of the name column.
                string val = value.Replace(" ", "");
                if (val.Contains("[%#{商品名称}"))
                {
                    beginMark = "[%";
                }
                else if (val.Contains("[[#{商品名称}"))
                {
                    beginMark = "[[";
                }
                if (value.Contains("#{商品名称}"))
                {
                    // Takes the text between the product-name tag and the next begin mark. If it
                    // stays on one line, its length plus 10 becomes the wrap width and the padding
                    // is dropped from value.
                    var cValue = caughtMiddle(value, "#{商品名称}", beginMark);
                    if (!string.IsNullOrEmpty(cValue))
                    {
                        if (cValue.IndexOf("\n") == -1)
                        {
                            tS = StringHelper.GetStrLen(cValue) + 10;
                            value = value.Replace("#{商品名称}" + cValue.Remove(cValue.Length - 1), "#{商品名称}");
                        }
                    }
                    else
                    {
                        // With nothing captured, 20 columns are reserved for the numbers, as in
                        // the fixed table.
                        tS -= 20;
                    }
                }

                foreach (SocketOrderItem item in SocketOrderItems)
                {
                    pName = item.ProductName;
                    if (!string.IsNullOrEmpty(item.Product?.attribute6))
                    {
                        pName = pName + "-" + item.Product?.attribute6;
                    }

                    // Splits the name into a first line for "#{商品名称}" and the remainder for
                    // "#{pNameExpansion}".
                    pName = getAutoNewLine(pName, tS, out pNameExpansion);
                    string comment = item.ConvertProductAttributeTOComment();

                    // Each product's copy of the block is appended to context2, and the
                    // replacements below run over the whole accumulated string; earlier copies no
                    // longer contain tags, so only the new copy changes.
                    context2 += sbIm.ToString()
                                    .Replace("#{商品名称}", formatValue(keyFormat, "商品名称", pName))
                                    .Replace("#{pNameExpansion}", formatValue(keyFormat, "商品名称", pNameExpansion));
                    // An empty attribute comment removes the remark tag together with its line
                    // break, so no blank line is left under the product.
                    if (string.IsNullOrEmpty(comment))
                    {
                        context2 = context2.Replace("#{备注}\n", "");
                        context2 = context2.Replace("#{备注}", "");
                    }
                    else
                    {
                        context2 = context2.Replace("#{备注}", formatValue(keyFormat, "备注", comment));
                    }

                    context2 = context2.Replace("#{条码}", formatValue(keyFormat, "条码", item.ProductBarcode));
                    // Quantity, price and amount are right-aligned to at least 4 characters; a
                    // longer value takes spaces from in front of its tag to keep the line width.
                    context2 = getAutoFilling(context2, keyFormat, "#{数量}", item.ProductQuantity.ToString(), 4);
                    context2 = getAutoFilling(context2, keyFormat, "#{单价}", item.ProductPrice?.ToString("0.##"), 4);
                    context2 = getAutoFilling(context2, keyFormat, "#{小计}", item.ProductTotalAmount.ToString(), 4);
                }

                // "#{总计}" shows the price-times-quantity sum, not the sum of ProductTotalAmount.
                contextTemplate = contextTemplate.Replace("#{总计}", formatValue(keyFormat, "总计", AppConvert.ToString(totalAmountWithAttributePrice)));

                // The generated rows, trimmed, replace the whole "#item ... #item" block including
                // both marker lines.
                contextTemplate = modifyValue(contextTemplate, context2.Trim());
            }
            #endregion

            // Item-level "#{备注}" tags were already filled above, so only the tags left outside the
            // block get the order remark here. Reservation time falls back to "无" when the order
            // or its time is missing.
            string tempStr1 = contextTemplate.Replace("#{店名}", SecurityContext.Account.Company)
                .Replace("#{店址}", SecurityContext.Account.Address)
                .Replace("#{联系电话}", SecurityContext.Account.Tel)
                .Replace("#{收银员}", this.CashierName)
                .Replace("#{导购员}", this.GuiderName)
                .Replace("#{流水号}", this.SN)
                .Replace("#{收货人}", this.CustomerName)
                .Replace("#{打印时间}", this.PrintTime)
                .Replace("#{总数量}", TotalQuantity.ToString())
                .Replace("#{分割线}", tempS)
                .Replace("#{付款方式}", this.PayMethod)
                .Replace("#{客户电话}", this.CustomerTel)
                .Replace("#{客户地址}", this.CustomerAddress)
                .Replace("#{备注}", this.Remark)
                .Replace("#{商品信息}", context.ToString())
                .Replace("#{预约时间}", order != null && order.ReservationTime.HasValue ? order?.ReservationTime.Value.ToString("yyyy-MM-dd HH:mm:ss.fff") : "无");
            if (string.IsNullOrEmpty(this.DaySeq))
            {
                // The "\r\n" and "\n" forms are removed before the bare tag, so the whole line
                // disappears whatever line endings the file uses.
                tempStr1 = tempStr1.Replace("#{派单序号}\r\n", "");
                tempStr1 = tempStr1.Replace("#{派单序号}\n", "");
                tempStr1 = tempStr1.Replace("#{派单序号}", "");
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{派单序号}", string.Format("派单序号：{0}", DaySeq));
            }
            // Known source codes become a bold "来源：" label; any other or empty source removes the
            // line.
            switch (this.OrderSource)
            {
                case "MEITUAN_WAIMAI":
                    tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%美团%]");
                    break;
                case "ELEME_WAIMAI":
                    tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%饿了么%]");
                    break;
                case "BAIDU_WAIMAI":
                    tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%百度%]");
                    break;
                case "ELEBE_WAIMAI":
                    tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%饿百零售%]");
                    break;
                case "KOUBEI_WAIMAI":
                    tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%口碑%]");
                    break;
                case "ZIYING_PLATFORM":
                    tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%平台订单%]");
                    break;
                case "ZIYING_MINIAPP":
                    if (DeliverType == 0)
                    {
                        tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%小程序外卖%]");
                    }
                    else if(DeliverType == 2)
                    {
                        tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%小程序自提%]");
                    }
                    else
                    {
                        tempStr1 = tempStr1.Replace("#{外卖平台}", "来源：[%自营小程序%]");
                    }
                    break;
                default:
                    tempStr1 = tempStr1.Replace("#{外卖平台}\r\n", "");
                    tempStr1 = tempStr1.Replace("#{外卖平台}\n", "");
                    tempStr1 = tempStr1.Replace("#{外卖平台}", "");
                    break;
            }

            if (string.IsNullOrEmpty(this.OrderSourceSn))
            {
                tempStr1 = tempStr1.Replace("#{外卖单号}\r\n", "");
                tempStr1 = tempStr1.Replace("#{外卖单号}\n", "");
                tempStr1 = tempStr1.Replace("#{外卖单号}", "");
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{外卖单号}", string.Format("外卖单号：{0}", this.OrderSourceSn));
            }

            if (string.IsNullOrEmpty(this.DeliveryTime) && string.IsNullOrEmpty(this.ReservationTime))
            {
                tempStr1 = tempStr1.Replace("#{送达时间}\r\n", "");
                tempStr1 = tempStr1.Replace("#{送达时间}\n", "");
                tempStr1 = tempStr1.Replace("#{送达时间}", "");
            }
            else
            {
                // Prints the delivery time when set, otherwise the reservation time, in bold.
                tempStr1 = tempStr1.Replace("#{送达时间}", string.Format("送达时间：[%{0}%]", string.IsNullOrEmpty(this.DeliveryTime) ? this.ReservationTime : this.DeliveryTime));
            }

            // Zero or negative fees (below 0.0001) remove the line instead of printing a zero
            // amount.
            if (this.ShippingFee < 0.0001m)
            {
                tempStr1 = tempStr1.Replace("#{配送费}\r\n", "");
                tempStr1 = tempStr1.Replace("#{配送费}\n", "");
                tempStr1 = tempStr1.Replace("#{配送费}", "");
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{配送费}", FormatText("配送费：", this.ShippingFee.ToString()));
            }

            if (this.PackageFee < 0.0001m)
            {
                tempStr1 = tempStr1.Replace("#{打包费}\r\n", "");
                tempStr1 = tempStr1.Replace("#{打包费}\n", "");
                tempStr1 = tempStr1.Replace("#{打包费}", "");
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{打包费}", FormatText("打包费：", this.PackageFee.ToString()));
            }

            // Empty only when there were no extra fees, as built above.
            if (commentInfoStr.Length == 0)
            {
                tempStr1 = tempStr1.Replace("#{其他费用}\r\n", "");
                tempStr1 = tempStr1.Replace("#{其他费用}\n", "");
                tempStr1 = tempStr1.Replace("#{其他费用}", "");
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{其他费用}", commentInfoStr.ToString());
            }

            if (this.PointToMoney < 0.0001m)
            {
                tempStr1 = tempStr1.Replace("#{积分抵扣}\r\n", "");
                tempStr1 = tempStr1.Replace("#{积分抵扣}\n", "");
                tempStr1 = tempStr1.Replace("#{积分抵扣}", "");
            }
            else
            {
                // The label with the points used is padded to TicketPrintSize - 6, and the
                // deducted amount follows.
                tempStr1 = tempStr1.Replace("#{积分抵扣}", StringHelper.PadRight($@"积分抵扣 （使用{UsedPoint}积分） ", @_.TicketPrintSize - 6, " ", true) + PointToMoney);
            }
            // Uses the order's TotalAmount, or 0 when no order was found.
            tempStr1 = tempStr1.Replace("#{顾客实付}", FormatText("顾客实付：", AppConvert.ToMoney(order?.TotalAmount ?? 0, false)));
            // The received amount is printed only when the order exists and has a poiReceive
            // value; otherwise its line is removed.
            if (order != null && order.poiReceive != null)
            {
                tempStr1 = tempStr1.Replace("#{商品实收}", AppConvert.ToMoney(order?.poiReceive ?? 0, false));
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{商品实收}\r\n", "");
                tempStr1 = tempStr1.Replace("#{商品实收}\n", "");
                tempStr1 = tempStr1.Replace("#{商品实收}", "");
            }


            if (ActivityFeeShopPart != null)
            {
                tempStr1 = tempStr1.Replace("#{商家优惠}", FormatText("商家优惠：", AppConvert.ToMoney(ActivityFeeShopPart ?? 0, false)));
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{商家优惠}\r\n", "");
                tempStr1 = tempStr1.Replace("#{商家优惠}\n", "");
                tempStr1 = tempStr1.Replace("#{商家优惠}", "");
            }

            if (ActivityFeePlatFormPart != null)
            {
                tempStr1 = tempStr1.Replace("#{外卖平台优惠}", FormatText("外卖平台优惠：", AppConvert.ToMoney(ActivityFeePlatFormPart ?? 0, false)));
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{外卖平台优惠}\r\n", "");
                tempStr1 = tempStr1.Replace("#{外卖平台优惠}\n", "");
                tempStr1 = tempStr1.Replace("#{外卖平台优惠}", "");
            }

            if (ActivityFeePlatFormPart != null)
            {
                tempStr1 = tempStr1.Replace("#{平台优惠}", FormatText("平台优惠：", AppConvert.ToMoney(ActivityFeePlatFormPart ?? 0, false)));
            }
            else
            {
                tempStr1 = tempStr1.Replace("#{平台优惠}\r\n", "");
                tempStr1 = tempStr1.Replace("#{平台优惠}\n", "");
                tempStr1 = tempStr1.Replace("#{平台优惠}", "");
            }


            // For receipts the QR tag goes in before brace conversion, so its braces, like all the
            // others, become brackets.
            if (!isUseByKitchenPrint)
            {
                tempStr1 = tempStr1.Replace("#{电子发票}", $"#QRC{{{APIHelper.GetInvoiceApiUrl()}?account={SecurityContext.Account.Account}&webOrderNo={this.SN}}}");
            }

            // Markers become printer codes: "[%" turns bold on, "[[" turns big text on, and both
            // closers restore normal text. Then every remaining brace, including any in inserted
            // data, becomes a bracket.
            tempStr1 = tempStr1.Replace("[%", TicketPrinter.blodFont)
                .Replace("[[", TicketPrinter.bigFont)
                .Replace("%]", TicketPrinter.normalFont)
                .Replace("]]", TicketPrinter.normalFont)
                .Replace("{", "[")
                .Replace("}", "]");

            if (isUseByKitchenPrint)
            {
                // After conversion the invoice tag reads "#[电子发票]", and the QR text inserted here
                // keeps its braces.
                tempStr1 = tempStr1.Replace("#[电子发票]", $"#QRC{{{APIHelper.GetInvoiceApiUrl()}?account={SecurityContext.Account.Account}&webOrderNo={this.SN}}}");
            }

            return tempStr1;
        }

        /// <summary>
        /// Returns the text between the first two lines starting with "#item", without leading
        /// whitespace, or an empty string when there is no such pair.
        /// </summary>
        private string getValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            Regex regex = new Regex(@"(?<=(#item[\n\r]+)).*?(?=(#item[\n\r]+))", RegexOptions.Multiline | RegexOptions.Singleline);
            return regex.Match(value).Value.TrimStart();
        }

        /// <summary>
        /// Copies the lines back with their "\n" separators and adds "#{pNameExpansion}" after each
        /// product-name line's break. For example "#{商品名称}\n#{备注}" becomes
        /// "#{商品名称}\n#{pNameExpansion}#{备注}".
        /// </summary>
        private void checkIsUseExpanstion(StringBuilder sb, string content)
        {
            string[] lineItems = content.Split(new string[] { "\n" }, StringSplitOptions.None);
            string line = "";
            for (int i = 0, count = lineItems.Length; i < count; i++)
            {
                line = lineItems[i];
                if (line.Length > 0)
                {
                    sb.Append(line);
                }
                if (i < count - 1)
                {
                    sb.Append("\n");
                }
                if (line.IndexOf("#{商品名称}") > -1)
                {
                    sb.Append("#{pNameExpansion}");
                }
            }
        }

        private string caughtMiddle(string text, string beginValue, string endValue)
        {
            return StringHelper.CaughtMiddle(text, beginValue, endValue);
        }

        /// <summary>
        /// When the name spans lines, the first line is returned and the rest goes to
        /// pNameExpansion with a trailing "\n". A single line is padded to tS, and a tS of 0 or
        /// less leaves the name unchanged.
        /// </summary>
        private string getAutoNewLine(string pName, int tS, out string pNameExpansion)
        {
            if (tS > 0)
                pName = StringHelper.Insert(pName, tS, "\n", true);
            //通过字符串拆分数组判断是否会长度会换行
            var lineCount = pName.Split(new string[] { "\n" }, StringSplitOptions.None).Length;
            int t = 0;
            if (lineCount > 1)
            {
                t = pName.IndexOf("\n");
                pNameExpansion = pName.Substring(t + 1) + "\n";
                pName = pName.Substring(0, t);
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
        /// Replaces every "#item" block that starts at a line start, with both marker lines, by the
        /// content plus a platform newline.
        /// </summary>
        private string modifyValue(string value, string content)
        {
            Regex regex = new Regex("(?<itemTpl>^(#item[\r\n]+)(?<itemContentTpl>(?!#item[\r\n]+).+?)([\r\n]+#item[\r\n]+))", RegexOptions.Multiline | RegexOptions.Singleline);
            value = regex.Replace(value, content + Environment.NewLine);
            return value;
        }

        /// <summary>
        /// Example with minLen 4: "2" becomes "   2". For "12.50", one extra character and three
        /// spaces before the tag, one space is taken into the matched text, so the value replaces "
        /// #{单价}" and the columns to its right stay put. With exactly as many spaces as extra
        /// characters, nothing is adjusted.
        /// </summary>
        private string getAutoFilling(string text, Dictionary<string, string> kf, string value, string newValue, int minLen)
        {
            int nLen = StringHelper.GetStrLen(newValue);
            int absLen = 0;
            int rightSpace = 0;
            if (nLen < minLen)
            {
                absLen = minLen - nLen;
                while (absLen-- > 0)
                    newValue = " " + newValue;
            }
            else if (nLen > minLen)
            {
                string textBefor = "";
                if (caughtLeftSpace(text, value, out textBefor))
                {
                    rightSpace = textBefor.Length;
                    absLen = nLen - minLen;
                    if (rightSpace > absLen)
                    {
                        value = textBefor.Remove(absLen) + value;
                    }
                    else if (rightSpace == 0)
                    {
                        newValue = " " + newValue;
                    }
                    else if (rightSpace > 1)
                    {
                        value = textBefor.Remove(rightSpace - 1) + value;
                    }
                }
            }

            // The tag name for formatValue is taken from the matched text by dropping the spaces
            // taken in front of it, "#{" and the closing brace.
            return text.Replace(value, formatValue(kf, value.TrimStart(' ').Remove(0, 2).TrimEnd('}'), newValue));
        }

        /// <summary>
        /// Returns true whenever the tag is found, with resultText holding only the run of spaces
        /// directly before it, possibly empty; it returns false when the tag is absent.
        /// </summary>
        private bool caughtLeftSpace(string text, string value, out string resultText)
        {
            bool success = false;
            resultText = "";
            int index = text.IndexOf(value);
            if (index >= 0)
            {
                resultText = text.Substring(0, index);
                char[] charArr = resultText.ToCharArray();
                int h = charArr.Length - 1;
                resultText = "";
                for (int i = h; i >= 0; i--)
                {
                    if (charArr[i] != ' ') break;
                    resultText += " ";
                }
                success = true;
            }
            return success;
        }

        /// <summary>
        /// The label is padded to TicketPrintSize - 6, so the amount starts six columns from the
        /// right edge.
        /// </summary>
        private string FormatText(string preStr, string value)
        {
            return StringHelper.PadRight(preStr, @_.TicketPrintSize - 6, " ", true) + value;
        }

        /// <summary>
        /// Builds fixed sample lines directly without reading the template; only the cashier name
        /// and the times are live, and "#{分割线}" is left as literal text.
        /// </summary>
        internal string GetTestContent()
        {
            StringBuilder content = new StringBuilder();

            content.Append("6001" + "\r\n");
            content.Append(string.Format("收银员：{0}", Cashier.Current.Name) + "\r\n");
            content.Append("流水号：19052811270393830104" + "\r\n");
            content.Append("收货人：测试收货人" + "\r\n");
            content.Append("测试外卖平台" + "\r\n");
            content.Append("123456" + "\r\n");
            content.Append(string.Format("送达时间：{0}", DateTime.Now) + "\r\n");
            content.Append(string.Format("打印时间：{0}", DateTime.Now) + "\r\n");
            content.Append("测试商品信息" + "\r\n");
            content.Append("总数量：1" + "\r\n");
            content.Append("配送费：10" + "\r\n");
            content.Append("打包费：3" + "\r\n");
            content.Append("其他费用：1" + "\r\n");
            content.Append("付款方式：[[现金]]" + "\r\n");
            content.Append("合计金额：[[合计金额：24]]" + "\r\n");
            content.Append("#{分割线}" + "\r\n");
            content.Append("测试客户电话" + "\r\n");
            content.Append("测试客户地址" + "\r\n");
            content.Append("备注信息");

            return content.ToString();
        }
    }
}
