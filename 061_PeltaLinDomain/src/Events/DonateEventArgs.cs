/*
 * Wraps one donate item in a standard EventArgs; the item is set only in the constructor and
 * exposed read-only through Item.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.Domain.Events
{
    public class DonateEventArgs : EventArgs
    {
        private V_DonateItem item;


        public DonateEventArgs(V_DonateItem item)
        {
            this.item = item;
        }



        public V_DonateItem  Item
        {
            get {
                return this.item;
            }

        }
    }
}
