/*
 * Turns ticket data into receipt text: it counts item totals, builds a nutrient table, pads and
 * splits placeholder values, and fills a rich-text template with ticket, item and customer values.
 * getDriveContent loads the template into a rich text box and repeats the item row section once
 * per ticket item (found through getValue and swapped in by modifyValue). It then replaces the
 * header and footer placeholders one by one and returns the resulting rich text. The counting
 * helpers look up repositories from ObjectsContainer and query them for each item. SetTemplate
 * copies the ticket values onto the instance that GetTemplate hands out, usually one shared static
 * instance, and getDriveContent reads those values, so they must be set before the text is built.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain;
using PeltaLin.Infrastructure;
using System.Text;
using System.Text.RegularExpressions;
using System;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using System.Windows.Forms;
using PosTouch.DAL;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosCheckout;
using log4net;
using static PeltaLin.Domain.Objects.Ticket;
using PeltaLin.HostExtension.Objects;
using System.Linq;
using PeltaLin.Infrastructure.Helpers;

namespace PosTouch.P
{
    /// <summary>
    /// 小票对象
    /// </summary>
    partial class TicketTemp : BaseTemp
    {
        #region 方法区
        /// <summary>
        /// Adds up absolute item quantities, but a timing product counts as exactly one whatever
        /// its quantity. For example, quantities 2 and -3 plus a timing product of quantity 5 give
        /// 2 + 3 + 1 = 6.
        /// </summary>
        decimal GetTotalQty()
        {
            // Without an item list there is nothing to count, so the total is zero.
            if (null == ticketItems) 
            { 
                return 0m; 
            }
            decimal total_Num = 0m;
            // The repository is fetched once and reused for every item in the loop below.
            var timingProductService = ObjectsContainer.GetObject<IProductExtendedPropertyRepository>(false);
            foreach (var item in ticketItems)
            {
                if (timingProductService.GetTimingProduct(item.ProductUId) != null)
                {
                    total_Num += 1;
                    continue;
                }
                // A null quantity adds nothing, and returned items with negative quantities still
                // add to the count.
                total_Num += Math.Abs(item.Quantity ?? 0);
            }

            return total_Num;
        }

        /// <summary>
        /// Counts pieces for the receipt. An ordinary item adds its absolute quantity, while timing
        /// products, weighed products and barcode-scale products add one each. For example, an item
        /// of quantity 3 adds 3, and a weighed item of 2.5 adds 1.
        /// </summary>
        private decimal GetTotalCaseCount()
        {
            if (this.ticketItems == null) { return 0m; }
            decimal total_Num = 0m;
            var productService = ObjectsContainer.GetObject<IProductRepository>(false);
            var cateService = ObjectsContainer.GetObject<ICateRepository>(false);
            var timingProductService = ObjectsContainer.GetObject<IProductExtendedPropertyRepository>(false);
            foreach (var item in this.ticketItems)
            {
                // The common attributes decide below whether the item is a barcode-scale product;
                // a null result lets the item count by quantity.
                var productCommon = productService.GetProductCommonAttributeByProductUId(item.ProductUId);
                // Because && binds tighter than ||, the last condition reads as (attributes
                // present and not a barcode-scale product) or the category is marked for counting.
                // So a barcode-scale product whose category is counting still adds its quantity,
                // and a null category result converts to false.
                if (timingProductService.GetTimingProduct(item.ProductUId) == null 
                    && !productService.IsWeighProduct(item.ProductUId)
                    && (productCommon == null || (productCommon != null && productCommon.isBarcodeScale != 1 || Convert.ToBoolean(cateService.GetCateByProductUId(item.ProductUId)?.isCounting))))
                {
                    total_Num += Math.Abs(item.Quantity ?? 0);
                    continue;
                }
                // Reached for timing, weighed or non-counting barcode-scale items: each counts as
                // one piece.
                total_Num += 1;
            }
            return total_Num;
        }

        /// <summary>
        /// Maps a packing type to a weight unit. Only 2 gives the jin unit; 1, null and any other
        /// value fall back to kg.
        /// </summary>
        string GetPackingWeightUnit(int? type)
        {
            string result = string.Empty;
            switch (type)
            {
                case 1: result = "kg"; break;
                case 2: result = "斤"; break;
                default: result = "kg"; break;
            }
            return result;
        }
        /// <summary>
        /// 获取外卖码
        /// </summary>
        /// <returns></returns>
        private string GetWaimaiPrintCode()
        {
            // Stays empty when there is no web order number or no matching order is found.
            string waimaiCode = "";
            if (!string.IsNullOrEmpty(this.webOrderNo))
            {
                // Reuses the socket order already held by the ticket, and only loads it by web
                // order number when none is held.
                SocketOrder socketOrder = this.socketOrder ?? SocketOrderServiceBase.GetSocketOrderByOrderNo(this.webOrderNo);
                if (socketOrder != null)
                {
                    waimaiCode = ObjectsContainer.GetObject<IProductOrderServices>(false).GetWaiMaiCode(socketOrder);
                }
            }
            return waimaiCode;
        }

        /// <summary>
        /// 获取营养成分内容
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        private string getNutrientContent(string template)
        {
            // Multiplier that turns the ratio of amount to daily standard into a percentage.
            int em = 100;
            // The table is built only when the template contains the nutrient placeholder text;
            // otherwise nothing is printed.
            if (template.IndexOf("营养成分") < 0)
            {
                return "";
            }
            List<ProductNutrient> listPdNt = new List<ProductNutrient>();
            foreach (TicketItemTemp item in this.TicketItems)
            {
                foreach (var temp in ProductNutrientManager.GetProductNutrients(item.ProductUId))
                {
                    // Each nutrient row is scaled by the item's quantity before being collected.
                    // For example, 5 per unit times 3 items gives 15.
                    temp.CurrentQuantity = temp.Quantity * Convert.ToDecimal(item.Qty);
                    listPdNt.Add(temp);
                }

            }
            if (listPdNt.Count == 0)
            {
                return "";
            }
            StringBuilder result = new StringBuilder();
            // Width of the name column: the ticket width less 20 characters, which leaves room for
            // the 7-character amount, the 5-character unit and the 5-character percentage. For
            // example, a width of 48 gives a name column of 28.
            int nLen = GlobalProperty.TicketPrintSize - 20;
            ProductNutrient tempNut = null;

            // Rows for the same nutrient from different products are merged, and their scaled
            // amounts are summed.
            var data = (from s in listPdNt
                        group s by s.NutrientName
                        into g
                        select new
                        {
                            name = g.Key,
                            qty = g.Sum(T => T.CurrentQuantity)
                        });
            // The Express industry version prints different column headings; the columns
            // themselves are the same.
            if (PosClientContext.IndustryVersion == IndustryVersion.Express)
            {
                result.Append("用品成份".PadRight(nLen));
                result.Append("   数值".PadRight(5));
                result.AppendLine("单位");
            }
            else
            {
                result.Append("项目".PadRight(nLen));
                result.Append("   含量".PadRight(5));
                result.AppendLine("每日摄入量");
            }
            // The dashed rule is cut to this instance's TicketPrintSize, while the column width
            // above uses the global setting.
            result.AppendLine(StringHelper.SubStr("-----------------------------------------------", TicketPrintSize));
            foreach (var n in data)
            {
                // The first collected row with this name supplies the display name, the unit and
                // the daily standard for the merged line.
                tempNut = listPdNt.Find(T => T.NutrientName == n.name);
                result.Append(StringHelper.PadRight(tempNut.NutrientName, nLen));
                result.Append(n.qty.ToString().PadLeft(7));
                result.Append(StringHelper.PadRight(tempNut.PerUnitName, 5));
                // When a nutrient has no positive daily standard, the percentage column is left
                // off that line, which also avoids dividing by zero.
                if (tempNut.StandardQuantity > 0)
                {
                    // For example, a total of 30 against a standard of 60 gives 0.5 × 100 = 50,
                    // printed as "50%". Convert.ToInt32 rounds halves to even.
                    result.Append((Convert.ToInt32((n.qty / tempNut.StandardQuantity) * em) + "%").PadLeft(5));
                }

                result.AppendLine();
            }


            return result.ToString();
        }

        /// <summary>
        /// Copies the template line by line and appends the product-name expansion placeholder
        /// after every line that holds the product-name placeholder. Because the newline is written
        /// first, the expansion begins the next line. For example, "A#{商品名称}\nB" becomes
        /// "A#{商品名称}\n#{pNameExpansion}B".
        /// </summary>
        private void checkIsUseExpanstion(StringBuilder sb, string content)
        {
            string line = "";
            // The split is only on "\n", so any "\r" stays at the end of each line and is copied
            // back unchanged.
            string[] lines = content.Split(new string[] { "\n" }, StringSplitOptions.None);
            int lineCount = lines.Length;
            for (int i = 0; i < lineCount; i++)
            {
                line = lines[i];
                if (line.Length > 0)
                {
                    sb.Append(line);
                }
                // Newlines are restored between lines but not after the last one, so the line
                // count stays the same. If the product name is on the last line, the expansion
                // follows it on that same line.
                if (i < lineCount - 1)
                {
                    sb.Append("\n");
                }
                if (line.IndexOf("#{商品名称}") > -1)
                {
                    sb.Append("#{pNameExpansion}");
                }
            }

        }

        /// <summary>
        /// Splits a product name at width tS. The first line is returned and the rest goes into
        /// pNameExpansion with a trailing newline, so it can fill the expansion placeholder on the
        /// following line.
        /// </summary>
        private string getAutoNewLine(string pName, int tS, out string pNameExpansion)
        {
            if (tS > 0)
            {
                pName = StringHelper.Insert(pName, tS, "\n");
            }
            // The count of pieces is only used to tell whether a newline exists, whether it was
            // inserted above or was already in the name.
            int index = pName.Split(new string[] { "\n" }, StringSplitOptions.None).Length;
            int indexOf = 0;

            if (index > 1)
            {
                indexOf = pName.IndexOf("\n");
                // Only the first newline splits the name; any later newlines stay inside the
                // expansion text.
                pNameExpansion = pName.Substring(indexOf + 1) + "\n";
                pName = pName.Substring(0, indexOf);
            }
            else
            {
                pNameExpansion = "";
                if (tS > 0)
                {
                    // A name that fits on one line is padded to tS, so the columns after it keep
                    // their alignment.
                    pName = StringHelper.PadRight(pName, tS);
                }
            }
            return pName;
        }

        /// <summary>
        /// 对指定模板进行中文自动填充处理（比如字体大小超过14时自动在前面添加空格）
        /// </summary>
        /// <param name="text"></param>
        /// <param name="value"></param>
        /// <param name="newValue"></param>
        /// <param name="minLen"></param>
        /// <returns></returns>
        private string getAutoFilling(string text, Dictionary<string, string> kf, string value, string newValue, int minLen)
        {
            // Compares the printed width of the value with the width the column needs. When the
            // value is shorter, leading spaces fill the gap; when it is longer, spaces before the
            // placeholder in the template are used up instead.
            int valueLen = StringHelper.GetStrLen(newValue);
            int differ = 0;
            int haveLen = 0;
            if (valueLen < minLen)
            {
                differ = minLen - valueLen;
                // For example, a value of width 3 with minLen 5 gets two leading spaces.
                while (differ-- > 0)
                {
                    newValue = " " + newValue;
                }
            }
            else if (valueLen > minLen)
            {
                string leftSpaceStr = "";
                // Only the run of spaces directly before the first occurrence of the placeholder
                // is measured.
                if (caughtLeftSpace(text, value, out leftSpaceStr))//计算左边空格数量
                {
                    haveLen = leftSpaceStr.Length;
                    differ = valueLen - minLen;
                    if (haveLen > differ)
                    {
                        // Remove(differ) keeps differ spaces, and those are attached to the
                        // placeholder so the replacement swallows them. For example, with 4 spaces
                        // available and a value 2 wider than needed, 2 spaces are taken out of the
                        // template.
                        value = leftSpaceStr.Remove(differ) + value;
                    }
                    else if (haveLen == 0)
                    {
                        // With no spaces to give up, a single space is added before the value so
                        // it does not touch the text on its left.
                        newValue = " " + newValue;
                    }
                    else if (haveLen > 1)
                    {
                        // When there are fewer spaces than the overflow, all but one are consumed,
                        // which keeps one space as a separator. A single leading space is left as
                        // it is.
                        value = leftSpaceStr.Remove(haveLen - 1) + value;
                    }

                }
            }
            // The placeholder key is recovered by trimming leading spaces, then removing the two
            // leading characters and the closing braces from the matched text.
            return text.Replace(value, formatValue(kf, value.TrimStart(' ').Remove(0, 2).TrimEnd(new char[] { '}' }), newValue));
        }

        /// <summary>
        /// Thin wrapper that returns the text between the given begin and end markers, as
        /// StringHelper.CaughtMiddle finds it.
        /// </summary>
        private string caughtMiddle(string text, string beginValue, string endValue)
        {
            return StringHelper.CaughtMiddle(text, beginValue, endValue);
        }

        /// <summary>
        /// Returns true whenever the value occurs in the text, even with no spaces before it. The
        /// out string holds one space for each consecutive ' ' character just before the first
        /// match, and any other character, a tab included, ends the count.
        /// </summary>
        private bool caughtLeftSpace(string text, string value, out string resultText)
        {
            bool result = false;
            resultText = "";
            int index = text.IndexOf(value);
            if (index >= 0)
            {
                resultText = text.Substring(0, index);
                char[] chars = resultText.ToCharArray();
                int count = chars.Length - 1;
                resultText = "";
                for (int i = count; i >= 0; i--)
                {
                    if (chars[i] != ' ')
                    {
                        break;
                    }
                    resultText += " ";
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Fills the rich-text template and returns it. The item section is expanded first, so the
        /// ticket-level replacements below also reach any of those placeholders left in the item
        /// rows.
        /// </summary>
        string getDriveContent(string template)
        {
            string helpRTF = "";
            using (PosBar.RichTextBoxExtended tempRich2 = new PosBar.RichTextBoxExtended())
            {
                var UserConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);

                tempRich2.RichText = template;
                if (this.ticketItems != null)
                {
                    // The item row section of the template; when it is empty, or there are no
                    // ticket items, the template keeps its item section untouched.
                    string linesValue = getValue(template);

                    if (!string.IsNullOrEmpty(linesValue))
                    {
                        int startIndex = 0, endIndex = 0;
                        string beforeStr = "", laterStr = "";
                        // Text before the first '#' and after the last '}' is kept once, and only
                        // the span between them is repeated for each item.
                        startIndex = linesValue.IndexOf("#");
                        if (startIndex > 0)
                        {
                            beforeStr = linesValue.Substring(0, startIndex);
                        }
                        linesValue = linesValue.Substring(startIndex);
                        endIndex = linesValue.LastIndexOf("}") + 1;
                        if (endIndex > 0)
                        {
                            laterStr = linesValue.Substring(endIndex, linesValue.Length - endIndex);
                        }
                        linesValue = linesValue.Substring(0, endIndex);
                        if (!string.IsNullOrEmpty(linesValue))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(beforeStr);
                            int i = 0;
                            foreach (var item in this.TicketItems)
                            {
                                // Each item gets its own copy of the row with the item
                                // placeholders replaced. The name, price, discounted price and
                                // quantity are padded to fixed widths so the columns line up.
                                sb.Append(
                                    linesValue.Replace(tempRich2.HexParam("商品名称"), StringHelper.PadRight(item.ProductName ?? "", 13, " ", false))
                                    .Replace(tempRich2.HexParam("导购员"), item.Guider ?? "")
                                    .Replace(tempRich2.HexParam("导购员姓名"), item.Guider ?? "")
                                    .Replace(tempRich2.HexParam("导购员编号"), "")
                                    .Replace(tempRich2.HexParam("条码"), item.Barcode ?? "")
                                    .Replace(tempRich2.HexParam("单价"), StringHelper.PadRight(AppConvert.ToString(item.Price), 6, " ", false))
                                    .Replace(tempRich2.HexParam("会员价"), item.CustomerPrice > decimal.Zero ? AppConvert.ToString(item.CustomerPrice) : "")
                                    .Replace(tempRich2.HexParam("折扣"), item.Price == decimal.Zero ? "**" : AppConvert.ToString((item.FormatPromotionPrice() / item.Price) * 100) + "%")
                                    .Replace(tempRich2.HexParam("折后价"), StringHelper.PadRight(AppConvert.ToString(AppConvert.ToDecimal(item.FormatPromotionPrice())), 6, " ", false))
                                    .Replace(tempRich2.HexParam("数量"), StringHelper.PadRight(item.Quantity?.ToString("0.###") ?? "", 5, " ", false))
                                    .Replace(tempRich2.HexParam("小计"), item.GetAmount() ?? "")
                                    .Replace(tempRich2.HexParam("备注"), item.Remark ?? "")
                                    .Replace(tempRich2.HexParam("称重码"), item.IsBarcodeWeightProduct && item.TagWeighLogSns?.Any() == true ? string.Join(",", item.TagWeighLogSns) : "")
                                    .Replace(tempRich2.HexParam("规格"), item.Specs ?? "")
                                    .Replace(tempRich2.HexParam("商品规格"), item.Specs ?? "")
                                    .Replace(tempRich2.HexParam("单品备注"), item.ItemRemark ?? "")
                                    .Replace(tempRich2.HexParam("口味原价"), item.ProductAttributeOriginalPrices ?? "")
                                );
                                // The \par paragraph break goes between item rows but not after
                                // the last one.
                                if (++i < this.TicketItems.Count)
                                {
                                    sb.Append(@"\par");
                                }
                            }
                            sb.Append(laterStr);
                            // The generated rows take the place of the whole #item block in the
                            // rich text.
                            tempRich2.RichText = modifyValue(tempRich2.RichText, sb.ToString());
                        }
                    }
                }
                tempRich2.ReplaceText("店名", this.Title);
                tempRich2.ReplaceText("收银员姓名", this.Cashier.Name);
                tempRich2.ReplaceText("收银员工号", this.Cashier.JobNumber);
                tempRich2.ReplaceText("导购员", this.GuiderName ?? "无");
                tempRich2.ReplaceText("导购员姓名", this.GuiderName ?? "无");
                tempRich2.ReplaceText("导购员编号", this.GuiderNumber ?? "");
                tempRich2.ReplaceText("单据号", getSN(this.Sn));
                tempRich2.ReplaceText("单号", string.IsNullOrEmpty(this.WebOrderNo) ? getSN(this.Sn) : this.WebOrderNo);
                tempRich2.ReplaceText("网单流水号", this.WebOrderNo);
                tempRich2.ReplaceText("牌号", !string.IsNullOrEmpty(this.TabletNumber) ? this.TabletNumber : this.LineUP);
                tempRich2.ReplaceText("点送方式", string.IsNullOrEmpty(this.Deliver) ? "无" : this.Deliver);
                tempRich2.ReplaceText("支付方式", this.PayMethod);
                tempRich2.ReplaceText("支付方式券售价", this.payMethodForSellingPrice);
                // The order time shown is the hang time when there is one, otherwise the creation
                // date, otherwise the current time.
                DateTime orderDatetime = DateTime.Now;
                if (this.HangOrderTime != null)
                {
                    orderDatetime = (DateTime)this.HangOrderTime;
                }
                else if (this.CreateDate != null)
                {
                    orderDatetime = createDate.Value;
                }
                tempRich2.ReplaceText("下单时间", orderDatetime.ToString("yyyy-MM-dd HH:mm:ss"));

                tempRich2.ReplaceText("就餐人数", this.PeopleQty <= 0 ? "无" : this.PeopleQty.ToString());
                // Minutes elapsed since the ticket was created, with one decimal place; 0.0 when
                // there is no creation date.
                tempRich2.ReplaceText("就餐时长", ((DateTime.Now - (this.CreateDate ?? DateTime.Now)).TotalMinutes).ToString("f1") + "分钟");
                tempRich2.ReplaceText("总计", AppConvert.ToString(this.TotalAmount));
                tempRich2.ReplaceText("总数", this.TotalQty.ToString());
                tempRich2.ReplaceText("总件数", this.TotalCase.ToString("0.###"));
                tempRich2.ReplaceText("应收", this.DiscountTotalAmount.ToString());
                tempRich2.ReplaceText("整单折扣", AppConvert.ToString(this.TotalDicount) + "%");
                tempRich2.ReplaceText("节省金额", AppConvert.ToString(this.SaveAmount));
                tempRich2.ReplaceText("优惠金额含四舍五入金额", AppConvert.ToString(this.DiscountAmountWithRounding));
                tempRich2.ReplaceText("优惠金额不含四舍五入金额", AppConvert.ToString(this.DiscountAmountNoWithRounding));
                tempRich2.ReplaceText("四舍五入金额", AppConvert.ToString(this.DiscountAmountRounding));
                tempRich2.ReplaceText("实收", this.Receivable);
                tempRich2.ReplaceText("找零", this.KeepChange);
                tempRich2.ReplaceText("备注", StringHelper.FilterPrintContent(this.EndNote));
                // Return, refund and reverse-checkout tickets, and tickets with a zero total, show
                // "-" for the outstanding amount instead of a figure.
                if (Title == "退货小票" || Title.StartsWith("*退货小票*") || Title == "反结账单据" || Title.StartsWith("*反结账单据*") || Title.EndsWith("(退)") || Title.EndsWith("退款小票") || this.TotalAmount == decimal.Zero)
                {
                    tempRich2.ReplaceText("本单欠款", "-");
                }
                else
                {
                    tempRich2.ReplaceText("本单欠款", AppConvert.ToString(Math.Abs(this.CreditAmount)));
                }
                tempRich2.ReplaceText("本单欠款", AppConvert.ToString(Math.Abs(this.CreditAmount)));
                // The tax and service fee placeholders are replaced only when the amount is
                // present and above zero.
                if (this.TaxFee != null && this.TaxFee > decimal.Zero)
                {
                    tempRich2.ReplaceText("税费", this.TaxFee.Value.ToString());
                }

                if (this.ServiceFee != null && this.ServiceFee > decimal.Zero)
                {
                    tempRich2.ReplaceText("服务费", this.ServiceFee.Value.ToString());
                }

                // Only a customer with a positive UId counts as a member here; otherwise the
                // member placeholders are cleared in the else branch.
                if (this.Customer != null && this.Customer.UId > 0)
                {
                    string hidenNumber = this.Customer.Number;
                    // The member number is masked only when the phone-hiding setting is "1".
                    if (UserConfigRepository.EqualsValue(UserConfigKeys.Hidden_Customer_Phone, "1"))
                    {
                        hidenNumber = HideInfoHelper.HideSensitiveInfo(hidenNumber, 0, 3);
                    }
                    string name = this.Customer.Name;
                    if (UserConfigRepository.EqualsValue(UserConfigKeys.Hidden_Sensitive_Data, "1") && !string.IsNullOrEmpty(name))
                    {
                        // When the sensitive-data setting is "1", only a name that is exactly 11
                        // characters long is masked.
                        name = name.Length == 11 ? HideInfoHelper.HideSensitiveInfo(name, 3, 4, false) : name;
                    }
                    string tel = this.Customer.Tel;
                    if (UserConfigRepository.EqualsValue(UserConfigKeys.Hidden_Sensitive_Data, "1"))
                    {
                        tel = HideInfoHelper.HideSensitiveInfo(tel, 3, 4, false);
                    }
                    tempRich2.ReplaceText("会员姓名", "会员：" + name);
                    tempRich2.ReplaceText("会员号", hidenNumber);
                    tempRich2.ReplaceText("会员等级", this.Customer.CustomerCategory.name == string.Empty ? "-" : this.Customer.CustomerCategory.name);
                    tempRich2.ReplaceText("余额", "余额：" + AppConvert.ToString(this.Customer.Money));
                    tempRich2.ReplaceText("积分", "积分：" + AppConvert.ToString(this.Customer.Point));
                    tempRich2.ReplaceText("Point", "Point：" + AppConvert.ToString(this.Customer.Point));
                    tempRich2.ReplaceText("电话", "电话：" + tel);
                    tempRich2.ReplaceText("地址", "地址：" + this.Customer.Address);
                }
                else
                {
                    tempRich2.ReplaceText("会员姓名", "");
                    tempRich2.ReplaceText("会员号", "");
                    tempRich2.ReplaceText("会员等级", "");
                    tempRich2.ReplaceText("等级：", "");
                    tempRich2.ReplaceText("余额", "");
                    tempRich2.ReplaceText("积分", "");
                    tempRich2.ReplaceText("Point", "");
                }


                // Invoice title and tax number come from the web order only when it is marked as
                // invoiced (value 1); otherwise both placeholders are cleared.
                if (this.socketOrder != null && this.socketOrder.HasInvoiced == 1)
                {
                    tempRich2.ReplaceText("网单发票抬头", this.socketOrder.InvoiceTitle);
                    tempRich2.ReplaceText("网单发票税号", this.socketOrder.TaxpayerId);
                }
                else
                {
                    tempRich2.ReplaceText("网单发票抬头", "");
                    tempRich2.ReplaceText("网单发票税号", "");
                }
                helpRTF = tempRich2.RichText;
            }
            return helpRTF;
        }

        /// <summary>
        /// Replaces every block that starts and ends with a line holding only "#item" with the
        /// generated content plus a newline; the marker lines are removed too. Multiline lets ^
        /// match at line starts, Singleline lets the content span lines, and the lazy match stops
        /// at the first closing marker.
        /// </summary>
        private string modifyValue(string value, string content)
        {
            Regex r = new Regex(@"(?<itemTpl>^(#item[\r\n]+)(?<itemContentTpl>(?!#item[\r\n]+).+?)([\r\n]+#item[\r\n]+))", RegexOptions.Multiline | RegexOptions.Singleline);
            value = r.Replace(value, content + Environment.NewLine);
            return value;
        }
        #endregion

        #region 外部方法
        /// <summary>
        /// One static object shared by every TicketTemp instance, available as a lock target.
        /// </summary>
        internal static object PrintLock = new object();

        internal bool SetTemplate(PeltaLin.Domain.Objects.Cashier cashier, PeltaLin.Domain.Objects.Customer customer, decimal discountTotalAmount, string deliver, string endNote, string keepChange, string lineUp, string receivable, string sn, string title, decimal totalAmount, decimal totalDicount, decimal totalQty, decimal saveAmount, int ticketPrintSize, string payMethod, decimal? taxFee, decimal? serviceFee, DateTime createTime, DateTime? reservationTime, decimal customerPoint, decimal discountAmountWithRounding, decimal discountAmountNoWithRounding, decimal discountAmountRounding, List<TicketPayment> payments)
        {
            if (this != null)
            {
                this.Cashier = cashier;
                this.Customer = customer;
                this.DiscountTotalAmount = discountTotalAmount;
                this.Deliver = deliver;
                this.EndNote = endNote;
                this.KeepChange = keepChange;
                this.LineUP = lineUp;
                decimal res = 0;
                // Receivable text that parses as a number is normalized through
                // AppConvert.ToDecimal with 1000; any other text is stored as it is.
                if (decimal.TryParse(receivable, out res))
                {
                    this.Receivable = AppConvert.ToDecimal(res, 1000).ToString();
                }
                else
                {
                    this.Receivable = receivable;
                }
                this.SaveAmount = saveAmount;
                this.Sn = sn;
                this.Title = title;
                this.TotalAmount = totalAmount;
                this.TotalDicount = totalDicount;
                this.TicketPrintSize = ticketPrintSize;
                this.PayMethod = payMethod;
                this.TaxFee = taxFee;
                this.ServiceFee = serviceFee;
                this.CreateDate = createTime;
                this.ReservationTime = reservationTime;
                this.CustomerPoint = customerPoint; //积分
                this.DiscountAmountRounding = discountAmountRounding;
                this.DiscountAmountWithRounding = discountAmountWithRounding;   //优惠金额(含四舍五入金额)
                this.DiscountAmountNoWithRounding = discountAmountNoWithRounding;  //优惠金额(不含四舍五入金额)
                this.Payments = payments; //支付方式集合
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shared template instance, created on the first call to GetTemplate.
        /// </summary>
        static TicketTemp tTemplate = null;
        /// <summary>
        /// Normally returns the shared instance, creating it the first time. Passing true returns a
        /// new instance that is not stored, so its values do not affect the shared one.
        /// </summary>
        internal static TicketTemp GetTemplate(bool isNewAndDisableTemp = false)
        {
            if (isNewAndDisableTemp)
            {
                return new TicketTemp();
            }
            if (tTemplate == null)
            {
                tTemplate = new TicketTemp();
            }
            return tTemplate;
        }
        #endregion
    }
}
