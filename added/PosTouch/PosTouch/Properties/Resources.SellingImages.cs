using System.Drawing;

namespace PosTouch.Properties
{
    /// <summary>
    /// More images of the forms' designer halves (frmSalesTicket, frmTicketItem, frmMember, frmCashierDeposit,
    /// ucTakeOrderList, ucTakeOrderTable, CY/frmAddInventory): held in no part, each reads as null from the
    /// embedded resources unless present there (see Resources.Images.cs).
    /// </summary>
    internal partial class Resources
    {
        internal static Bitmap Customer_2x => GetBitmap(nameof(Customer_2x));
        internal static Bitmap Remark_2x => GetBitmap(nameof(Remark_2x));
        internal static Bitmap clearText => GetBitmap(nameof(clearText));
        internal static Bitmap close => GetBitmap(nameof(close));
        internal static Bitmap guider => GetBitmap(nameof(guider));
        internal static Bitmap next => GetBitmap(nameof(next));
        internal static Bitmap percentwhite => GetBitmap(nameof(percentwhite));
        internal static Bitmap prev => GetBitmap(nameof(prev));
        internal static Bitmap switchoff => GetBitmap(nameof(switchoff));
        internal static Bitmap switchon => GetBitmap(nameof(switchon));
        internal static Bitmap winbg => GetBitmap(nameof(winbg));
    }
}
