/*
 * Supplies the template and filled-in fields for printing a cashier label through the tag-ticket
 * print pipeline. OnGetTemplate picks the shop's configured label template or the built-in
 * default. OnCheckTemplate lets the base class adjust that template first, then substitutes the
 * label's values through CashierLabelPrinterTemp.FillLine. OnInitCommonProperty fills the job's
 * common properties from the same model.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.P;
using PosTouch.Printer.PrintDataReader;

namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    /// <summary>
    /// Print reader of a cashier label on the smart label devices (NewCashierLabelPrinterTempModel,
    /// held in no part): the shop's cashier label template (BarcodePrintTemplate), else the default
    /// cashier label, with the label's fields filled in as the cashier label renderer fills them.
    /// </summary>
    public class LabelPrintDataReader : TagTicketDataReader
    {
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            // Returning null leaves the page size unset, so this reader imposes no size of its
            // own.
            return null;
        }

        protected override string OnGetTemplate()
        {
            var settings = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            long templateUid;
            // The setting defaults to "0". A missing settings repository, a non-numeric value, or
            // a uid of 0 or below all fall through to the default template.
            if (long.TryParse(settings?.GetValue(SystemSettingKey.BarcodePrintTemplate, "0") ?? "", out templateUid) && templateUid > 0)
            {
                var template = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false)?.GetLablePrintingTemplate(templateUid)?.template;
                // A template that is not found, or is found with an empty body, also falls back to
                // the default.
                if (!string.IsNullOrEmpty(template))
                {
                    return template;
                }
            }
            return CashierLabelPrinterTemp.DefaultTemplate;
        }

        protected override void OnCheckTemplate(object model, ref string template)
        {
            // The base adjustment runs first, so FillLine substitutes values into the
            // already-checked template.
            base.OnCheckTemplate(model, ref template);
            var label = model as NewCashierLabelPrinterTempModel;
            // Any other model type leaves the template as the base class returned it, with no
            // fields filled.
            if (label != null)
            {
                // Only the listed fields are copied into the older model. The rest, such as
                // Attribute1 or DeliverType, keep their defaults when FillLine reads them.
                template = CashierLabelPrinterTemp.FillLine(template, new CashierLabelPrinterTempModel
                {
                    Index = label.Index,
                    Total = label.Total,
                    SN = label.SN,
                    WebOrderNo = label.WebOrderNo,
                    ProductName = label.ProductName,
                    ProductDescription = label.ProductDescription,
                    ProductFlavor = label.ProductFlavor,
                    GuiderName = label.GuiderName,
                    LineUp = label.LineUp,
                    Deliver = label.Deliver,
                    TotalAmount = label.TotalAmount,
                    Quantity = label.Quantity,
                    SellPrice = label.SellPrice,
                    RealPrice = label.RealPrice,
                    CustomerPrice = label.CustomerPrice,
                    Subtotal = label.Subtotal,
                    ProductRemark = label.ProductRemark,
                    Barcode = label.Barcode,
                    TimeOfSale = label.TimeOfSale,
                    PayMethod = label.PayMethod,
                    Unit = label.Unit,
                    CurrentDate = label.CurrentDate,
                    ExpirationDate = label.ExpirationDate,
                    Attribute2 = label.Attribute2,
                    Attribute3 = label.Attribute3,
                    CustomerName = label.CustomerName
                });
            }
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // With a model of another type, label is null, so OrderSN and Description are null
            // while the device name and the empty table info are still set.
            var label = model as NewCashierLabelPrinterTempModel;
            commonProperty.DeviceName = "标签打印机(收银)";
            commonProperty.OrderSN = label?.SN;
            commonProperty.Description = label?.ProductName;
            commonProperty.TableInfo = string.Empty;
        }
    }
}
