/*
 * Carries out table and hang-order actions by forwarding each call to ShoppingcartPage.frm, and
 * keeps the current hang-order mode from HangOrderEvent. Each action runs its page handler only
 * when frm exists and is neither disposed nor disposing, and otherwise does nothing. Both cases
 * return true with an empty msg. CheckStartedTable reads the global CURRENTSTARTUSINGCLAUSE.
 */
using System;
using PeltaLin.Domain.Events;
using PosTouch.Views.Pages;
using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    internal class HangOrderHandler : IHangOrderHandler
    {
        public HangOrderOperateMode Mode { get; set; } = HangOrderOperateMode.None;

        public HangOrderHandler(ShoppingcartInstance shoppingcartInstance)
        {
            this.ShoppingcartInstance = shoppingcartInstance;
            // Mode stays None until the first HangOrderEvent arrives after construction. Events
            // raised earlier are not seen.
            new HangOrderEvent().AddEventHandler(UpdateOprateMode);
        }

        private void UpdateOprateMode(HangOrderEventArgs args)
        {
            this.Mode = args.Mode;
        }

        public ShoppingcartInstance ShoppingcartInstance { get; set; }

        public bool StartUsingTable(out string msg)
        {
            msg = string.Empty;

            if (ShoppingcartPage.frm != null && !ShoppingcartPage.frm.IsDisposed && !ShoppingcartPage.frm.Disposing)
            {
                ShoppingcartPage.frm.StartUsingTable(null, EventArgs.Empty);
            }

            return true;
        }

        public bool TakeOrder(out string msg)
        {
            msg = string.Empty;

            if (ShoppingcartPage.frm != null && !ShoppingcartPage.frm.IsDisposed && !ShoppingcartPage.frm.Disposing)
            {
                ShoppingcartPage.frm.pbtnTakeOrder_Click(null, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// Append and DoHangOrder both run pbtnHangOrder_Click, so they behave the same here.
        /// </summary>
        public bool Append(out string msg)
        {
            msg = string.Empty;

            if (ShoppingcartPage.frm != null && !ShoppingcartPage.frm.IsDisposed && !ShoppingcartPage.frm.Disposing)
            {
                ShoppingcartPage.frm.pbtnHangOrder_Click(null, EventArgs.Empty);
            }

            return true;
        }

        public bool DoHangOrder(out string msg)
        {
            msg = string.Empty;

            if (ShoppingcartPage.frm != null && !ShoppingcartPage.frm.IsDisposed && !ShoppingcartPage.frm.Disposing)
            {
                ShoppingcartPage.frm.pbtnHangOrder_Click(null, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// A table counts as started only when AreaUId is non-empty. Null and empty both mean no
        /// table.
        /// </summary>
        public bool CheckStartedTable()
        {
            return !string.IsNullOrEmpty(GlobalProperty.CURRENTSTARTUSINGCLAUSE.AreaUId);
        }
    }
}
