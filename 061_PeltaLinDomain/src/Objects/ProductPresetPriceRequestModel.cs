/*
 * Preset price for one product over a date range with an enable flag, exposed as virtual
 * properties over private fields with no added logic.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商品预设价格
    /// </summary>
    public class ProductPresetPriceRequestModel
    {
        #region Private Members
        private long _productUid;
        private long _uid;
        private decimal _price;
        /// <summary>
        /// Both range ends are non-nullable DateTime, so an unset bound reads as DateTime.MinValue.
        /// </summary>
        private DateTime _beginDateTime;
        private DateTime _endDateTime;
        /// <summary>
        /// Kept as an int rather than a bool, as are the enable flags of the other models here.
        /// </summary>
        private int _enable;

        #endregion

        #region Public Properties

        public virtual long uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        /// <summary>
        /// 对应商品的uid
        /// </summary>
        public virtual long productUid
        {
            get { return _productUid; }
            set { _productUid = value; }
        }

        /// <summary>
        /// 预设价格
        /// </summary>
        public virtual decimal price
        {
            get { return _price; }
            set { _price = value; }
        }

        /// <summary>
        /// 预设起始日期
        /// </summary>
        public virtual DateTime beginDateTime
        {
            get { return _beginDateTime; }
            set { _beginDateTime = value; }
        }

        /// <summary>
        /// 预设截止日期
        /// </summary>
        public virtual DateTime endDateTime
        {
            get { return _endDateTime; }
            set { _endDateTime = value; }
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        public virtual int enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        #endregion
    }
}
