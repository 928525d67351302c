/*
 * Provides a delivery-ticket template to the template printing framework without supplying any
 * data. The template text comes from the first user option record, chosen by its selected delivery
 * template width. Read answers every field with an empty string, ReadCollection returns null,
 * Pretreatment passes the template through unchanged, and Filter returns an empty printer list.
 * PageSize and Margin are set as in the kitchen reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    public class ShipTicketDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// The width comes from the selected kitchen template setting, not the delivery one, and
        /// the height is Int32.MaxValue, so the page has no fixed length.
        /// </summary>
        public ShipTicketDataReader()
        {
            //厨打单据宽度（P:58-2,3-80）
            var kitchenPrinterTemplate = ObjectsContainer.GetObject<IUserOptionRepository>().Get().SelectedKitchenPrinterTemplate;
            PageSize = new Size(kitchenPrinterTemplate, Int32.MaxValue);
        }

        public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

        /// <summary>
        /// 模版纸张大小（以茅米列为单位）
        /// </summary>
        public Size PageSize { get; private set; }

        /// <summary>
        /// A new empty list on every call, whatever printers and model are passed.
        /// </summary>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            return new List<IPrintAdapter>();
        }

        public CommonProperty GetCommonProperty(object model)
        {
            var prop = new CommonProperty();
            return prop;
        }

        /// <summary>
        /// Example: a selected width of 80 with an empty DeliveryPrinterTemplate80 gives "". A
        /// width of 100 also gives "" because no case matches it.
        /// </summary>
        public string GetTemplate()
        {
            var templateStr = string.Empty;
            var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
            var userOptionList = userOptionRepository.GetAllUserOptionExtInfo();

            // Only the first record is consulted. A null or empty list leaves the template empty.
            if (userOptionList != null && userOptionList.Count() > 0)
            {
                var userOptionTemp = userOptionList.ToList()[0];

                // A null, zero or negative width skips the switch and returns an empty template.
                if (userOptionTemp.SelectedDeliveryPrinterTemplate.HasValue &&
                    userOptionTemp.SelectedDeliveryPrinterTemplate > 0)
                {
                    switch (userOptionTemp.SelectedDeliveryPrinterTemplate)
                    {
                        case 58:
                            templateStr = !string.IsNullOrEmpty(userOptionTemp.DeliveryPrinterTemplate) ? userOptionTemp.DeliveryPrinterTemplate : "";
                            break;
                        case 80:
                            templateStr = !string.IsNullOrEmpty(userOptionTemp.DeliveryPrinterTemplate80) ? userOptionTemp.DeliveryPrinterTemplate80 : "";
                            break;
                        case 110:
                            templateStr = !string.IsNullOrEmpty(userOptionTemp.DeliveryPrinterTemplate110) ? userOptionTemp.DeliveryPrinterTemplate110 : "";
                            break;
                        default:
                            break;
                    }
                }
            }
            return templateStr;
        }

        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            return tpl;
        }

        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            var val = "";
            return val;
        }

        public IEnumerable ReadCollection(object model, string collectionName)
        {
            return null;
        }

        public TemplateInfo GetTemplateInfo()
        {
            return null;
        }

        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
            //不需要总页码  
        }

        public List<string> GetSpecArrayRead()
        {
            return null;
        }

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit => null;
    }
}
