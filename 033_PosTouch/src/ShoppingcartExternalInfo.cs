/*
 * Saves and restores the cart-related global state. The constructor copies nine values from
 * `GlobalProperty` into this instance and then resets those globals to fresh empty values.
 * `ResetToGlobalProperty` writes the saved values back. `CheckHangOrder` lists the saved order
 * mark numbers.
 */
namespace PosTouch
{
    using System;
    using System.Collections.Generic;
    using PeltaLin;
    using PeltaLin.Domain.Objects;

    public class ShoppingcartExternalInfo
    {
        public ShoppingcartExternalInfo()
        {
            this.ApplyCustomerPoint = GlobalProperty.ApplyCustomerPoint;
            this.AWAITCASEITEM = GlobalProperty.AWAITCASEITEM;
            this.CURRENTGUIDER = GlobalProperty.CURRENTGUIDER;
            this.CURRENTTAKEORDERMARKNO = GlobalProperty.CURRENTTAKEORDERMARKNO;
            this.CURRENTTAKEORDERMARKNOS = GlobalProperty.CURRENTTAKEORDERMARKNOS;
            this.ApplyPassProduct = GlobalProperty.ApplyPassProduct;
            this.CURRENTTICKET = GlobalProperty.CURRENTTICKET;
            this.CURRENTCUSTOMER = GlobalProperty.CURRENTCUSTOMER;
            this.AdditionalOrderDateTime = GlobalProperty.AdditionalOrderDateTime;
            // Must run after the copies above; calling it first would make this instance capture
            // the emptied globals instead of the current cart.
            this.ClearCache();
        }

        public Customer CURRENTCUSTOMER { get; set; }

        public V_Ticket CURRENTTICKET { get; set; }

        public List<long> CURRENTTAKEORDERMARKNOS { get; set; }

        public long CURRENTTAKEORDERMARKNO { get; set; }

        public Guider CURRENTGUIDER { get; set; }

        public Dictionary<long, decimal> AWAITCASEITEM { get; set; }

        public bool ApplyCustomerPoint { get; set; }

        public bool ApplyPassProduct { get; set; }

        public DateTime? AdditionalOrderDateTime { get; set; }

        /// <summary>
        /// Not captured from or written back to `GlobalProperty`, so it stays null unless set
        /// directly.
        /// </summary>
        public AppointmentModel AppointmentModel { get; set; }

        /// <summary>
        /// Writes all nine saved values back, overwriting whatever the globals hold at the time of
        /// the call; `AppointmentModel` is not included.
        /// </summary>
        public void ResetToGlobalProperty()
        {
            GlobalProperty.ApplyCustomerPoint = this.ApplyCustomerPoint;
            GlobalProperty.AWAITCASEITEM = this.AWAITCASEITEM;
            GlobalProperty.CURRENTGUIDER = this.CURRENTGUIDER;
            GlobalProperty.CURRENTTAKEORDERMARKNO = this.CURRENTTAKEORDERMARKNO;
            GlobalProperty.CURRENTTAKEORDERMARKNOS = this.CURRENTTAKEORDERMARKNOS;
            GlobalProperty.AdditionalOrderDateTime = this.AdditionalOrderDateTime;
            GlobalProperty.ApplyPassProduct = this.ApplyPassProduct;
            GlobalProperty.CURRENTTICKET = this.CURRENTTICKET;
            GlobalProperty.CURRENTCUSTOMER = this.CURRENTCUSTOMER;
        }

        /// <summary>
        /// The single mark comes first when non-zero, followed by the list. For example, 5 and [7,
        /// 8] give [5, 7, 8]. Duplicates are kept, and a zero single mark with a null list gives an
        /// empty list.
        /// </summary>
        public List<long> CheckHangOrder()
        {
            List<long> list = new List<long>();
            if (this.CURRENTTAKEORDERMARKNO != 0L)
            {
                list.Add(this.CURRENTTAKEORDERMARKNO);
            }
            if (this.CURRENTTAKEORDERMARKNOS != null)
            {
                list.AddRange(this.CURRENTTAKEORDERMARKNOS);
            }
            return list;
        }

        /// <summary>
        /// Resets only the globals; this instance's saved values are left as they were.
        /// </summary>
        public void ClearCache()
        {
            GlobalProperty.ApplyCustomerPoint = false;
            GlobalProperty.AWAITCASEITEM = new Dictionary<long, decimal>();
            GlobalProperty.CURRENTGUIDER = new Guider();
            GlobalProperty.CURRENTTAKEORDERMARKNO = 0L;
            GlobalProperty.CURRENTTAKEORDERMARKNOS = new List<long>();
            GlobalProperty.AdditionalOrderDateTime = null;
            GlobalProperty.ApplyPassProduct = false;
            GlobalProperty.CURRENTTICKET = new V_Ticket();
            GlobalProperty.CURRENTCUSTOMER = new Customer();
        }
    }
}
