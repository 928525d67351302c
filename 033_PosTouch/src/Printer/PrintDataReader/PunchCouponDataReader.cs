/*
 * Prints a coupon ticket from template text passed to the constructor. The template type it
 * reports is InventoryTemplate, and the base class uses that type to convert non-IBaseTemp
 * sources. Before the template is handed out, the coupon barcode and QR placeholders are wrapped
 * in directives that are centred at full scale. When the model is a DataTemp, the ticket's
 * description is that model's title.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.P;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System;

namespace PosTouch.Printer.PrintDataReader
{
    public class PunchCouponDataReader : TagTicketTempDataReader
    {
        /// <summary>
        /// The repository is resolved once, when the reader is constructed, and is reused by every
        /// size lookup.
        /// </summary>
        private IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
        public PunchCouponDataReader(string couponContent)
        {
            this.couponTemplate = couponContent;
        }
        private string couponTemplate { get; set; }
        protected override PrintTemplateType GetTemplateType()
        {
            return PrintTemplateType.InventoryTemplate;
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            switch (userOptionRepository.Get().SelectedTicketPrinterTemplate)
            {
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 80:
                    return PrintTemplateSize.Ticket80;
                case 110:
                    return PrintTemplateSize.Ticket110;
                default:
                    return null;
            }
        }

        protected override string OnGetTemplate()
        {
            // A null or empty template is returned as is, with no replacement.
            if (!string.IsNullOrEmpty(couponTemplate))
            {
                // The rewritten text is stored back into couponTemplate rather than into a local,
                // so each call starts from the text the previous call left.
                couponTemplate = couponTemplate.Replace("#{优惠券条码}", "#BARCODE{#{优惠券条码}}-scalePercent<100>-align<center>");
                couponTemplate = couponTemplate.Replace("#{优惠券二维码}", "#QRC{#{优惠券二维码}}-scalePercent<100>-align<center>");
            }
            return couponTemplate;
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // A null property object is left untouched. A model that is not a DataTemp keeps its
            // existing description but still gets the device name.
            if (commonProperty == null) return;
            if (model is DataTemp)
            {
                var couponModel = model as DataTemp;
                commonProperty.Description = couponModel.Title;
            }
            commonProperty.DeviceName = "收银小票推送出券";
        }
    }
}
