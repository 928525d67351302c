/*
 * Defines the contracts that the point-of-sale domain's services, screens and plug-ins are written
 * against. They cover payment screen settings, product selection and attribute editing, staged
 * web-order processing, the shopping cart and its editor toolbar, extra per-item checkout data,
 * sync processing, system notifications and settings defaults, and third-party coupons. Only
 * signatures appear here, so behaviour belongs to the implementers. The types are linked through
 * inheritance: the item-info interfaces build on ICheckoutKey in layers, and ITicketOrder joins
 * order information with IRemarkWriteable. Many cart operations take a ShoppingcartCheckoutMode
 * and report failure through a bool result and an out message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PosCheckout;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Services;
using cn.dalrerio.peltalin.checkout.discount;
using cn.dalrerio.peltalin.checkout.vo;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// Only the two captions are read-only, so implementers fix the texts while callers can switch
	/// every show and edit flag at run time.
	/// </summary>
	public interface IPaymentViewSetting
	{
		string PayemntCaption { get; }

		string NeedPayAmountCaption { get; }

		bool IsNeedPayAmountCanEdit { get; set; }

		bool IsShowCustomerEdit { get; set; }

		bool IsShowGuiderEdit { get; set; }

		bool IsShowTagEdit { get; set; }

		bool IsShowRemarkEdit { get; set; }

		bool IsShowDiscountEdit { get; set; }

		bool IsShowCouponEdit { get; set; }

		bool IsShowCustomerPointEdit { get; set; }

		bool IsShowPromotionEdit { get; set; }
	}

    /// <summary>
    /// Init takes the product and its candidate attributes, and the ticket item service defaults to
    /// null so callers may leave it out. Validate reports a failure text through msg.
    /// </summary>
    public interface IProductAttributeEditorService
    {
        void Init(Product product, IEnumerable<ProductAttribute> productAttributes, ITicketItemService ticketItemService = null);

        bool Validate(out string msg);

        IEnumerable<ProductAttribute> GetSelectedProductAttributes();
    }

    /// <summary>
    /// OnSelected and OnRemoved receive the same three arguments, so a handler can treat adding and
    /// removing an entry symmetrically. OnSearchKeyChanged answers each keyword with a bool.
    /// </summary>
    public interface IProductHandler
    {
        /// <param name="functionEntry">当前所属的功能</param>
        /// <param name="entry">产品点击事件源</param>
        void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected);
        void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected);

        bool OnSearchKeyChanged(string keyword);
    }

    public interface IProductImageLoader
    {
        /// <summary>
        /// 如果产品图片路径有变化或者产品首次加载的时候，应该触发这个事件来检查
        /// </summary>
        void CheckProductImagePath(Image productImage, ProductType productType, string imagePath);

        /// <summary>
        /// 产品图片刷新服务刷新产品图片后向产品图片发送通知
        /// </summary>
        void RefreshProductImage(Image productImage, ProductType productType, ImageSource imageSource);

        void StopImageRefresher();
    }

    /// <summary>
    /// Runs a web order in two ways: ManualPerformStep for one supplied step, or AutoPerform from
    /// just the order number. Both return a ProductOrderStepResult.
    /// </summary>
    public interface IProductOrderExecutor
    {
        ProductOrderStepResult ManualPerformStep(ProductOrderStep productOrderStep);
        ProductOrderStepResult AutoPerform(string webOrderNo);
        string GetProcessingOrderNo();
    }
    /// <summary>
    /// Order numbers arrive one at a time or as a sequence through the Add overloads, and a
    /// separate Start call begins processing. ManualPerformStep has the same signature here as on
    /// IProductOrderExecutor.
    /// </summary>
    public interface IProductOrderProcessor
    {
        void Add(string webOrderNO);
        void Add(IEnumerable<string> webOrderNos);
        void Start();
        ProductOrderStepResult ManualPerformStep(ProductOrderStep productOrderStep);
    }

    /// <summary>
    /// Each record carries the pay method as both a code and a name, the amount paid, the amount
    /// refunded and a creation time.
    /// </summary>
    public interface IProductOrderRefundPayment
    {
        int payMethodCode { get; set; }
        string payMethodName { get; set; }
        decimal payAmount { get; set; }
        decimal refundAmount { get; set; }
        DateTime createDateTime { get; set; }
    }
    /// <summary>
    /// Has one handler per stage, from receiving through production and dispatch to completion.
    /// Each handler takes a ProductOrderStep and returns a ProductOrderStepResult, so a caller can
    /// pick the handler that matches a step.
    /// </summary>
    public interface IProductOrderService
    {
        ProductOrderStepResult OnReceivedOrder(ProductOrderStep step);
        ProductOrderStepResult OnWaitingForProduction(ProductOrderStep step);
        ProductOrderStepResult OnProduction(ProductOrderStep step);
        ProductOrderStepResult OnProduced(ProductOrderStep step);
        ProductOrderStepResult OnWaitingForDispatch(ProductOrderStep step);
        ProductOrderStepResult OnDispatch(ProductOrderStep step);
        ProductOrderStepResult OnDispatched(ProductOrderStep step);
        ProductOrderStepResult OnComplete(ProductOrderStep step);
    }

    /// <summary>
    /// Has two reads: the plain remark and the remark with the additional remark added.
    /// </summary>
    public interface IRemarkWriteable
    {
        string GetRemark();

        string GetRemarkWithAdditionalRemark();

        void SetRemark(string remark);

        void AppendAdditionalRemark(string remark);

        /// <summary>
        /// Pairs a Predicate&lt;object&gt; with a note. HaveReuqeustAdditionalRemark later answers
        /// with a bool and passes a note back through its out parameter.
        /// </summary>
        void AddReuqeustAdditionalRemark(Predicate<object> canExecute, string note);

        bool HaveReuqeustAdditionalRemark(out string note);
    }

    /// <summary>
    /// Exposes the cart as a V_Ticket with its Customer. It raises events for single and batch item
    /// changes, replacement, clearing, checkout responses, selection, customer changes, placing
    /// orders, payment and cancelled payment.
    /// </summary>
    public interface IShoppingcart
    {
        event EventHandler<ShoppingcartChangedEventArgs> ShoppingcartChanged;

        event EventHandler<ShoppingcartChangedEventArgs> OnceShoppingcartChanged;

        event EventHandler<ShoppingcartItemAddedEventArgs> ShoppingcartItemAdded;

        event EventHandler<ShoppingcartItemsAddedEventArgs> ShoppingcartItemsAdded;

        event EventHandler<ShoppingcartItemRemovedEventArgs> ShoppingcartItemRemoved;

        event EventHandler<ShoppingcartItemsRemovedEventArgs> ShoppingcartItemsRemoved;

        event EventHandler<ShoppingcartItemsReplacedEventArgs> ShoppingcartItemsReplaced;

        event EventHandler<ShoppingcartClearedEventArgs> ShoppingcartCleared;

        event EventHandler<ShoppingcartCheckoutResponsedEventArgs> ShoppingcartCheckoutResponsed;

        event EventHandler<ShoppingcartItemSelectedEventArgs> SelectedItemChanged;

        event EventHandler<ShoppingcartCustomerChangedEventArgs> CustomerChanged;

        event EventHandler<ShoppingcartPlaceOrderEventArgs> ShoppingcartPlaceOrder;

        event EventHandler<ShoppingcartPaidEventArgs> ShoppingcartPaid;

        event EventHandler<ShoppingcartPayCancelledEventArgs> ShoppingcartPayCancelled;

        V_Ticket Shoppingcart { get; }

        Customer Customer { get; }

        /// <summary>
        /// The three overloads add, in turn, the created item and a message as out values, so
        /// callers choose the overload by the outputs they need.
        /// </summary>
        bool AddProductWithDefaultQuantity(AddProductModel addItem, ShoppingcartCheckoutMode checkoutMode);
        bool AddProductWithDefaultQuantity(AddProductModel addItem, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem);
        bool AddProductWithDefaultQuantity(AddProductModel addItem, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem, out string msg);

        void ItemRemove(V_TicketItem item);

        bool OpenItemEditor(V_TicketItem item, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem);

        /// <summary>
        /// Differs from the shorter overload only by the isFirstEdit flag.
        /// </summary>
        bool OpenItemEditor(V_TicketItem item, bool isFirstEdit, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem);

        /// <summary>
        /// 打开添加产品，导入条码框
        /// </summary>
        bool RequestTicketItemEditor(Product product);
        bool RequestTicketItemEditor(AddProductModel addProductModel);
        /// <summary>
        /// The overloads accept a bare product, a prepared AddProductModel, or a product together
        /// with the BarcodeInfo read from a scan.
        /// </summary>
        bool RequestTicketItemEditor(Product product, BarcodeInfo barcodeInfo);
        bool HasRequestProductAttributePackage(IEnumerable<ProductAttributePackage> attributePackages);

        V_TicketItem BuildShoppingcartItem(Product product, decimal quantity);

        /// <summary>
        /// Checks a proposed price for a product and returns a bool together with an explanatory
        /// msg.
        /// </summary>
        bool CheckLimitMinSellPrice(Product product, decimal newPrice, out string msg);

        /// <summary>
        /// 校验改价原因是否必填
        /// 只有改价之类需要改价原因的时候，才需要传入对应的item
        /// </summary>
        bool CheckChangeReason(V_TicketItem item, out string msg);
        /// <summary>
        /// The parameter named asyncCheckout is a ShoppingcartCheckoutMode, the same type the
        /// cart's mutators take. AbortCheckout takes no arguments.
        /// </summary>
        void Checkout(ShoppingcartCheckoutMode asyncCheckout);

        void AbortCheckout();

        void OnShoppingcartChanged();

        bool RemoveProduct(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode checkoutMode, out string msg);

        /// <summary>
        /// The one-unit methods take no amount, while DecreaseQuantity and IncreaseQuantity take a
        /// decimal changedQuantity.
        /// </summary>
        bool RemoveOneUnitProduct(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool AddOneUnitProduct(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool DecreaseQuantity(V_TicketItem shoppingcartItem, decimal changedQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool IncreaseQuantity(V_TicketItem shoppingcartItem, decimal changedQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool AddPromotionComboGroup(AddPromotionComboGroupModel addItem, ShoppingcartCheckoutMode checkoutMode, out string msg);
        /// <summary>
        /// Matches the overload above and also returns a qty as a decimal.
        /// </summary>
        bool AddPromotionComboGroup(AddPromotionComboGroupModel addItem, ShoppingcartCheckoutMode checkoutMode, out decimal qty, out string msg);

        /// <summary>
        /// Decrease and remove take a RemovePromotionComboGroupModel, while increase and modify
        /// take a ModifyPromotionComboGroupModel.
        /// </summary>
        bool DecreaseQuantityPromotionComboGroup(RemovePromotionComboGroupModel modifyGroup, decimal removeQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool IncreaseQuantityPromotionComboGroup(ModifyPromotionComboGroupModel modifyGroup, decimal changeQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool RemovePromotionComboGroup(RemovePromotionComboGroupModel removeGroup, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool RemoveOneUnitPromotionComboGroup(RemovePromotionComboGroupModel modifyGroup, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool ModifyPromotionComboGroup(ModifyPromotionComboGroupModel modifyGroup, ShoppingcartCheckoutMode checkoutMode, out string msg);

        bool IsTimingProduct(V_TicketItem shoppingcartItem);

        bool IsWeightProductOrWeightBarcodeProduct(V_TicketItem shoppingcartItem);

        /// <summary>
        /// First and ForEach pass the cart, an item and an int to the delegate. First returns a
        /// V_TicketItem chosen by the predicate.
        /// </summary>
        V_TicketItem First(Func<V_Ticket, V_TicketItem, int, bool> action);

        void ForEach(Action<V_Ticket, V_TicketItem, int> action);

        IPackageProductInput GetPackageProductInput();

        IEnumerable<PromotionCoupon> GetCoupons();

        void AppendCoupon(IEnumerable<PromotionCoupon> coupons, ShoppingcartCheckoutMode checkoutMode);

        void RemoveCoupon(Predicate<PromotionCoupon> predicate, ShoppingcartCheckoutMode checkoutMode);

        /// <summary>
        /// SystemClear carries a reason string and UserClear carries none. EnableClear answers
        /// whether clearing is allowed.
        /// </summary>
        void SystemClear(string reason);

        void UserClear();

        bool EnableClear();

        void SetCustomer(Customer customer, ShoppingcartCheckoutMode checkoutMode);

        void SetSelectedItem(V_TicketItem item);

        bool PlaceOrder(IntPtr owner);

        void SetDisableDiscountItem(DiscountDisplayItem discountDisplayItem);

        bool UseScalePanel();

        IHangOrderHandler GetHangOrderHandler();

        IEnumerable<SaleGuider> GetTicketGuiders();

        void SetTicketGuiders(IEnumerable<SaleGuider> guiders);

        /// <summary>
        /// A coupon can be marked unused either as a PromotionCoupon object or by its code string.
        /// </summary>
        bool UnusedPromotionCoupon(PromotionCoupon coupon, ShoppingcartCheckoutMode checkoutMode, out string msg);
        bool UnusedPromotionCoupon(string couponCode, ShoppingcartCheckoutMode checkoutMode, out string msg);
        bool UsedPromotionCoupon(PromotionCoupon coupon, ShoppingcartCheckoutMode checkoutMode, out string msg);
    }
    /// <summary>
    /// State is an untyped object, so its readers must cast it.
    /// </summary>
    public interface IShoppingcartActionModel
    {
        object State { get; set; }
    }
    /// <summary>
    /// Both members are read-only and give a cart's discount result and payment product provider
    /// together.
    /// </summary>
    public interface IShoppingcartContext
    {
        DiscountResult DiscountResult { get; }
        IPaymentProductProvider PaymentProductProvider { get; }
    }
    public interface IShoppingcartEditorBarItem
    {
        /// <summary>
        /// 获取Id
        /// </summary>
        int Id { get; }
        /// <summary>
        /// 获取标题
        /// </summary>
        string Caption { get; }
        /// <summary>
        /// 获取数据模板
        /// </summary>
        string DataTemplateKey { get; }
        /// <summary>
        /// 获取或设置所有者
        /// </summary>
        IntPtr Owner { get; set; }
        /// <summary>
        /// 获取默认排序号
        /// </summary>
        int DefaultSortNumber { get; }
        /// <summary>
        /// 判断是否可用
        /// </summary>
        bool Enable();
        /// <summary>
        /// Pairs with Enable, so an item can be shown but disabled.
        /// </summary>
        bool IsVisible();
        /// <summary>
        /// 功能项的点击方法
        /// </summary>
        void OnClick();
        /// <summary>
        /// 触发点击选中外部调用它方法
        /// </summary>
        void OnShoppingcartItemSelected(V_Ticket shoppingcart, V_TicketItem selectedItem);
        /// <summary>
        /// 选中返回购物车实例对象
        /// </summary>
        void UpdateShoppingcartInstance(IShoppingcart instance);

        /// <summary>
        /// 绑定快捷键
        /// </summary>
        PeltaLinShortcutKeyInfo[] GetShortcutKeyInfos();
        /// <summary>
        /// Returns a WPF Rect from System.Windows.
        /// </summary>
        Rect GetDesignRect();
        /// <summary>
        /// 默认true
        /// 是否显示当前行业
        /// </summary>
        bool IndustryDisplay();
    }

    /// <summary>
    /// Adds a string BatchGroupId to the item info and checkout key it inherits.
    /// </summary>
    public interface IShoppingcartGroupItemAdditionalInfo : IShoppingcartItemAdditionalInfo, ICheckoutKey
    {
        string BatchGroupId { get; set; }
    }
    /// <summary>
    /// CheckoutGroupSplitMerge receives the new and old TicketItemPackage, the
    /// DiscountCompositeGroup and a PropertyBag of extra data.
    /// </summary>
    public interface IShoppingcartGroupItemAdditionalInfoWithQuantity : IShoppingcartGroupItemAdditionalInfo, IShoppingcartItemAdditionalInfo, ICheckoutKey
    {
        void CheckoutGroupSplitMerge(TicketItemPackage newPackage, TicketItemPackage oldPackage, DiscountCompositeGroup group, PropertyBag data);
    }
    /// <summary>
    /// AdditionalInfoType tags each piece of info, and CheckoutItemSplitMerge receives a single
    /// model describing the split or merge.
    /// </summary>
    public interface IShoppingcartItemAdditionalInfo : ICheckoutKey
    {
        ShoppingcartAdditionalInfoType AdditionalInfoType { get; }
        void CheckoutItemSplitMerge(CheckoutItemSplitMergeModel model);
    }
    /// <summary>
    /// Builds item info from three sources: an ADO.NET DataRow, a DbDataReader row, or a Json.NET
    /// reader together with its token.
    /// </summary>
    public interface IShoppingcartItemAdditionalInfoFactory
    {
        IShoppingcartItemAdditionalInfo Build(DataRow dataRow);

        IShoppingcartItemAdditionalInfo Build(DbDataReader dataReader);

        IShoppingcartItemAdditionalInfo Build(JsonReader reader, JToken token);
    }
    /// <summary>
    /// Receives the item and its proposed new quantity, and returns a bool with a msg.
    /// </summary>
    public interface IShoppingcartItemQuantityChangeable
    {
        bool ValidateItemQuantityChange(V_TicketItem item, decimal newQuantity, out string msg);
    }
    /// <summary>
    /// Process returns a bool for each SyncContent.
    /// </summary>
    public interface ISyncContentProcessor
    {
        /// <summary>
        /// 获取优先级
        /// </summary>
        int Level { get; }
        bool Process(SyncContent content);
    }

    /// <summary>
    /// Names the sync entities the filter applies to and the SyncState it filters in. Filter then
    /// decides each SyncDefinitionItem.
    /// </summary>
    public interface ISyncFilter
    {
        IEnumerable<string> FilterSyncEntitieNames { get; }
        SyncState FilterInState { get; }
        bool Filter(SyncDefinitionItem data);
    }

    public interface ISyncSQLResultHandler
    {
        /// <summary>
        /// 处理具体的SQL结果
        /// </summary>
        void Process(IEnumerable<SyncSQLResult> result);
    }
    public interface ISystemNotificationSubscriber
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        int TypeNumber { get; }

        /// <summary>
        /// 消息处理
        /// </summary>
        void Process(SyncSystemNotification notification);
    }
    /// <summary>
    /// Returns the default as a string and passes its SystemSettingDefaultMode back through an out
    /// parameter.
    /// </summary>
    public interface ISystemSettingDefaultValueHandler
    {
        string GetDefaultValue(string key, out SystemSettingDefaultMode mode);
    }
    public interface ITask
    {
        void Execute();
    }

    /// <summary>
    /// Prepare, BeforeConsume, Consume and Cancel each use a V2 request and response pair, with a
    /// bool result and a msg. BeforeConsume and Consume share their types.
    /// </summary>
    public interface IThirdPartyCouponServices
    {
        bool Prepare(ThirdPartyCouponPrepareV2RequestModel requestModel, out ThirdPartyCouponPrepareV2ResponseModel responseModel, out string msg);

        bool BeforeConsume(ThirdPartyCouponConsumeV2RequestModel requestModel, out ThirdPartyCouponConsumeV2ResponseModel responseModel, out string msg);

        bool Consume(ThirdPartyCouponConsumeV2RequestModel requestModel, out ThirdPartyCouponConsumeV2ResponseModel responseModel, out string msg);

        bool Cancel(ThirdPartyCouponCancelV2RequestModel requestModel, out ThirdPartyCouponCancelV2ResponseModel responseModel, out string msg);

        /// <summary>
        /// 返回是否支持指定的收款方式
        /// </summary>
        bool? Support(ThirdPartyCouponSupportV2RequestModel requestModel, out string msg);
    }
    /// <summary>
    /// Adds the selected tag UIds, as longs, to order information and remark editing.
    /// </summary>
    public interface ITicketOrder : IOrderInfo, IRemarkWriteable
    {
        IEnumerable<long> SelectedTagUIds { get; }
    }
    public interface IWindowLock
    {
        void Lock();
    }
}
