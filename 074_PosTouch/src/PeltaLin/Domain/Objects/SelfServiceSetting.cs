/*
 * Holds one self-service settings record as a plain data object: each value sits in a private
 * field behind a virtual get/set property, with no checks or logic, so whatever is assigned is
 * read back unchanged.
 */
namespace PeltaLin.Domain.Objects
{
    public class SelfServiceSetting
    {
        /// <summary>
        /// Leaves every field at its default: uid and serviceMode start at zero, the nullable
        /// values and the JSON string at null.
        /// </summary>
        public SelfServiceSetting()
        {
        }

        private long _uid;
        public virtual long uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        private short _serviceMode;
        /// <summary>
        /// Unlike orderMode and payMode this one cannot be null, so an unset value reads as 0.
        /// </summary>
        public virtual short serviceMode
        {
            get { return _serviceMode; }
            set { _serviceMode = value; }
        }

        private short? _orderMode;
        public virtual short? orderMode
        {
            get { return _orderMode; }
            set { _orderMode = value; }
        }

        private short? _payMode;
        public virtual short? payMode
        {
            get { return _payMode; }
            set { _payMode = value; }
        }

        private decimal? _seatsPrice;
        public virtual decimal? seatsPrice
        {
            get { return _seatsPrice; }
            set { _seatsPrice = value; }
        }

        private string _payMethodOptionJson;
        /// <summary>
        /// Kept as raw text; nothing here parses it or checks that it is valid JSON.
        /// </summary>
        public virtual string payMethodOptionJson
        {
            get { return _payMethodOptionJson; }
            set { _payMethodOptionJson = value; }
        }

        private int? _originOrderNumber;
        public virtual int? originOrderNumber
        {
            get { return _originOrderNumber; }
            set { _originOrderNumber = value; }
        }
    }
}
