using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    public class CaseProductItem
    {
        public long uid { set; get; }
        /// <summary>
        /// 关联的父商品
        /// </summary>
        public long caseProductUid { set; get; }
        /// <summary>
        /// 商品替换原商品
        /// </summary>
        public long caseItemProductUid { set; get; }
        /// <summary>
        /// 替换商品数量
        /// </summary>
        public decimal caseItemProductQuantity { set; get; }
        /// <summary>
        /// 替换商品单位
        /// </summary>
        public long caseItemProductUnitUid { set; get; }
        /// <summary>
        /// 父商品单位
        /// </summary>
        public long caseProductUnitUid { set; get; }
        /// <summary>
        /// Nullable, so an unset dining mode stays null instead of reading as 0.
        /// </summary>
        public System.Nullable<Int32> DiningMode { get; set; }

        /// <summary>
        /// Stays null until assigned, so code that walks the alternatives must handle an unset list
        /// as well as an empty one.
        /// </summary>
        public IEnumerable<CaseProductItemExt> CaseProductItemExts { get; set; }
    }

    /// <summary>
    /// One alternative item for a plan entry; CaseProductItemUid holds the uid of the owning
    /// CaseProductItem.
    /// </summary>
    public class CaseProductItemExt
    {
        public Int64 Uid { get; set; }
        /// <summary>
        /// 关联出菜方案的父项
        /// </summary>
        public Int64 CaseProductItemUid { get; set; }
        /// <summary>
        /// 替换方案的商品Uid
        /// </summary>
        public Int64 SubstituteProductUid { get; set; }
        /// <summary>
        /// 替换商品单位
        /// </summary>
        public Int64 SubstituteProductUnitUid { get; set; }
        /// <summary>
        /// 替换商品数量
        /// </summary>
        public Decimal SubstituteProductQuantity { get; set; }
        /// <summary>
        /// 排序
        /// </summary>

        public int SortValue { get; set; }
    }
}
