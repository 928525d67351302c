namespace PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;

/// <summary>
/// ProductSelector列表页面控件的设置
/// </summary>
public partial class ProductSelectorViewSetting
{
    /// <summary>
    /// Only the products the cashier is allowed to sell are listed (the category pages pass it to
    /// the category query).
    /// </summary>
    public bool LimitProductAuth { get; set; }

    public ProductSelectorMode StartMode
    {
        get; set;
    }

    /// <summary>
    /// Handler for the selected product; it may be left null.
    /// </summary>
    public IProductHandler ProductHandler
    {
        get; set;
    }

    public bool EnablePeriodTimeMenu
    {
        get; set;
    }
    /// <summary>
    /// 是否启用分类中已隐藏的分类，默认启用 True. 商品中心-分类设置-分类从线上点单隐藏后不展示
    /// </summary>
    public bool EnableCategoryHideFromClient
    {
        get; set;
    } = true;

    /// <summary>
    /// 是否启用展示多级分类，默认启用。True. 某些场景需要禁止显示多级分类的，比如：添加商品优惠券，只支持添加非多级的分类
    /// </summary>
    public bool EnableShowMultistageCategory
    {
        // Set to false where only single-level categories may be chosen, such as product coupons.
        get; set;
    } = true;

    /// <summary>
    /// 是否合并多规格条码，默认启用 True 
    /// </summary>
    public bool EnableMergeMultiSpecProduct
    {
        get; set;
    } = true;

    /// <summary>
    /// 是否开启：新建商品按钮，默认开启 True
    /// </summary>
    public bool EnableShowCreateProductNode
    {
        get; set;
    } = true;

    /// <summary>
    /// 是否开启：新建临时商品按钮，暂时只商品优惠券可以用 默认不开启 
    /// </summary>
    public bool EnableShowCreateTempProductNode
    {
        // Off by default; the property note says only product coupons use it.
        get; set;
    } = false;

    /// <summary>
    /// 是否开启：新建活动组合按钮 默认开启 True 
    /// </summary>
    public bool EnableShowPromotionComboNode
    {
        get; set;
    } = true;

    /// <summary>
    /// 是否开启：转换非平台分类按钮 默认开启 True
    /// </summary>
    public bool EnableShowPassProductCategoryNode
    {
        get; set;
    } = true;

    /// <summary>
    /// 是否开启：新建分类按钮 默认开启 True
    /// </summary>
    public bool EnableShowCreateCategoryNode
    {
        get; set;
    } = true;

    /// <summary>
    /// 是否开启：需要转换商品按钮 默认开启 True
    /// </summary>
    public bool EnableShowNullBarcodeProductNode
    {
        get; set;
    } = true;

    /// <summary>
    /// SearchBox输入框鼠标点击之后是否需要跳转SearchProductView 转到搜索界面。如果null也就是默认启用 True 
    /// </summary>
    public bool EnableSearchBoxClickToSearchView
    {
        // Defaults to true, so the search box opens the search view unless a caller turns it off.
        get; set;
    } = true;

    /// <summary>
    /// 禁用活动 / 组合 预设值：启用 True
    /// </summary>
    public bool SearchPromotionComboEnabled
    {
        get; set;
    } = true;


    /// <summary>
    /// 禁用 直通菜 预设值：启用 True
    /// </summary>
    public bool SearchPassProductEnabled
    {
        get; set;
    } = true;

    /// <summary>
    /// 搜索出库异常商品
    /// </summary>
    public bool EnableSearchNoStock
    {
        get; set;
    } = true;

    /// <summary>
    /// 是否开启entity自定义属性 为8 的时候搜索
    /// </summary>   
    public bool EnableSearchAttribute9
    {
        get; set;
    } = true;

    /// <summary>
    /// 选商品时是否显示包装单位。默认显示
    /// </summary>   
    public bool EnableCaseProduct
    {
        get; set;
    } = true;

    /// <summary>
    /// 查询出库商品时，是否显示出库异常的商品
    /// </summary>
    public bool ReqeustStockProduct
    {
        // Off by default, unlike the other search flags in this class.
        get; set;
    } = false;


    /// <summary>
    /// Products to hide for the current period menu; null means none are hidden.
    /// </summary>
    public IEnumerable<long> PeriodtimeMenuHideProductUids
    {
        get; set;
    }
}
