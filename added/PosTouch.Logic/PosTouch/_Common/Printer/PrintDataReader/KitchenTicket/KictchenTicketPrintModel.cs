using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    /// <summary>
    /// The text members every print template (BaseTemp) has, for the kitchen ticket: its text is the
    /// print content the kitchen print has rendered into PrintContext. A ticket of the order for one
    /// printer starts as a copy of the order's ticket (CopyForPrinter).
    /// </summary>
    public partial class KictchenTicketPrintModel
    {
        internal override bool ClearTemplate()
        {
            PrintContext = string.Empty;
            return true;
        }

        internal override string GetDriveContext()
        {
            return PrintContext;
        }

        internal override string GetCurrentContext()
        {
            return PrintContext;
        }

        /// <summary>A copy of the order's ticket (its order fields); the caller gives it its printer and dishes.</summary>
        internal KictchenTicketPrintModel CopyForPrinter()
        {
            return (KictchenTicketPrintModel)MemberwiseClone();
        }
    }
}
