/*
 * Turns an order type's "OrderNumber" description into a float sort value, using 99999 when the
 * text does not parse.
 */
namespace PeltaLin.Domain.Objects
{
    using PeltaLin.Infrastructure.Extensions;

    public static class ReportOrderTypeExtensions
    {
        public static float GetOrderNumber(this ReportOrderType reportOrderType)
        {
            var attr = reportOrderType.GetDescription("OrderNumber", "99999");
            if (!float.TryParse(attr, out var result))
            {
                result = 99999;
            }
            return result;
        }
    }
}
