/*
 * Serializable table record with a uid, number, name, enable flag and created and updated times,
 * each held in a private field. An instance can be built empty and filled property by property, or
 * in one step through the six-argument constructor.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class SdkRestaurantTable
    {
        long _uid;
        string _number;
        string _name;
        int _enable;
        DateTime _createdDatetime;
        DateTime _updatedDatetime;



        public long uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        public string number
        {
            get { return _number; }
            set { _number = value; }
        }


        public string name
        {
            get { return _name; }
            set { _name = value; }
        }



        public int enable
        {
            get { return _enable; }
            set { _enable = value; }
        }



        public DateTime createdDatetime
        {
            get { return _createdDatetime; }
            set { _createdDatetime = value; }
        }



        public DateTime updatedDatetime
        {
            get { return _updatedDatetime; }
            set { _updatedDatetime = value; }
        }

        /// <summary>
        /// Leaves strings null, numbers 0 and both times at DateTime.MinValue. It lets code that
        /// creates an instance first and sets properties afterwards do so.
        /// </summary>
        public SdkRestaurantTable() { }

        /// <summary>
        /// Assigns the backing fields directly. No argument is checked, so nulls, or an updated
        /// time earlier than the created time, are stored as given.
        /// </summary>
        public SdkRestaurantTable(long uid, string number, string name, int enable, DateTime createdDatetime, DateTime updatedDatetime)
        {
            _uid = uid;
            _number = number;
            _name = name;
            _enable = enable;
            _createdDatetime = createdDatetime;
            _updatedDatetime = updatedDatetime;
        }
    }
}
