/*
 * Supplies the ship ticket to the tag-template print pipeline by overriding
 * TagTicketTempDataReader. It fills common properties from a ShipTemp, resolves the CookingCall
 * template and its paper size, renames the title for refunds, and narrows the printers by system
 * settings. The paper size comes from the client printer size when one is set, and otherwise from
 * the user's selected ticket width. Settings and repositories are fetched from ObjectsContainer on
 * every call, so changes apply on the next print.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PosTouch.Printer.PrintDataReader;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.P;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    /// <summary>
    /// 配送打印读取数据类
    /// </summary>
    public class ShipTicketDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// Only ShipTemp models are handled; any other model leaves commonProperty untouched. The
        /// description is the title plus an item-count suffix when items exist, so three items
        /// append a count of 3.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            if (model is ShipTemp)
            {
                var others = string.Empty;
                var myModel = model as ShipTemp;
                if (myModel.SocketOrderItems?.Count > 0)
                {
                    others = " 共" + myModel.SocketOrderItems.Count + "个商品";
                }
                commonProperty.OrderSN = myModel.SN;
                commonProperty.Description = myModel.Title + others;
                commonProperty.DeviceName = "小票打印机(配送)";
                commonProperty.TableInfo = string.Empty;
            }
        }

        /// <summary>
        /// The base check runs first, so the refund rename works on the base result.
        /// </summary>
        protected override void OnCheckTemplate(object model, ref string template)
        {
            base.OnCheckTemplate(model, ref template);
            template = this.AppendRefundSuffixToTemplate(model, template);
        }

        /// <summary>
        /// Returns the template unchanged for a non-ship model, a non-refund order or an empty
        /// template. It also returns it unchanged when the refund title is already present with
        /// full-width or half-width parentheses, so repeated calls do not append twice.
        /// </summary>
        private string AppendRefundSuffixToTemplate(object model, string template)
        {
            var shipModel = model as ShipTemp;
            if (shipModel == null || !shipModel.IsRefund || string.IsNullOrEmpty(template))
            {
                return template;
            }

            const string refundTitle = "配送小票（退）";
            if (template.Contains(refundTitle) || template.Contains("配送小票(退)"))
            {
                return template;
            }

            // Matches JSON values of the keys ShowText, Content, Text, Value and ParamValue whose
            // entire value is the base title, and keeps the quotes and the following comma or
            // brace. For example, "Text":"配送小票", becomes "Text":"配送小票（退）",.
            var result = System.Text.RegularExpressions.Regex.Replace(
                template,
                "(\"(?:ShowText|Content|Text|Value|ParamValue)\"\\s*:\\s*\")" + System.Text.RegularExpressions.Regex.Escape("配送小票") + "(\"\\s*[,}])",
                match => match.Groups[1].Value + refundTitle + match.Groups[2].Value);

            // If no exact JSON value matched but the base title appears anywhere, every occurrence
            // is replaced with the refund title.
            if (result == template && template.Contains("配送小票"))
            {
                result = template.Replace("配送小票", refundTitle);
            }

            return result;
        }

        /// <summary>
        /// When client printing is configured for CookingCall, its answer decides; otherwise the
        /// result is true only when a template exists for the resolved size.
        /// </summary>
        public  static  bool  HasNewTemplate
        {
            get
            {
                if((TagTicketDataReader.IsHasClientPrint(PrintTemplateType. CookingCall)))
                {
                    return TagTicketDataReader.IsClientPrintHasNewTemplate(PrintTemplateType.CookingCall);
                }
                return ShipTicketDataReader.GetNewTemplate()  !=  null;
            }
        }
        /// <summary>
        /// Returns null when no size resolves; otherwise asks the user option repository for the
        /// CookingCall template at that size.
        /// </summary>
        private static  PrintTemplate GetNewTemplate()
        {
            var printSize  =  GetTemplateSize();
            if(printSize  !=  null)
            {
                var iSystemSeting =  ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                var printTemplateStyleSetting =  iSystemSeting.GetValue(SystemSettingKey.PrintTemplateStyleSetting, "");
                var  print485  =  iSystemSeting.EqualsValue(SystemSettingKey.IsGeadPrint,"1","");
                var result =  ObjectsContainer.GetObject<IUserOptionRepository>(false).GetNewTemplate(null,PrintTemplateType.CookingCall ,printSize.Value);
                return result;
            }
            return null;
        }

        /// <summary>
        /// The client printer size wins. Otherwise a selected template of 58, 80 or 110 maps to
        /// Ticket58, Ticket80 or Ticket110. Any other value gives null, which makes OnGetTemplate
        /// return an empty string.
        /// </summary>
        private static PrintTemplateSize? GetTemplateSize()
        {
            if(TagTicketDataReader.ClientPrinterSize != null)
            {
                
                return TagTicketDataReader.GetPrintTemplateSize( TagTicketDataReader.ClientPrinterSize.GetValueOrDefault());
            }
              var iUserOptionReader =  ObjectsContainer.GetObject<IUserOptionRepository>(false);
              var printerTemplate  =  iUserOptionReader.Get().SelectedTicketPrinterTemplate;
              switch(printerTemplate)
              {
                  case 58:
                      return PrintTemplateSize.Ticket58;
                  case 80:
                      return PrintTemplateSize.Ticket80;
                  case 110:
                      return PrintTemplateSize.Ticket110;
              }
              return null;
        }

        /// <summary>
        /// Drive printing applies only when PrintTemplateStyleSetting is empty and the base reader
        /// also chooses drive printing.
        /// </summary>
        protected override bool IsDrivePrint
        {
            get
            {
                return  string.IsNullOrEmpty(ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false).GetValue(SystemSettingKey.PrintTemplateStyleSetting,"")) && base.IsDrivePrint;
            }
        }

        protected  override string  OnGetTemplate()
        {
            var newTemplate = GetNewTemplate();
            if (newTemplate == null) return string.Empty;
            return newTemplate.JsonData;
        }

        protected  override   PrintTemplateSize?  OnGetPrinterSize()
        {
            return GetTemplateSize();
        }
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType . CookingCall;
        }

        /// <summary>
        /// When IsGeadPrint equals "1", only QJMotherBoard adapters pass. Otherwise a non-empty
        /// style setting keeps only TcpIpESCPort9100, and an empty one keeps the listed network and
        /// QJ types.
        /// </summary>
        protected override IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.IPrintAdapter> OnFilterAdapters(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {

            var iSystemSeting = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);
            var  is485  =  iSystemSeting. EqualsValue(SystemSettingKey.IsGeadPrint,"1","");
            var printTemplateStyleSetting = iSystemSeting.GetValue(SystemSettingKey.PrintTemplateStyleSetting, "");
            IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.IPrintAdapter> filterPrinters = null;
            if (is485)
            {
                filterPrinters =   printers?.Where(T => T.PrintAdapterType == PrintAdapterType.QJMotherBoard);
            }
            else
            {
                if(!string.IsNullOrEmpty(printTemplateStyleSetting))
                {
                    filterPrinters =   printers?.Where(T => T.PrintAdapterType == PrintAdapterType.TcpIpESCPort9100);
                }
                else
                {
                    filterPrinters =   printers?.Where(T => T.PrintAdapterType == PrintAdapterType.TcpIpESCPort9100
                    ||T.PrintAdapterType == PrintAdapterType.TcpIpRawPort9100
                    ||T.PrintAdapterType == PrintAdapterType.TcpIpESCPort9101
                    ||T.PrintAdapterType == PrintAdapterType.QJWiFi
                    ||T.PrintAdapterType == PrintAdapterType.QJWiFiLong
                    ||T.PrintAdapterType == PrintAdapterType.QJMotherBoardAndTPrint
                    ||T.PrintAdapterType == PrintAdapterType.QJMotherBoard
                    );
                }
            } 
            IEnumerable<PeltaLin.POSExternalDeviceServiceFramework.Printer.IPrintAdapter> result = null;
            // A null printer list or no match gives null rather than an empty sequence; the base
            // is called only with a non-empty set.
            if (filterPrinters != null && filterPrinters.Any())
            {
                result = base.GetPrintAdapters(filterPrinters, model);
            }
            return result;
        }
}
}
