/*
 * Splits a kitchen ticket line into copies that each carry a single product attribute.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    /// <summary>A dish line copied for one of its ingredients.</summary>
    public partial class KictchenTicketPrintItemModel
    {
        internal KictchenTicketPrintItemModel CopyWithAttribute(ProductAttribute attribute)
        {
            // MemberwiseClone is shallow: the copy gets a fresh one-item attribute list, but its
            // other reference fields stay shared with the source line.
            var line = (KictchenTicketPrintItemModel)MemberwiseClone();
            line.ProductAttributes = new List<ProductAttribute> { attribute };
            line.Attributes = attribute.attributeName;
            return line;
        }
    }
}
