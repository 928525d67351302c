/*
 * GuiderScheduleSetting records one schedule entry for a guider at a given datetime, with a
 * schedule type and an optional rule reference. Every property is virtual and only reads or writes
 * its private backing field with no checks, so any value, including zero ids, is stored exactly as
 * given.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class GuiderScheduleSetting
    {
        /// <summary>
        /// userId is an int, while the other identifiers are 64-bit.
        /// </summary>
        private int _userId;
        private Int64 _uid;
        private Int64 _guiderUid;
        private DateTime _datetime;
        private int _scheduleType;
        /// <summary>
        /// Nullable, so an entry can exist without a schedule rule.
        /// </summary>
        private Int64? _scheduleRuleUid;
        private DateTime _createdDatetime;
        /// <summary>
        /// Stays null until an update time is assigned, unlike createdDatetime, which starts at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _updatedDatetime;

        public virtual int userId
        {
            get { return _userId; }
            set 
            { 
                _userId = value; 
            }
        }

        public virtual Int64 uid
        {
            get { return _uid; }
            set 
            { 
                _uid = value; 
            }
        }

        public virtual Int64 guiderUid
        {
            get { return _guiderUid; }
            set 
            { 
                _guiderUid = value; 
            }
        }

        public virtual DateTime datetime
        {
            get { return _datetime; }
            set 
            { 
                _datetime = value; 
            }
        }

        public virtual int scheduleType
        {
            get { return _scheduleType; }
            set 
            { 
                _scheduleType = value; 
            }
        }

        public virtual Int64? scheduleRuleUid
        {
            get { return _scheduleRuleUid; }
            set 
            { 
                _scheduleRuleUid = value; 
            }
        }

        public virtual DateTime createdDatetime
        {
            get { return _createdDatetime; }
            set 
            { 
                _createdDatetime = value; 
            }
        }

        public virtual DateTime? updatedDatetime
        {
            get { return _updatedDatetime; }
            set 
            { 
                _updatedDatetime = value; 
            }
        }

    }
}
