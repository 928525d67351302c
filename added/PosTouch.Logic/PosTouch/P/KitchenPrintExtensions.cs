using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.P
{
    /// <summary>
    /// What the kitchen print reads of a dish line (a ticket line, a cart line or a parked-order line):
    /// its attribute names, its attributes with the remark, and what its attributes cost before discounts;
    /// and the helpers of the print tasks it creates.
    /// </summary>
    internal static class KitchenPrintExtensions
    {
        private static List<ProductAttribute> ParseAttributes(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new List<ProductAttribute>();
            }
            try
            {
                return JsonConvert.DeserializeObject<List<ProductAttribute>>(json) ?? new List<ProductAttribute>();
            }
            catch (JsonException)
            {
                return new List<ProductAttribute>();
            }
        }

        private static string AttributeNames(IEnumerable<ProductAttribute> attributes)
        {
            return string.Join(",", (attributes ?? Enumerable.Empty<ProductAttribute>()).Where(o => o != null).Select(o => o.attributeName));
        }

        private static string TagAndRemark(IEnumerable<ProductAttribute> attributes, string remark)
        {
            var names = AttributeNames(attributes);
            if (string.IsNullOrEmpty(remark))
            {
                return names;
            }
            return string.IsNullOrEmpty(names) ? remark : names + "," + remark;
        }

        /// <summary>The attributes' list price times their quantity, for the given line quantity.</summary>
        private static decimal OrignalPrice(IEnumerable<ProductAttribute> attributes, decimal quantity)
        {
            return (attributes ?? Enumerable.Empty<ProductAttribute>()).Where(o => o != null).Sum(o => o.GetAttributeValue() * (o.quantity ?? decimal.One)) * quantity;
        }

        internal static string GetProductAttributeName(this TicketItem item)
        {
            return AttributeNames(ParseAttributes(item.ProductAttribute));
        }

        internal static string GetTagAndRemark(this TicketItem item)
        {
            return TagAndRemark(ParseAttributes(item.ProductAttribute), item.Remark);
        }

        internal static decimal GetProductAttributeOrignalPrice(this TicketItem item, decimal quantity)
        {
            return OrignalPrice(ParseAttributes(item.ProductAttribute), quantity);
        }

        internal static string GetProductAttributeName(this V_TicketItem item)
        {
            return AttributeNames(item.Tags);
        }

        internal static string GetTagAndRemark(this V_TicketItem item)
        {
            return TagAndRemark(item.Tags, item.Remark);
        }

        internal static decimal GetProductAttributeOrignalPrice(this V_TicketItem item, decimal quantity)
        {
            return OrignalPrice(item.Tags, quantity);
        }

        internal static List<ProductAttribute> GetProductAttributes(this HangOrderItem item)
        {
            return ParseAttributes(item.Tags);
        }

        internal static string GetProductAttributeName(this HangOrderItem item)
        {
            return AttributeNames(item.GetProductAttributes());
        }

        internal static string GetTagAndRemark(this HangOrderItem item)
        {
            return TagAndRemark(item.GetProductAttributes(), item.Remarks);
        }

        internal static decimal GetProductAttributeOrignalPrice(this HangOrderItem item, decimal quantity)
        {
            return OrignalPrice(item.GetProductAttributes(), quantity);
        }

        /// <summary>A deep copy through JSON.</summary>
        internal static object CloneByJson<T>(this T value)
        {
            return value == null ? null : (object)JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }

        /// <summary>Whether the template field carries the argument.</summary>
        internal static bool HasArgsValue(this FieldElement field, string name)
        {
            string value;
            return field.AttributeList != null && field.AttributeList.TryGetValue(name, out value);
        }

        /// <summary>The document the task prints (its first page when it has several).</summary>
        internal static PeltalinPrintDocument GetPrintDocument(this PrintTask task)
        {
            return task.PrintDocument ?? task.PrintDocuments?.FirstOrDefault();
        }

        /// <summary>The kitchen printers online platform orders go to by default: the cloud printers.</summary>
        internal static long[] GetDefaultWaiMaiPrinterUids(this IUserPrinterRepository repository)
        {
            return repository.GetAll(true).Where(o => o.CloudPrint != null).Select(o => o.UId).ToArray();
        }
    }
}
