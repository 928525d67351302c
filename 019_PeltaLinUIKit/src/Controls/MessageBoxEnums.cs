using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using System.Windows.Markup;
using System.Xml.Schema;

namespace PeltaLin.UIKit.Controls
{
    public enum MessageBoxButton
    {
        OK,
        OKCancel,
        YesNo,
    }

    public enum MessageBoxResult
    {
        /// <summary>
        /// Yes is pinned to 6, so No is 7; None through Ignore take 0 to 4, and 5 is unused.
        /// </summary>
        None, OK, Cancel, Retry, Ignore, Yes = 6, No,
        Custom1,
        Custom2, Custom3, Custom4,
        /// <summary>The dialog was confirmed (the payment module's refund and coupon dialogs).</summary>
        Confirmed,
    }
}
