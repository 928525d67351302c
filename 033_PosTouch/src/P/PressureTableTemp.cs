/*
 * Lays out a plain-text pressure-table slip. The slip has a header with cashier, plate number,
 * delivery mode and print time, then a column header and item rows, totals, optional member
 * balance and points, the end note, and a fixed reminder that it is not a checkout receipt. A
 * single static instance is created by GetTemplate, optionally filled by SetTemplate, fed one row
 * per item through AddContent, then rendered by GetCurrentContext.
 */
using System;
using System.Linq;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;
using PeltaLin.UIKit;

namespace PosTouch.P
{
    class PressureTableTemp : BaseTemp
    {
        /// <summary>
        /// Shared static slot; every GetTemplate call replaces it with a fresh instance and
        /// ClearTemplate sets it to null.
        /// </summary>
        private static PressureTableTemp tTemplate;
        private string lineUP; //牌照号
        private string deliver; //配送方式
        private decimal totalAmount;//总计
        private decimal qty;//商品总数量
        //小票打印的宽度
        private int ticketPrintSize;

        /// <summary>
        /// Private, so instances come only from the GetTemplate overloads.
        /// </summary>
        private PressureTableTemp()
        {
        }

        public string LineUP
        {
            set { lineUP = value; }
            get { return lineUP; }
        }
        public string Deliver
        {
            set { deliver = value; }
            get { return deliver; }
        }
        public decimal TotalAmount
        {
            set { totalAmount = value; }
            get { return totalAmount; }
        }
        public decimal Qty
        {
            set { qty = value; }
            get { return qty; }
        }
        public int TicketPrintSize
        {
            set { ticketPrintSize = value; }
            get { return ticketPrintSize; }
        }

        /// <summary>
        /// Only drops the static reference; an instance already held by a caller keeps its
        /// contents.
        /// </summary>
        internal override bool ClearTemplate()
        {
            tTemplate = null;
            return true;
        }

        /// <summary>
        /// 获得当前要绘制的上下文信息
        /// </summary>
        /// <returns></returns>
        internal override string GetDriveContext()
        {
            return this.GetCurrentContext();
        }

        /// <summary>
        /// 获取当前模板属性下的上下文信息
        /// </summary>
        /// <returns></returns>
        internal override string GetCurrentContext()
        {
            string context = "";
            
            // With no cashier the slip starts directly at the plate number or print time.
            if ( Cashier!=null)
            {
                context = "收银员：" + Cashier.Name + "（" + Cashier.JobNumber + ")\n";

            }
            if (!string.IsNullOrEmpty(LineUP))
            {
                context = context + "牌号：" + LineUP + "\n";
            }

            if (!string.IsNullOrEmpty(Deliver))
            {
                context = context + "点送方式：" + Deliver + "\n";
            }

            //打印时间
            context = context + "打印时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n";

            //参考图
            //-----------------------------------------------
            //商品名称      单价   数量
            //鸳滴黑猪肉2     6.00     1

            context = context + StringHelper.SubStr("-----------------------------------------------",TicketPrintSize,"",true) + "\n";
            // The header and total lines pad against GlobalProperty.TicketPrintSize, while
            // separators use this instance's TicketPrintSize. E.g. a global width of 48 leaves 34
            // columns for the name.
            context = context + StringHelper.PadRight("商品名称", GlobalProperty.TicketPrintSize-14, " ", true) + "单价   数量\n";
            
            //添加小票内容
            context = context + String.Join("\n", this.Contents.ToArray()) + "\n";

            context = context + StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, "", true) + "\n";
            // The item count is padded to width minus 16 so "总计" lines up after it; e.g. width 48
            // gives 32.
            context += StringHelper.PadRight("总件数：" + Qty, GlobalProperty.TicketPrintSize - 16, " ", true) + "   总计：" + TotalAmount + "\n";

            // The member section appears only for a customer with a non-zero UId.
            if ((Customer != null) && (Customer.UId != 0))
            {
                context = context + StringHelper.SubStr("-----------------------------------------------",TicketPrintSize,"",true) + "\n";
                context = context + "会员:" + Customer.Name + "\n";
                context = context + StringHelper.PadRight("余额:" + AppConvert.ToString(Customer.Money,100), 18, " ", true) + " 积分:" + AppConvert.ToString(Customer.Point,100) + "\n";
            }

            if (!string.IsNullOrEmpty(EndNote))
            {
                context = context + EndNote + "\n";
            }

            //备注:注意:此单不作为结账小票用
            context+="注意：此单不作为结账小票用\n";
            context += "\n";

            return context;
        }

        /// <summary>
        /// 增加新的内容到小票中
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="price"></param>
        /// <param name="quantity"></param>
        /// <param name="remark"></param>
        /// <param name="printSize"></param>
        /// <returns></returns>
        internal string AddContent(string pName, decimal price, decimal quantity, string remark, int printSize)
        {
            //名称长度为18个汉字或36个字母
            //小票的总宽度为48

            string content = "";
            // Nothing is added and an empty string is returned when printSize is 19 or less.
            if(printSize>19)
            {
                //如果名字长度大于18，则进行截取
                pName= StringHelper.Insert(pName, (printSize-18), "\n", true);

                if(pName.Split(new string[] { "\n" }, StringSplitOptions.None).Length > 1)
                {
                    // For a wrapped name, price and quantity are inserted before the first line
                    // break so they stay on the name's first line. The price is padded left to 9
                    // and right to 12.
                    content = pName.Insert(pName.IndexOf("\n"),price.ToString().PadLeft(9).PadRight(12)+ quantity.ToString());
                }
                else
                {
                    // An unwrapped name is padded to printSize - 16 (32 for 48), followed by the
                    // price padded to 7 and 10 and then the quantity.
                    pName = StringHelper.PadRight(pName, (printSize - 16), " ", true);
                    content = pName + price.ToString().PadLeft(7).PadRight(10) + quantity.ToString();
                }

                if (!string.IsNullOrEmpty(remark)) {
                    content += "\n备注：" + remark;
                }
                this.Contents.Add(content);
            }
            return content;
        }

        /// <summary>
        /// Fills the current instance and always reports true. Unlike the GetTemplate overload, it
        /// also merges an optional remark into the end note.
        /// </summary>
        internal bool SetTemplate(Cashier cashier, Customer customer, string endNote, string lineUp, decimal quantity, string title, decimal totalAmount, int ticketPrintSize,string remark)
        {
            var result = false;
            if (this != null)
            {
                this.Cashier = cashier;
                this.Customer = customer;
                this.Deliver = deliver;
                this.EndNote = endNote;
                this.LineUP = lineUp;
                this.Qty = quantity;
                // The title is centred to the slip width passed in, not to the global width.
                this.Title = StringHelper.PushCenter(title, ticketPrintSize);
                this.TotalAmount = totalAmount;
                this.TicketPrintSize = ticketPrintSize;
                // The remark, if any, is appended to the endNote assigned above.
                this.EndNote = string.IsNullOrEmpty(remark) ? endNote : (string.IsNullOrEmpty(endNote) ? remark : endNote + "\n" + remark);

                result =true;
            }
            return result;
        }

        internal static PressureTableTemp GetTemplate()
        {
            // A new empty instance is created on each call, discarding any rows added to the
            // previous one.
            tTemplate = new PressureTableTemp();

            return tTemplate;
        }

        /// <summary>
        /// Fills the same fields as SetTemplate except the delivery mode and the remark.
        /// </summary>
        internal static PressureTableTemp GetTemplate(Cashier cashier, Customer customer, string endNote, string lineUp, decimal quantity, string title, decimal totalAmount, int ticketPrintSize)
        {
            tTemplate = new PressureTableTemp();
            tTemplate.Cashier = cashier;
            tTemplate.Customer = customer;
            tTemplate.EndNote = endNote;
            tTemplate.LineUP = lineUp;
            tTemplate.Qty = quantity;
            tTemplate.Title = StringHelper.PushCenter(title, ticketPrintSize);
            tTemplate.TotalAmount = totalAmount;
            tTemplate.TicketPrintSize = ticketPrintSize;

            return tTemplate;
        }
    }
}
