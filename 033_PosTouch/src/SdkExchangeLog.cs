/*
 * Point-exchange log entry holding a uid, the customer, the points exchanged, a timestamp string
 * and remarks, each behind an explicit backing field.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class SdkExchangeLog
    {
        private long _uid;
        private SdkCustomer _sdkCustomer;
        private decimal _exchangePoint;
        private string _datetime;
        private string _remarks;

        public long uid { get => _uid; set => _uid = value; }
        internal SdkCustomer sdkCustomer { get => _sdkCustomer; set => _sdkCustomer = value; }
        public decimal exchangePoint { get => _exchangePoint; set => _exchangePoint = value; }    
        /// <summary>
        /// Kept as a string, so no date parsing or format is applied here.
        /// </summary>
        public string datetime { get => _datetime; set => _datetime = value; }    
        public string remarks { get => _remarks; set => _remarks = value; }
    }
}
