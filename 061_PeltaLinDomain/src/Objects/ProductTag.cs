/*
 * Records for product tags. ProductTag names a tag with its uid, its group uid and an optional
 * display order, and is marked Serializable. productTagMapping links one product uid to one tag
 * uid with a creation time and is not marked Serializable. Both keep each value in a private
 * backing field behind a get/set property with no checks.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductTag
    {
        private Int32 _userId;
        private Int64 _uid;
        private String _name;
        /// <summary>
        /// orderIndex is nullable, so a tag can have no display order at all.
        /// </summary>
        private Nullable<Int32> _orderIndex;
        private Int64 _groupUid;
        /// <summary>
        /// 商户ID
        /// </summary>
        public Int32 userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        /// <summary>
        /// 标签UID
        /// </summary>
        public Int64 uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        /// <summary>
        /// 标签名称
        /// </summary>
        public String name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// 显示顺序
        /// </summary>
        public Nullable<Int32> orderIndex
        {
            get { return _orderIndex; }
            set { _orderIndex = value; }
        }

        public Int64 groupUid
        {
            get { return _groupUid; }
            set { _groupUid = value; }
        }
    }

    /// <summary>
    /// One entry per product and tag pair, with the tag referenced by its uid as a plain Int64 and
    /// no reference to a ProductTag object.
    /// </summary>
    public class productTagMapping
    {
        private Int32 _userId;
        private Int64 _productUid;
        private Int64 _productTagUid;
        private DateTime _createdDateTime;
        
        public Int32 userId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        public Int64 productUid
        {
            get { return _productUid; }
            set { _productUid = value; }
        }
        public Int64 productTagUid
        {
            get { return _productTagUid; }
            set { _productTagUid = value; }
        }
        public DateTime createdDateTime
        {
            get { return _createdDateTime; }
            set { _createdDateTime = value; }
        }
    }
}
