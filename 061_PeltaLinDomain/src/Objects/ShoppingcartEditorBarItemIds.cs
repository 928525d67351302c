namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物车操作栏按钮的ID定义
    /// 强烈建议：取值范围必须为 -1 ~ 10000。 避免跟合作商的按钮ID冲突！
    /// </summary>
    public class ShoppingcartEditorBarItemIds
    {
        /// <summary>
        /// 修改数量
        /// </summary>
        public const int ModifyItemQuantity = 1;

        /// <summary>
        /// 修改单价
        /// </summary>
        public const int ModifyItemPrice = 2;

        /// <summary>
        /// 删除商品
        /// </summary>
        public const int DeleteItem = 3;

        /// <summary>
        /// 设置赠品
        /// </summary>
        public const int SetItemAsGift = 4;

        /// <summary>
        /// 设置订单备注
        /// </summary>
        public const int SetOrderRemark = 5;

        /// <summary>
        /// 设置备注
        /// </summary>
        public const int SetItemRemark = 6;

        /// <summary>
        /// 设置快捷输入
        /// </summary>
        public const int FastCouponInput = 7;

        /// <summary>
        /// 商品打包变为套餐商品
        /// </summary>
        public const int ProductPackage = 8;

        /// <summary>
        /// 套餐打包变为订单商品
        /// </summary>
        public const int OrderProductPackage = 9;
        
        /// <summary>
        /// 挂起购物车
        /// </summary>
        public const int SetTemporaryTicket = 10;

        /// <summary>
        /// 取出已挂起的购物车
        /// </summary>
        public const int GetTemporaryTicket = 11;

        /// <summary>
        /// 清空购物车
        /// </summary>
        public const int ClearShoppingcart = 12;

        /// <summary>
        /// 查看会员信息
        /// </summary>
        public const int QueryCustomer_ShowCustomerDetail = 13;

        /// <summary>
        /// 挂单
        /// </summary>
		public const int HangOrder = 13;

        /// <summary>
        /// 已挂单列表的取单按钮
        /// </summary>
		public const int HangOrderTakeOrder = 16;

        /// <summary>
        /// 已挂单列表的转自助点单按钮
        /// </summary>
		public const int HangOrderUsingTable = 17;

        /// <summary>
        /// 已挂单列表的自助点单按钮
        /// </summary>
		public const int HangOrderSelfServiceOrder = 18;

        /// <summary>
        /// 商品详情
        /// </summary>
        public const int ShowItemDetails = 14;

        /// <summary>
        /// 套餐详情
        /// </summary>
        public const int ShowPachageItemDetails = 15;

        /// <summary>
        /// 再次厨房打印
        /// </summary>
        public const int KitchenPrint = 16;
        

        /// <summary>
        /// 临时商品操作
        /// </summary>
        public const int TemporaryProduct = 17;



        /// <summary>
        /// 账单打印
        /// </summary>
        public const int BillPrint = 18;
    }
}
