/*
 * Links one product uid to one tag uid for a user id, stamped with a creation time.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Unlike ProductTag, this class lacks the Serializable attribute, so runtime binary
    /// serialization rejects it.
    /// </summary>
    public class productTagMapping
    {
        private int _userId;
        private long _productUid;
        private long _productTagUid;
        private DateTime _createdDateTime;

        public int userId
        { get { return _userId; } set { _userId = value; } }

        public long productUid { get { return _productUid; } set { _productUid = value; } }

        public long productTagUid { get { return _productTagUid; } set { _productTagUid = value; } }

        /// <summary>
        /// Left unset, this reads as DateTime.MinValue.
        /// </summary>
        public DateTime createdDateTime { get { return _createdDateTime; } set { _createdDateTime = value; } }

        public productTagMapping() { }
    }
}
