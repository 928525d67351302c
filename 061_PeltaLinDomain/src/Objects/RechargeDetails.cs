/*
 * Recharge records with their gifts, guiders and card logs, plus the paging, request and response
 * types used with them. RechargeDetails builds display text inside property setters.
 * chargeRuleType and chargeShoppingCardRuleUid write chargeRuleName. clientInputGiftMoney
 * overwrites giftItemsNames. giftItems appends gift text formatted by giftToString. The final
 * strings therefore depend on the order in which the properties are assigned, whether by an
 * initializer or a serializer.
 */
using System;
using System.Collections.Generic;

using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PosTouch;

using Newtonsoft.Json;
namespace PeltaLin.Domain.Objects
{

	public class RechargeDetails 
	{


		/// <summary>
		/// Evaluated once when each instance is constructed. It captures the company of the account
		/// in SecurityContext at that moment, not when the record is read later.
		/// </summary>
		public string Company { get;set;} = SecurityContext.Account.Company;

		public long cashierUid { get; set; }
		public decimal chargeRuleRequireAmount { get; set; }

		private int _chargeRuleType;
		/// <summary>
		/// Setting the type rewrites chargeRuleName. A 0 restores the same default text as the
		/// initializer. A 1 copies chargeShopingCardRuleName as it stands at that moment, so a card
		/// name assigned afterwards is not picked up here. Any other value leaves the name
		/// unchanged.
		/// </summary>
		public int chargeRuleType
		{
			get { return _chargeRuleType; }
			set { 
				_chargeRuleType = value;
				if(_chargeRuleType == 0)//0余额，1次卡
				{
					chargeRuleName = "通用余额";
				}
				else if (_chargeRuleType == 1)
				{
					chargeRuleName = chargeShopingCardRuleName;
				}
			}
		}
		public long chargeRuleUid { get; set; }
		public int chargeRuleUserId { get; set; }
		public string chargeRuleName { get; set; } = "通用余额";
		private long _chargeShoppingCardRuleUid;
		/// <summary>
		/// Copies the card name again when the type is already 1. The order type, then card name,
		/// then this uid ends with chargeRuleName equal to the card name; assigning the uid before
		/// the name does not.
		/// </summary>
		public long chargeShoppingCardRuleUid
		{
			get { return _chargeShoppingCardRuleUid; }
			set
			{
				_chargeShoppingCardRuleUid = value;
				if (chargeRuleType == 1)
				{//如果是次卡，需要也更改规则名称
					chargeRuleName = chargeShopingCardRuleName;
				}
			}
		}
		public string chargeShopingCardRuleName { get; set; }

        /// <summary>
        /// 返回查询记录上的储值规则名称
        /// </summary>
        public string showRuleName
        {
            // Uses the card rule name whenever it is non-empty, regardless of chargeRuleType, and
            // falls back to chargeRuleName otherwise.
            get
            {
                if (string.IsNullOrEmpty(chargeShopingCardRuleName))
                    return chargeRuleName;
                else
                    return chargeShopingCardRuleName;
            }
        }

		private decimal _clientInputGiftMoney;
		/// <summary>
		/// A nonzero amount replaces giftItemsNames entirely with a currency sign and two decimals,
		/// so 12.5 becomes ￥12.50, with the separator taken from the current culture. Zero leaves
		/// the text untouched. Assigning this after giftItems discards the gift text built there.
		/// </summary>
		public decimal clientInputGiftMoney
		{
			get { return _clientInputGiftMoney; }
			set {
				_clientInputGiftMoney = value;
				if (_clientInputGiftMoney != 0) giftItemsNames = "￥" + value.ToString("F2");
			}
		}
		public decimal clientInputRechargeMoney { get; set; }
		public decimal currentMoney { get; set; }
		public long customerUid { get; set; }
		public string customerName { get; set; }
		public string customerNumber { get; set; }
		public int customerUserId { get; set; }
		public int rechargeType { get; set; }

		public int status { get; set; }
		public DateTime datetime { get; set; }
		public string externalOrderNo { get; set; }
		public string localOrderNo { get; set; }
		private List<RechargeGiftItem> _giftItems;
		public List<RechargeGiftItem> giftItems
		{
			get { return _giftItems; }
			set
			{
				_giftItems = value;
				// A null list changes nothing. Otherwise each gift is formatted and the results
				// are appended with += to the existing text, with no separator between old and
				// new. For example, clientInputGiftMoney 10 followed by gifts A and B gives
				// ￥10.00A、B. Assigning the list a second time appends a second copy.
				if (_giftItems != null)
				{
					List<string> name = new List<string>();
					foreach (var gift in _giftItems)
					{
						string str = giftToString(gift);
						name.Add(str);
						
					}
					// Empty strings from gift types outside 0 to 5 still count as entries, so they
					// appear as adjacent separators.
					if (name.Count > 0) giftItemsNames += string.Join("、", name.ToArray()); //用、分隔
				}
			}
		}

		//获取储值优惠赠送的商品名称（页面显示在，“优惠前”列），储值成功后的手动赠送在这里拼接（页面显示在“赠送”列），
		private string _giftItemsNames;
		public string giftItemsNames {
			get { return _giftItemsNames; }
			set
			{
				_giftItemsNames = value;
			}
		}


		private List<RechargeGuider> _guiders;
		public List<RechargeGuider> guiders
		{
			get { return _guiders; }
			set { _guiders = value; }
		}
		public int No { get; set; }
		public int id { get; set; }
		public string payMethod { get; set; }
		public int payMethodCode { get; set; }
		public long rechargeUid { get; set; }
		public int rechargeUserId { get; set; }
		public string remark { get; set; }


		private PeltaLin.Domain.Repositories.IGuiderRepository guiderRepository = ObjectsContainer.GetObject<IGuiderRepository>(false);

		public string cashierName { get; set; }
		private string _guidersNames;
		public string guidersNames {
			get { return _guidersNames; }
			set { _guidersNames = value; }
		}

		/// <summary>
		/// Maps a gift to short display text by giftType. Type 0 shows the card name when
		/// giftShoppingCardRuleUid is nonzero and a generic amount label otherwise. Any type
		/// outside 0 to 5 returns an empty string. A null argument throws a NullReferenceException
		/// at the switch.
		/// </summary>
		public string giftToString(RechargeGiftItem Gift)
        {
			string resStr = "";
			switch (Gift.giftType)
			{
				//【0.余额，1.次卡，2.积分，3.优惠券，4卡券大礼包，5.项目卡】
				case 0:
                    if (Gift != null && Gift.giftShoppingCardRuleUid != 0)
                    {
						resStr =  $"{Gift?.giftShoppingCardName}：{(Gift?.giftAmount ?? 0).ToMoney(false)}";
					}
					else
                    {
						resStr = $"赠送金额：{(Gift?.giftAmount ?? 0).ToMoney(false)}";
					}
					break;
				case 1:
					resStr = $"{Gift?.giftShoppingCardName}：{(Gift?.giftAmount ?? 0).ToMoney(false)}";
					break;
				case 2:
					resStr = $"{Gift.giftPoint}积分";
					break;
				case 3:
					resStr = $"优惠券：{Gift?.giftCouponName} * {Gift.rewardTimes}";
					break;
				case 4:
					resStr = $"卡券大礼包";
					break;
				case 5:
					resStr = $"{Gift?.giftPassProductName} * {Gift.rewardTimes}";
					break;
			}
			return resStr;
		}
		/// <summary>
		/// Same mapping as giftToString, except that type 2 adds a label before the point count and
		/// the generic type 0 branch reads giftAmount directly.
		/// </summary>
		public string giftToStringForDetail(RechargeGiftItem Gift)
		{
			string resStr = "";
			switch (Gift.giftType)
			{
				//【0.余额，1.次卡，2.积分，3.优惠券，4卡券大礼包，5.项目卡】
				case 0:
					if (Gift != null && Gift.giftShoppingCardRuleUid != 0)
                    {
						resStr = $"{Gift?.giftShoppingCardName}：{(Gift?.giftAmount ?? 0).ToMoney(false)}";
					}	
					else
                    {
						resStr = $"赠送金额：{Gift.giftAmount.ToMoney(false)}";
					}
					
					break;
				case 1:
					resStr = $"{Gift?.giftShoppingCardName}：{(Gift?.giftAmount ?? 0).ToMoney(false)}";
					break;
				case 2:
					resStr = $"会员积分：{Gift.giftPoint}积分";
					break;
				case 3:
					resStr = $"优惠券：{Gift?.giftCouponName} * {Gift.rewardTimes}";
					break;
				case 4:
					resStr = $"卡券大礼包";
					break;
				case 5:
					resStr = $"{Gift?.giftPassProductName} * {Gift.rewardTimes}";
					break;
			}
			return resStr;
		}

		//支付渠道编码: 5钱包7微信10支付宝20pos等
		public int rechargeChannelCode { get; set; }


		//充值日志商品赠送记录，用在查询储值详情页面赠送商品展示功能
		public List<CustomerPassProductLog> customerPassProductLogs { get; set; }
		//卡明细记录，用作储值完成后上传美收银
		public List<ShoppingCardRechargeLogs> shoppingCardRechargeLogs { get; set; }
		public string rechargeUserCompany { get; set; }
		//延期记录
		public RechargeDelayEffectiveLog delayEffectiveLog { get; set; }
	}



	//储值明细次卡明细记录用，转移，上传字段沿用赠送字段，存在的字段只有这些
	public class ShoppingCardRechargeLogs
	{
		public string cardName { get; set; }
		public int cardType { get; set; }
		public long cashierUid { get; set; }
		public long chargeRuleUid { get; set; }
		public decimal currentBalance { get; set; }
		public long customerUid { get; set; }
		public long customerUserId { get; set; }
		public DateTime datetime { get; set; }
		public int enable { get; set; }
		public DateTime expireDateTime { get; set; }
		public string externalOrderNo { get; set; }
		public decimal giftMoney { get; set; }
		public long guiderUid { get; set; }
		public long id { get; set; }
		public string payMethod { get; set; }
		public int payMethodCode { get; set; }
		public int rechargeChannelCode { get; set; }
		public long rechargeLogUid { get; set; }
		public decimal rechargeMoney { get; set; }
		public string remark { get; set; }
		public decimal shoppingCardBalanceAfterRecharge { get; set; }
		public long shoppingCardRuleUid { get; set; }
		public long shoppingCardRuleUserId { get; set; }
		public long shoppingCardUid { get; set; }
		public long shoppingCardUserId { get; set; }
		public DateTime startUseDateTime { get; set; }
		public long uid { get; set; }
		public long userId { get; set; }
	}



    /// <summary>
    /// Paged wrapper around a list of RechargeDetails, with sort and size fields alongside it.
    /// </summary>
    [Serializable]
	public class RechargeDetailsData
	{
		public int currPage { get; set; }
		public int pageSize { get; set; }

		public List<RechargeDetails> result { get; set; }

		public string sortBy { get; set; }

		public int totalSize { get; set; }
	}



	/// <summary>
	/// giftType decides which fields the formatters read. Types 0 and 1 use the amount and card
	/// name, 2 uses giftPoint, 3 uses the coupon name, and 5 uses the pass product name, with
	/// rewardTimes shown as the count for 3 and 5.
	/// </summary>
	public class RechargeGiftItem
	{
		public long chargeRuleUid { get; set; }
		public int chargeRuleUserId { get; set; }
		public decimal giftAmount { get; set; }
		//类型为3时优惠券
		public long giftCouponUid { get; set; }
		public string giftCouponName { get; set; }
		//类型为5时项目次卡
		public long giftPassProductUid { get; set; }
		public string giftPassProductName { get; set; }
		//次卡明显，类型为1时或者储蓄卡的时候检查充值信息，供打印使用
		public string giftShoppingCardName { get; set; }
		public long giftShoppingCardRuleUid { get; set; }
		public int giftType { get; set; }
		public decimal giftPoint { get; set; }
		public int id { get; set; }
		public long rechargeUid { get; set; }
		public int rechargeUserId { get; set; }
		public int rewardCycle { get; set; }
		public int rewardTimes { get; set; }
	}



	public class RechargeGuider
	{
		public DateTime? createdDateTime { get; set; }
		public long guiderUid { get; set; }
		public int id { get; set; }
		public long rechargeLogUid { get; set; }
		public int userId { get; set; }
	}


	[Serializable]
	public class RechargeOnlineRequestModel : BaseApiModel
	{
		public RechargeOnlineRequestModel()
		{

		}
		/// <summary>
		/// Copies Account and Password from the owner into the inherited fields so the request
		/// carries that owner's credentials. The parameterless constructor leaves them unset.
		/// </summary>
		public RechargeOnlineRequestModel(Owner user)
		{
			Account = user.Account;
			Password = user.Password;
		}

		public long uid { get; set; }
		public long customerUid { get; set; }
		public decimal rechargeMoney { get; set; }
		public decimal giftMoney { get; set; }
		public decimal giftPoint { get; set; }
		public long cashierUid { get; set; }
		public string payMethod { get; set; }
		public int payMethodCode { get; set; }
		public DateTime datetime { get; set; }
		public string code { get; set; }
		// Beta版逻辑新增：选择的规则，储值记录中记录
		public long? chargeRuleUid { get; set; }
		// Beta版逻辑删除：美收银不需要关注
		public long? guiderUid { get; set; }
		public List<SaleGuider> saleGuiderList { get; set; }
		public int rechargeType { get; set; }
		public string remark { get; set; }
		public string externalOrderNo { get; set; }

		/// <summary>
		/// 支付渠道编码: 5钱包7微信10支付宝20pos等
		/// </summary>
		public int rechargeChannelCode { get; set; }
		//本地支付小票是否显示用户输入的赠送内容，默认为1显示，为2不显示
		public int allowCustomGiftMoneyClient { get; set; } = 1;

        public int isTakeCard { get; set; }
	}



	/// <summary>
	/// Declares no members of its own; the generic ApiResult base supplies the result shape, with
	/// ResultData as its payload.
	/// </summary>
	[Serializable]
	public class RechargeOnlineResponeModel : ApiResult<ResultData>
	{

    }



	[Serializable]
    public class ResultData
    {
		/// <summary>
		/// 充值金额 单位：分
		/// </summary>
        public decimal receiptAmount { get; set; }
		/// <summary>
		/// 支付金额 单位：分
		/// </summary>
        public decimal buyerPayAmount { get; set; }
        public string externalOrderNo { get; set; }
        public string localOrderNo { get; set; }

        public string errorCode { get; set; }
    }
}
