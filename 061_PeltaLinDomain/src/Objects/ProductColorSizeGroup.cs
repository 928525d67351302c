/*
 * Color and size group with uid, type, name, pinyin and an optional order number, each exposed
 * through a virtual property over a private field with no added logic.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商品颜色尺码分组
    /// </summary>
    public class ProductColorSizeGroup
    {
        #region Private Members

        private long _uid;
        /// <summary>
        /// Stored as a short here, unlike the int type fields of the color and size entries.
        /// </summary>
        private short _type;
        private string _groupName;
        private string _pinyin;
        private int? _orderNumber;


        #endregion

        #region Public Properties

        /// <summary>
        /// UId.
        /// </summary>
        public virtual long uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        public virtual short type
        {
            get { return _type; }
            set { _type = value; }
        }

        public virtual string groupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        public virtual string pinyin
        {
            get { return _pinyin; }
            set { _pinyin = value; }
        }

        /// <summary>
        /// Null when no order number has been set.
        /// </summary>
        public virtual int? orderNumber
        {
            get { return _orderNumber; }
            set { _orderNumber = value; }
        }

        #endregion
    }
}
