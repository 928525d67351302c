/*
 * Holds one product tag as a plain record, with each public property reading and writing its own
 * private field without checks, so values such as a null name are stored as given.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Runtime serialization copies these private fields, so renaming a field changes the
    /// serialized form.
    /// </summary>
    [Serializable]
    public class ProductTag
    {
        private int _userId;
        private long _uid;
        private string _name;
        private int? _orderIndex;
        private long _groupUid;

        public int userId
        { get { return _userId; } set { _userId = value; } }

        public long uid
        { get { return _uid; } set { _uid = value; } }

        public string name
        { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Nullable, so a tag can have no order index at all, while the other numbers default to
        /// zero.
        /// </summary>
        public int? orderIndex
        { get { return _orderIndex; } set { _orderIndex = value; } }

        public long groupUid
        { get { return _groupUid; } set { _groupUid = value; } }

        public ProductTag() { }
    }
}
