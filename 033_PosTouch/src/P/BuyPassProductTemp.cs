/*
 * Builds the receipt for buying pass cards. It lists the purchase header, one line per bought card
 * and, for a member, their balance and the cards they hold. GetDriveContext and GetCurrentContext
 * differ only in how the title is rendered, and both share getContext for the body. Both return an
 * empty string when Cashier is null, since the body reads the cashier's name.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PosTouch.P
{
    internal partial class BuyPassProductTemp : BaseTemp
    {
        /// <summary>
        /// 优惠导购
        /// </summary>
        public Guider Guider { get; set; }

        /// <summary>
        /// 业绩导购
        /// </summary>
        public SaleGuider SaleGuider { get; set; }

        /// <summary>
        /// 购买时间
        /// </summary>
        public DateTime? BuyDatetime { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayMethod { get; set; }

        /// <summary>
        /// 购买的上下文内容
        /// </summary>
        public List<BuyContext> BuyContexts { get; set; }

        /// <summary>
        /// Plain-text title marked with a star, without the printer font commands used by
        /// GetCurrentContext.
        /// </summary>
        internal override string GetDriveContext()
        {
            String context = "";
            if (Cashier != null)
            {
                context += "★ " + Title + "\n";
                context += getContext();
            }
            return context;
        }

        internal override string GetCurrentContext()
        {
            String context = "";
            if (Cashier != null)
            {
                context += TicketPrinter.blodFont;
                // The title is centred within half the ticket width between the bold and normal
                // font commands.
                context += StringHelper.PushCenter(Title, GlobalProperty.TicketPrintSize / 2) + "\n";
                context += TicketPrinter.normalFont;
                context += getContext();
            }
            return context;
        }

        private string getContext()
        {
            var content = new StringBuilder();
            content.AppendLine("门店：" + SecurityContext.Account.Company);
            content.AppendLine("收银员：" + Cashier.Name + "（" + Cashier.JobNumber + ")");
            // The discount guider takes precedence; the sales guider is printed only when no
            // discount guider is set.
            if(this.Guider != null)
            {
                content.AppendLine("导购员：" + this.Guider.Name + "（" + Guider.JobNumber + ")");
            }
            else if (this.SaleGuider != null)
            {
                content.AppendLine("导购员：" + this.SaleGuider.GuiderName + "（" + SaleGuider.GuiderJobNumber + ")");
            }
            // A missing purchase time falls back to the moment of printing.
            content.AppendLine("购买时间：" + ((BuyDatetime ?? DateTime.Now)).ToString("yyyy-MM-dd HH:mm:ss"));
            content.AppendLine("支付方式：" + this.PayMethod);
            // The name column takes the ticket width minus 22 characters, leaving room for the
            // times, quantity and price columns.
            content.AppendLine(StringHelper.PadRight("次卡名称", GlobalProperty.TicketPrintSize - 22, " ", true) + "次数   数量   价格");

            if (BuyContexts != null)
            {
                foreach (var vc in BuyContexts)
                {
                    var t = StringHelper.PadRight(vc.Times + "次 ", 7, " ", true);
                    // A pass product with TimeLimitable 0 has no usage limit, so the times column
                    // shows the unlimited text. When CustomerPassproduct or its pass product is
                    // null, the comparison is false and Times is printed.
                    if (vc.CustomerPassproduct?.BelongPassProduct?.TimeLimitable == 0)
                    {
                        t = StringHelper.PadRight("无限制", 7, " ", true);
                    }
                    content.AppendLine(
                        StringHelper.PadRight(vc.Name, GlobalProperty.TicketPrintSize - 22, " ", true)
                        + t
                        + StringHelper.PadRight(vc.Qty, 7, " ", true)
                        + vc.Price
                    );
                }
            }
            if (Customer != null)
            {
                var halfSize = GlobalProperty.TicketPrintSize / 2;
                // The fixed dash line is cut to the ticket width to form a divider.
                content.AppendLine(StringHelper.SubStr("-----------------------------------------------", GlobalProperty.TicketPrintSize, "", true));
                content.AppendLine("会员信息");
                content.Append("姓名：");
                content.Append(StringHelper.PadRight(Customer.Name, halfSize, " ", true));
                content.Append("卡号：");
                content.AppendLine(Customer.Number);
                content.Append("余额：");
                content.Append(StringHelper.PadRight(Customer.Money.ToString(), halfSize, " ", true));
                content.Append("积分：");
                content.AppendLine(Customer.Point.ToString());
                // The customer's held pass cards are fetched from the service while the receipt is
                // built. A null result skips the whole section.
                var customerPassProducts = CustomerPassProductService.GetAllPassProductOfCustomer(Customer.UId, true);
                if (customerPassProducts != null)
                {
                    content.AppendLine("持有可用次卡：");
                    foreach (var vc in customerPassProducts)
                    {
                        content.Append(vc.BelongPassProduct.Description);
                        if (vc.BelongPassProduct.TimeLimitable == 0)
                        {
                            content.Append(" 不限次数");
                        }
                        else
                        {
                            content.Append(" 剩余:" + vc.AvailableTimes);
                            content.Append("次");
                        }

                        // The card's own expiry date wins. The pass product's limit end date is
                        // used only when the card has none.
                        if (vc.ExpireDate != null)
                        {
                            content.AppendFormat(",将于{0}过期", vc.ExpireDate.Value.ToString("yy-MM-dd"));
                        }
                        else if (vc.BelongPassProduct.limitEndDateTime != null)
                        {
                            content.AppendFormat(",将于{0}过期", vc.BelongPassProduct.limitEndDateTime.Value.ToString("yy-MM-dd"));
                        }
                        content.AppendLine();
                    }
                }
            }

            content.AppendLine();
            content.AppendLine();
            var str = content.ToString();
            // For one specific application edition a card-type word is swapped in the finished
            // text.
            if (PeltaLin.Domain.Objects.PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix") {
            str = str.Replace("预付卡", "集团卡");}
            return str;
        }

        /// <summary>
        /// One purchased card line. Its values are pre-formatted strings that are printed as given.
        /// </summary>
        public class BuyContext
        {
            public BuyContext(String name, String times, String qty, String price)
            {
                this.Name = name;
                this.Times = times;
                this.Qty = qty;
                this.Price = price;
            }

            public String Name { get; set; }

            public String Times { get; set; }

            public String Qty { get; set; }

            public String Price { get; set; }

            /// <summary>
            /// Optional; when set, its pass product decides whether the times column shows the
            /// unlimited text.
            /// </summary>
            public CustomerPassProduct CustomerPassproduct { get; set; }
        }

    }
}
