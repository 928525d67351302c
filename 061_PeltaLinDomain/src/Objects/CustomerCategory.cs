/*
 * Describes a customer category with a discount, flags and a purchase amount. The first four
 * properties use explicit backing fields but add no logic, so they behave the same as the auto
 * properties after them.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable()]
    public class CustomerCategory
    {
        private long _uId;
        public long uid
        {
            get { return _uId; }
            set { _uId = value; }
        }

        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private double _discount;
        public double discount
        {
            get { return _discount; }
            set { _discount = value; }
        }

        private int _enable;
        public int enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public int isPoint { get; set; }
        public int payUpgrade { get; set; }
        public decimal purchaseAmount { get; set; }

        /// <summary>
        /// This is nullable, so an unset value stays null rather than becoming 0.
        /// </summary>
        public int? isLimitDiscountTimes { get; set; }
    }
}
