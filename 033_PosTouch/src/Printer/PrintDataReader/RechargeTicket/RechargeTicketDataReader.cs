/*
 * Supplies the member recharge ticket by implementing the text-template provider interfaces
 * directly, with no base reader. GetTemplate builds a fixed recharge layout. Pretreatment then
 * records the page width and swaps in the void layout when the model is flagged as deleted. Read
 * resolves each #{field} placeholder to a RechargeTicketPrintModel property and prints "无" for
 * anything blank. The remaining interface members are pass-throughs: they return null, an empty
 * CommonProperty, or the printer list unchanged.
 */
using System.Windows.Forms;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.Printer.PrintDataReader.RechargeTicket
{
    public class RechargeTicketDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        public Size PageSize { get; private set; }
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; private set; }
        /// <summary>
        /// Defaults to a 10-unit left and top margin, with zero right and bottom.
        /// </summary>
        public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

        /// <summary>
        /// Every printer is kept; no printer is filtered out for this ticket.
        /// </summary>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            return printers;
        }

        public CommonProperty GetCommonProperty(object model)
        {
            return new CommonProperty();
        }

        /// <summary>
        /// Null leaves the print quantity to the caller.
        /// </summary>
        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public List<string> GetSpecArrayRead()
        {
            return null;
        }

        public string GetTemplate()
        {
            return PrintTemplate(false);
        }

        /// <summary>
        /// isDelete changes the title, the time line and the amount line together with their
        /// placeholder names. Read maps each such pair, for example 充值时间 and 作废时间, to the same
        /// model property.
        /// </summary>
        private string PrintTemplate(bool isDelete)
        {
            StringBuilder tpl = new StringBuilder();
            tpl.AppendLine("  #{门店名称}");
            tpl.AppendLine("            " + (isDelete ? "会员充值作废" : "会员充值"));
            tpl.AppendLine("收银员：#{收银员}");
            tpl.AppendLine("导购员：#{导购员}");
            tpl.AppendLine(isDelete ? "作废时间：#{作废时间}" : "充值时间：#{充值时间}");
            tpl.AppendLine("-----------------------------------------------");
            tpl.AppendLine("会员卡号：#{会员卡号}");
            tpl.AppendLine("会员姓名：#{会员姓名}");
            tpl.AppendLine("-----------------------------------------------");
            tpl.AppendLine(isDelete ? "本次充值作废金额：#{本次充值作废金额}" : "本次充值金额：#{本次充值金额}");
            tpl.AppendLine("通用余额：#{通用余额}");
            tpl.AppendLine("持有积分：#{持有积分}");
            tpl.AppendLine("* 赠送明细：");
            tpl.AppendLine("#{赠送明细}");
            tpl.AppendLine("* 赠送优惠券明细：");
            tpl.AppendLine("#{赠送优惠券明细}");
            tpl.AppendLine("* 持有以下购物卡");
            tpl.AppendLine("#{持有以下购物卡}");

            return tpl.ToString();
        }

        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printers)
        {
            return null;
        }

        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            // Set on each call, with the width from GlobalProperty.TicketPrintSize and a height of
            // 0.
            PageSize = new Size(GlobalProperty.TicketPrintSize, 0);
            // The void layout replaces only a non-empty tpl; a null or empty tpl is returned
            // unchanged even for a deleted recharge.
            if (!string.IsNullOrEmpty(tpl))
            {
                if (model is RechargeTicketPrintModel && (model as RechargeTicketPrintModel).IsDelete)
                {
                    // This discards the incoming tpl entirely, so any edits the caller made to it
                    // do not reach the void ticket.
                    tpl = PrintTemplate(true);
                }
            }
            return tpl;
        }

        public string Read(object model, string field, string format = null, object source = null,
            IEnumerable sourceCollection = null)
        {
            string value = "";
            // Any other model type skips the lookup and falls through to the placeholder value.
            if (model is RechargeTicketPrintModel)
            {
                RechargeTicketPrintModel m = model as RechargeTicketPrintModel;
                if (m != null)
                    switch (field)
                    {
                        case "门店名称":
                            value = m.Company;
                            break;
                        case "收银员":
                            value = m.JobNumber;
                            break;
                        case "导购员":
                            value = m.GuidersNames;
                            break;
                        case "充值时间":
                        case "作废时间":
                            value = m.TradingTime;
                            break;
                        case "会员卡号":
                            value = m.CustomerNumber;
                            break;
                        case "会员姓名":
                            value = m.CustomerName;
                            break;
                        case "本次充值金额":
                        case "本次充值作废金额":
                            value = m.RechargeMoney;
                            break;
                        case "通用余额":
                            value = m.CustomerMoney;
                            break;
                        case "持有积分":
                            value = m.CustomerPoint;
                            break;
                        case "赠送明细":
                            value = m.GiftContent;
                            break;
                        case "赠送优惠券明细":
                            value = m.GiftCouponContent;
                            break;
                        case "持有以下购物卡":
                            value = m.ShoppingCardsContent;
                            break;
                        // An unknown field name leaves value empty, which later becomes "无".
                        default:
                            break;
                    }
            }

            // Null, empty or whitespace values print as "无". For example, a GuidersNames of "" or
            // " " shows "无" on the 导购员 line.
            value = string.IsNullOrWhiteSpace(value) ? "无" : value;

            return value;
        }

        /// <summary>
        /// The template uses no collections, so null is returned for any name.
        /// </summary>
        public IEnumerable ReadCollection(object model, string collectionName)
        {
            return null;
        }

        /// <summary>
        /// Totals are not tracked by this reader.
        /// </summary>
        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
        }
    }
}
