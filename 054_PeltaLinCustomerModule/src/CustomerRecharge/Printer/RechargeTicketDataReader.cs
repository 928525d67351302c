/*
 * Builds the print template for a member recharge ticket. The template size comes from the client
 * printer size when one is set, and otherwise from the user's selected ticket width (58, 80 or
 * 110, falling back to 80). OnGetTemplate returns the saved template for that size when its
 * JsonData is not blank. Otherwise it builds a default text that holds a "[#待生效金额模板#]"
 * placeholder. OnCheckTemplate then replaces that placeholder to suit the RechargeTicketTemplate
 * model (refund, delayed-effect or normal recharge) and can append a QR code block, so the default
 * text must keep the placeholder intact.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;
using System.Text;

namespace PeltaLin.CustomerModule.CustomerRecharge.Printer
{
    internal class RechargeTicketDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// Returns null only when no size resolves. Otherwise it asks the user option repository
        /// for the recharge template of that size, passing no print type.
        /// </summary>
        private static PrintTemplate GetNewTemplate()
        {
            var templateSize = GetTemplateSize();
            if (templateSize == null)
            {
                return null;
            }
            var userOptionRepsoitory = ObjectsContainer.GetObject<IUserOptionRepository>();
            return userOptionRepsoitory.GetNewTemplate(printType: null, type: PrintTemplateType.会员充值, size: templateSize.Value);
        }

        /// <summary>
        /// A client printer size takes priority over the stored option. From the option, 58, 80 and
        /// 110 map to the matching ticket size. Any other value, a missing option or no selection
        /// all give Ticket80, so this branch never returns null.
        /// </summary>
        private static PrintTemplateSize? GetTemplateSize()
        {
            if (TagTicketDataReader.ClientPrinterSize != null)
            {
                return TagTicketDataReader.GetPrintTemplateSize(TagTicketDataReader.ClientPrinterSize.GetValueOrDefault());
            }
            else
            {
                var option = ObjectsContainer.GetObject<IUserOptionRepository>().Get();
                var selectedTicketPrinterSize = option?.SelectedTicketPrinterTemplate;
                if (selectedTicketPrinterSize != null)
                {
                    switch (selectedTicketPrinterSize.Value)
                    {
                        case 58:
                            return PrintTemplateSize.Ticket58;
                        case 80:
                            return PrintTemplateSize.Ticket80;
                        case 110:
                            return PrintTemplateSize.Ticket110;
                    }
                }
                return PrintTemplateSize.Ticket80;
            }
        }

        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.会员充值;
        }
        /// <summary>
        /// Uses the same size logic as GetNewTemplate, so the reported printer size and the
        /// looked-up template agree.
        /// </summary>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            return GetTemplateSize();
        }

        /// <summary>
        /// Ticket80 gives column numbers summing to 48 and Ticket110 gives numbers summing to 66.
        /// Null, Ticket58 and any other size give 13,6,6,10.
        /// </summary>
        internal string GetTableCols(PrintTemplateSize? printTemplateSize)
        {
            if (printTemplateSize == PrintTemplateSize.Ticket80)
            {
                return "#table{18,8,8,14}";
            }
            if (printTemplateSize == PrintTemplateSize.Ticket110)
            {
                return "#table{25,11,11,19}";
            }
            return "#table{13,6,6,10}";
        }

        /// <summary>
        /// Three blocks (recharge principal, gift amount and general balance) are each split into
        /// an immediate part and a part arriving at 待生效时间. Every field used here is a
        /// RechargeTicketTemplate property.
        /// </summary>
        private string GetDelayEffectiveTemplate()
        {
            var content = new StringBuilder();
            content.AppendLine("本次充值金额： #{充值本金} 元".Localize());
            content.AppendLine("├─ 立即到账： #{立即到账充值金额} 元".Localize());
            content.AppendLine("└─ #{待生效时间} 到账： #{待生效充值金额} 元".Localize());
            content.AppendLine("本次赠送金额： #{赠送金额} 元".Localize());
            content.AppendLine("├─ 立即到账： #{立即到账赠送金额} 元".Localize());
            content.AppendLine("└─ #{待生效时间} 到账： #{待生效赠送金额} 元".Localize());
            content.AppendLine("通用余额： #{充值后余额} 元".Localize());
            content.AppendLine("├─ 可用余额： #{会员可用余额} 元".Localize());
            content.AppendLine("└─ #{待生效时间} 到账： #{会员待生效余额} 元".Localize());
            return content.ToString();
        }

        private string GetNormalTemplate()
        {
            return "本次充值金额：#{充值金额}元（本金：#{充值本金}元，赠送金额：#{赠送金额}元）\n".Localize();
        }

        /// <summary>
        /// A saved template is returned unchanged. If it lacks the placeholder, the replacements in
        /// OnCheckTemplate have no effect, but the QR code block can still be appended.
        /// </summary>
        protected override string OnGetTemplate()
        {
            var template = GetNewTemplate();
            if (!string.IsNullOrWhiteSpace(template?.JsonData))
            {
                return template.JsonData;
            }
            var content = new StringBuilder();
            content.AppendLine("[$会员充值$]-align<center>-font<large>-blod<true>".Localize());
            content.AppendLine();
            content.AppendLine("门店：#{门店}".Localize());
            content.AppendLine("收银员：#{收银员}".Localize());
            content.AppendLine("导购员：#{导购员}".Localize());
            content.AppendLine("#{操作类型}时间：#{时间}".Localize());
            content.AppendLine("------------------------------------------------");
            content.AppendLine("会员卡号：#{会员卡号}".Localize());
            content.AppendLine("会员姓名：#{会员姓名}".Localize());
            content.AppendLine("------------------------------------------------");
            // Uses Append with no newline because every replacement text ends with its own line
            // break.
            content.Append("[#待生效金额模板#]");
            content.AppendLine("充值前余额：#{充值前余额}".Localize());
            content.AppendLine("充值后余额：#{充值后余额}".Localize());
            content.AppendLine("支付方式：#{支付方式}".Localize());
            content.AppendLine("持有积分：#{持有积分}".Localize());
            content.AppendLine("备注：#{备注}".Localize());
            // No newline is added here, so any line break after the gift items has to come from
            // the GiftItems value itself.
            content.Append("#{赠送项目}".Localize());
            // The lines between "#item-购物卡" and "#item" belong to the ShoppingCards list marked
            // TemplateList("购物卡"), and they use ShoppingCardTemp fields.
            content.AppendLine("* 持有以下购物卡：".Localize());
            content.AppendLine("#item-购物卡".Localize());
            content.AppendLine("  #{购物卡名称}，余额：#{购物卡余额}".Localize());
            content.AppendLine("生效日：#{生效日期}".Localize());
            content.AppendLine("过期日：#{过期日期}".Localize());
            content.AppendLine("#item");
            return content.ToString();
        }


        /// <summary>
        /// Only the description is set; the model is not read.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.Description = "会员充值".Localize();
        }

        /// <summary>
        /// A RefundType other than 1 gets a single refund line. Type 1 gets the delayed breakdown
        /// when delayed amounts exist, and the one-line summary when they do not. A model that is
        /// not a RechargeTicketTemplate leaves the template unchanged. The QR code block goes after
        /// everything else, including the shopping card list.
        /// </summary>
        protected override void OnCheckTemplate(object model, ref string template)
        {
            if (model is RechargeTicketTemplate data)
            {
                if (data.RefundType != 1)
                {
                    template = template.Replace("[#待生效金额模板#]", "本次退充值本金：#{充值本金}(#{支付方式})\n".Localize());
                }
                else if (data.HasDelayEffectiveAmount)
                {
                    template = template.Replace("[#待生效金额模板#]", GetDelayEffectiveTemplate());
                }
                else
                {
                    template = template.Replace("[#待生效金额模板#]", GetNormalTemplate());
                }
                if (data.IsPrintQRCode)
                {
                    StringBuilder Qrcodeetemplate = new();
                    Qrcodeetemplate.AppendLine("扫码开票".Localize());
                    Qrcodeetemplate.AppendLine("#QRC{#{开票二维码URL}}".Localize());
                    template += Qrcodeetemplate.ToString();
                }
            }
        }
    }
}
