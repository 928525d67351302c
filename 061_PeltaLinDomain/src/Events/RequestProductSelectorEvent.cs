using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// Opens the product selector, either as a dialog or as the full selector.
    /// </summary>
    public class RequestProductSelectorEvent : BaseEvent<RequestProductSelectorEventArgs> { }

    public class RequestProductSelectorEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 使用弹窗模式的商品选择器，如果使用弹窗模式，那么商品选择器
        /// 就不会使用商品选择器中的购物篮功能
        /// </summary>
        public bool UseProductSelectorDialog { get; set; }

        /// <summary>
        /// 弹窗选择器的界面类型
        /// </summary>
        public ProductSelectorDialogStyle ProductSelectorDialogStyle { get; set; }

        /// <summary>
        /// 搜索已选择商品时是否包含套餐信息
        /// </summary>
        public bool SearchPromotionComboEnabled { get; set; }

        /// <summary>
        /// 根据模式处理要显示的商品集合，比如模式为0时
        /// 只显示商品名称
        /// </summary>
        public virtual IProductHandler Handler { get; set; }

        /// <summary>
        /// 通过这个变量Set进去的目的是可以让SearchProductForm不会引用到ProductSelectorForm
        /// 而是引用到IProductSelectorFunctionEntry接口
        /// </summary>
        public virtual ProductSelectorFunctionEntry FunctionEntry { get; set; }

        /// <summary>
        /// Search options and results for the selector. Can be null when defaults are enough.
        /// </summary>
        public SearchProductF5Param SearchProductF5Param { get; set; }

    }

    /// <summary>
    /// Filter settings in, chosen products out through ReturnProducts.
    /// </summary>
    public partial class SearchProductF5Param : IDisposable
    {
        /// <summary>
        /// 这个值用于界面中定位当前选择的商品
        /// </summary>
        public string CurrBarCode { get; set; }

        /// <summary>
        /// 当前商品Uid
        /// </summary>
        public long CurrUid { get; set; }

        /// <summary>
        /// 是否不显示已经被选中的商品
        /// </summary>
        public bool NotSelectHideProduct { get; set; }

        /// <summary>
        /// 类别是否包含客户端不显示
        /// </summary>
        public bool IsCategoryHideFromClient { get; set; }
        /// <summary>
        /// 父窗体标题
        /// </summary>
        public string FormTitle { get; set; }
        /// <summary>
        /// 父窗体标识值
        /// </summary>
        public int ParentFormFlag { get; set; }
        /// <summary>
        /// 查询商品的主窗体中的事件
        /// </summary>
        public bool IsMainForm { get; set; }
        /// <summary>
        /// 是否开启商品条码顺序排序
        /// </summary>
        public bool IsProductOrderByBarcode { get; set; }
        /// <summary>
        /// 是否为预约界面使用，（预约界面不需要开采购界面的新商品上架开关）
        /// </summary>
        public bool IsAppointment { get; set; }

        /// <summary>
        /// 是否筛选出库商品
        /// </summary>
        public bool FilterStockFlowOutReturn { get; set; }

        /// <summary>
        /// 限制折扣时不能选择这个售价的商品
        /// </summary>
        public decimal? LimitNotSameSellPrice { get; set; }

        /// <summary>
        /// 限制折扣价时不能选择这个商品Uid的商品
        /// </summary>
        public long? LimitProductUid { get; set; }
        /// <summary>
        /// 是否过滤属性9商品
        /// </summary>
        public bool IsFilterAttribute9 { get; set; } = true;

        /// <summary>
        /// 现在的商品
        /// </summary>
        public List<Product> CurrentProducts { get; set; }

        /// <summary>
        /// 返回商品
        /// </summary>
        public List<Product> ReturnProducts { get; set; }

        public void Dispose() { }
    }
}
