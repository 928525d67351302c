/*
 * Serializable holder that extends Owner with a customer money amount, a customer point amount, a
 * list of SdkTicketItems and a timestamp. Each property only reads or writes its backing field,
 * with no checks or defaults, so sdkTicketItems stays null until it is assigned.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class AddTicketObject : Owner
    {
        private decimal _customerMoney;

        public decimal customerMoney
        {
            get { return _customerMoney; }
            set { _customerMoney = value; }
        }
        private decimal _customerPoint;

        public decimal customerPoint
        {
            get { return _customerPoint; }
            set { _customerPoint = value; }
        }
        private List<SdkTicketItems> _sdkTicketItems;

        public List<SdkTicketItems> sdkTicketItems
        {
            get { return _sdkTicketItems; }
            set { _sdkTicketItems = value; }
        }
        private DateTime _datetime;

        public DateTime datetime
        {
            get { return _datetime; }
            set { _datetime = value; }
        }
    }
}
