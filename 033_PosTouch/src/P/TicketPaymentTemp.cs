/*
 * A row model for payment lines, with a nullable quantity so that a line can have no quantity, and
 * a required decimal amount.
 */
using System.Xml.Serialization;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    class TicketPaymentTemp
    {
        [TemplateField("名称")]
        public string Name { get; set; }

        [TemplateField("数量", Format = "0.##")]
        public decimal? Quantity { get; set; }

        [TemplateField("金额", Format = "0.##")]
        public decimal Amount { get; set; }
    }
}
