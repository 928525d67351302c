/*
 * Builds a plain-text delivery order receipt. The text holds the cashier and print time, the item
 * rows collected in Contents, quantity and amount totals, an optional member block and an optional
 * end note. A caller gets an instance from the static GetTemplate or fills one with SetTemplate,
 * appends rows with AddContent, and then reads the text from GetCurrentContext or GetDriveContext.
 * The static tTemplate keeps the instance most recently made by the static GetTemplate, and
 * ClearTemplate resets it to null.
 */
namespace PosTouch.P
{
	using System;
    using System.Linq;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using System.Drawing;

	internal class DeliveryOrderTemp : BaseTemp
	{
        private static DeliveryOrderTemp tTemplate = null;

        private decimal totalAmount; //总价
        private decimal qty; //数量
        private int ticketPrintSize; //小票大小

        private DeliveryOrderTemp() { }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; }
        }

        public decimal Qty
        {
            get { return qty; }
            set { qty = value; }
        }

        public int TicketPrintSize
        {
            get { return ticketPrintSize; }
            set { ticketPrintSize = value; }
        }

        internal override bool ClearTemplate()
        {
            tTemplate = null;
            return true;
        }

        /// <summary>
        /// The driver receives exactly the same text as GetCurrentContext.
        /// </summary>
        internal override string GetDriveContext()
        {
            return GetCurrentContext();

        }

        internal override string GetCurrentContext()
        {
            string context = "";
            context = "收银员：" + Cashier.Name + "（" + Cashier.JobNumber + ")" + "\n";
            context += "打印时间：" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n";
            // Separators are the dash string cut to this instance's TicketPrintSize, while the
            // column header and total line below pad to GlobalProperty.TicketPrintSize instead.
            context += StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, "");
            context += "\n";

            // Subtracting 14 leaves room for the price and quantity headings, matching the price
            // column that AddContent starts at printSize minus 14.
            context += StringHelper.PadRight("商品名称", GlobalProperty.TicketPrintSize - 14) + "单价     数量\n";
            // Each entry of Contents may already span several lines (name, price row, remark), and
            // they are joined with single newlines.
            context += string.Join("\n", Contents.ToArray());
            context += '\n';
            context += StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, "");
            context += "\n";
            context += StringHelper.PadRight("总件数：" + Qty, GlobalProperty.TicketPrintSize - 16);
            context += "   总计：" + this.TotalAmount + "\n";

            // 打印会员信息
            if (Customer != null && Customer.UId != 0)
            {
                context += StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, "");
                context += "\n";
                context += "会员:" + Customer.Name + "\n";
                context += StringHelper.PadRight("余额:" + AppConvert.ToString(Customer.Money, 100), 18) + " 积分:" + AppConvert.ToString(Customer.Point, 100) + "\n";
            }

            // A null, empty or whitespace-only end note is treated as absent, leaving just a
            // trailing blank line.
            if (!string.IsNullOrWhiteSpace(EndNote))
            {
                context += StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, "");
                context += "\n";
                context += EndNote + "\n";
            }
            else
            {
                context += "\n";
            }
            return context;
        }

        internal string AddContent(string pName, decimal price, decimal quantity, string remark, int printSize)
        {
            // A print size of 19 or less yields an empty string and adds nothing to Contents.
            string res = ""; if (printSize <= 19)
            { return res; }
            res = pName + '\n';
            // For price 12.5 and printSize 32, "12.5" is padded right to 10 characters and then
            // left to 28. The price therefore starts at column 18, and the quantity follows at
            // column 28.
            res += price.ToString().PadRight(10).PadLeft(printSize - 4) + quantity.ToString();
            if (!string.IsNullOrEmpty(remark))
            {
                res += "\n" + "备注：" + remark;
            }
            Contents.Add(res);
            return res;
        }

        internal bool SetTemplate(Cashier cashier,
                                Customer customer,
                                string endNote,
                                decimal quantity,
                                string title,
                                decimal totalAmount,
                                int ticketPrintSize)
        {
            if (this == null)
            {
                return false;
            }
            this.Cashier = cashier; //收银员
            this.Customer = customer; //客户
            this.EndNote = endNote; //尾注
            this.Qty = quantity;

            // The title is stored already centred to the given width.
            this.Title = StringHelper.PushCenter(title, ticketPrintSize);
            this.TotalAmount = totalAmount;

            this.TicketPrintSize = ticketPrintSize; //小票大小
            return true;
        }

        /// <summary>
        /// This instance overload returns a new, empty-field template and leaves tTemplate
        /// unchanged.
        /// </summary>
        internal DeliveryOrderTemp GetTemplate()
        {
            return new DeliveryOrderTemp();
        }

        internal static DeliveryOrderTemp GetTemplate(Cashier cashier,
                                Customer customer,
                                string endNote,
                                decimal quantity,
                                string title,
                                decimal totalAmount,
                                int ticketPrintSize)
        {
            // Every call replaces tTemplate with a new instance, so only the latest template stays
            // reachable through the static field.
            tTemplate = new DeliveryOrderTemp();

            tTemplate.Cashier = cashier; //收银员
            tTemplate.Customer = customer; //客户
            tTemplate.EndNote = endNote; //尾注
            tTemplate.Qty = quantity;

            tTemplate.Title = StringHelper.PushCenter(title, ticketPrintSize);
            tTemplate.TotalAmount = totalAmount;

            tTemplate.TicketPrintSize = ticketPrintSize; //小票大小
            return tTemplate;
        }
	}
}
