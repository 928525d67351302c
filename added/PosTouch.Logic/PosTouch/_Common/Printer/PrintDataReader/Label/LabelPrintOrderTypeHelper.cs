using PeltaLin.Domain.Objects;

namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    /// <summary>
    /// The order source a cashier label belongs to (held in no part): the printers' order-type
    /// rules (ClientPrinter.printOrderTypeRule, OrderSources) are lists of OrderSourceTemp values.
    /// </summary>
    internal static class LabelPrintOrderTypeHelper
    {
        /// <summary>
        /// A label with no online order number is a till (POS) order; an online order's platform is
        /// mapped as the ticket templates map it (BaseTemp.GetOrderSource).
        /// </summary>
        internal static int? GetPrintOrderType(string deliver, int deliverType, string platform, string webOrderNo)
        {
            if (string.IsNullOrEmpty(webOrderNo))
                return (int)OrderSourceTemp.POS;
            switch (platform)
            {
                case "MEITUAN_WAIMAI":
                    return (int)OrderSourceTemp.MEITUAN;
                case "ELEME_WAIMAI":
                    return (int)OrderSourceTemp.ELEME;
                case "OBBEVAN_WAIMAI":
                    return (int)OrderSourceTemp.OBBEVAN;
                case "JDDJ_MIAOSONG":
                    return (int)OrderSourceTemp.JDDJ_MIAOSONG;
                case "OBBEVAN_HOUR":
                    return (int)OrderSourceTemp.OBBEVAN_HOUR;
                default:
                    if (string.IsNullOrEmpty(platform) || platform.ToUpperInvariant().Contains("ZIYIN"))
                        return (int)OrderSourceTemp.ZIYING;
                    return (int)OrderSourceTemp.Other;
            }
        }
    }
}
