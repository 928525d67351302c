namespace PeltaLin.Domain.Objects
{
	using System;
	using System.Linq;

#region Codegeneration coming from MDF

	/// <summary>
	/// web查询状态接口返回结果
	/// </summary>

	[Serializable]
    public class StorewebsiteResult:ApiResult
	{
		/// <summary>
		/// sw结果详情
		/// </summary>
		public Storewebsite data { get; set; }
	}

    /// <summary>
    /// storewebsite详情
    /// </summary>

    [Serializable]
    public class Storewebsite
    {
	    /// <summary>id</summary>
		public int id { get; set; }
	    /// <summary>userId</summary>
	    public int userId { get; set; }
	    /// <summary>domain</summary>
	    public string domain { get; set; }
	    /// <summary>配送费规则</summary>
	    public string additionalCharge { get; set; }
	    /// <summary>最小配送费</summary>
	    public string minAmount { get; set; }
	    /// <summary>配送时间描述文案</summary>
	    public string sendTime { get; set; }
	    /// <summary>logo</summary>
	    public string logo { get; set; }
	    /// <summary>外部域名</summary>
	    public string externalDomain { get; set; }
	    /// <summary>是否发送到pospal手机：1代表是，0不</summary>
	    public Byte sendToPeltalinMobile { get; set; }
	    /// <summary>起送金额</summary>
	    public decimal requiredAmountForShipping { get; set; }
	    /// <summary>是否可被搜索到：1代表是，0不</summary>
	    public Byte searchable { get; set; }
	    /// <summary>商家配置的背景图片</summary>
	    public string background;
	    /// <summary>是否发送短信通知用户：1发，0不</summary>
	    public Byte sendSmsNotification { get; set; }
	    /// <summary>短信内是否对客户展示自定义外卖链接地址</summary>
	    public Byte smsContainsShipUrl { get; set; }
	    /// <summary>detail</summary>
	    public string detail { get; set; }
	    /// <summary>营业开始时间</summary>
	    public DateTime businessBeginTime { get; set; }
	    /// <summary>营业结束时间 两个为null或者都不为null</summary>
	    public DateTime businessEndTime { get; set; }
	    /// <summary>新会员购买充值卡 开户减免的 金额</summary>
	    public decimal newCustomerPrecharge { get; set; }
	    /// <summary>短信发件人电话号码</summary>
	    public string smsMobileNumber { get; set; }
	    /// <summary>是否是自定义泡泡：1是，0不是</summary>
	    public int customPaopao { get; set; }
	    /// <summary>是否启用外卖类型 ：1启用，0关闭</summary>
	    public int enableTakeAwayDeliveryType { get; set; }
	    /// <summary>是否启用堂食外卖类型 ：1启用，0关闭</summary>
	    public int enableLocalOrderDeliveryType { get; set; }
	    /// <summary>是否启用预定 ：1启用，0关闭</summary>
	    public int enableReservationDeliveryType { get; set; }
	    /// <summary>是否启用现金支付</summary>
	    public int enableCashPayMethod { get; set; }
        /// <summary>是否启用客户余额支付</summary>
	    public int enableCustomerBalancePayMethod { get; set; }
        /// <summary>是否启用预付费卡支付</summary>
	    public int enablePrepaidCardPayMethod { get; set; }
	    /// <summary>状态，1正常，2不正常</summary>
	    public int status { get; set; }
	    /// <summary>是否使用直属父级的微信配置？1使用，0不使用</summary>
	    public int useParentWXPayConfig { get; set; }
	    /// <summary>模板类型（1:白金，2:pro，3:definedByUser）</summary>
	    public int templateType { get; set; }
	    /// <summary>2:solidblack/1:magzine/1(255):亮色</summary>
	    public int customerCenterTemplateType { get; set; }
	    /// <summary>促销规则</summary>
	    public string promotionRule { get; set; }
	    /// <summary>生成的配置理论（仅参考）</summary>
	    public string shippingRule { get; set; }
	    /// <summary>小于等于零库存也可以销售的商品</summary>
	    public int canSellStockBelowZeroProduct { get; set; }
	    /// <summary>是否支持积分兑换 1支持，0不支持</summary>
	    public int enablePointExchangeAmount { get; set; }
	    /// <summary>营业时间，1,13,30,0-1,9,30,1</summary>
	    public string businessTimePlus { get; set; }
	    /// <summary>是否允许在关店 时间时下单 1不允许，2允许</summary>
	    public int allowOrderAtClosingTime { get; set; }
	    /// <summary>区域，地区，中国：CN，日本JP：Other URM美国 </summary>
	    public string region { get; set; }
	    /// <summary>名，默认zh_CN，界面上配置语言 </summary>
	    public string language { get; set; }
	    /// <summary>币，地区的默认币种 </summary>
	    public string currency { get; set; }
	    /// <summary>微信公众号 </summary>
	    public string weChatPublicAccount { get; set; }
	    /// <summary>是否点击产品查看详情</summary>
	    public int isShowProductDetailComment { get; set; }
        /// <summary>是否禁止余额购买礼品包优惠卡，1禁止，0不禁</summary>
        public int forbidBalanceBuyCardOrGiftpackage { get; set; }
	}

#endregion
}
