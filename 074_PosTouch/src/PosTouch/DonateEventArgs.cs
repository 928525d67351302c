/*
 * Event data that carries one V_DonateItem, stored by the constructor and exposed read-only
 * through Item.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    public class DonateEventArgs : EventArgs
    {
        private PeltaLin.Domain.Objects.V_DonateItem item;
        public DonateEventArgs(PeltaLin.Domain.Objects.V_DonateItem item)
        {
            this.item = item;
        }

        /// <summary>
        /// Has no setter, so handlers read the item given to the constructor but cannot replace it.
        /// </summary>
        public PeltaLin.Domain.Objects.V_DonateItem Item
        {
            get { return item; }
        }
    }
}
