/*
 * Carries the options for showing a shopping cart entry: the entry, a window state, and flags for
 * delayed production, remark and bill print, each of which defaults to shown.
 */
using PosCheckout;
using PeltaLin.Domain.Objects;
using System.Windows.Forms;

namespace PosTouch.ViewModels
{
    public class ShoppingcartRequestData
    {
        public bool IsShowDelayedProduction { get; set; } = true;
        public ShoppingcartEntry Entry { set; get; }
        public bool IsShowRemark { get; set; } = true;
        public FormWindowState FormWindowState { get; set; }
        public bool IsShowBillPrint { get; set; } = true;
    }
}
