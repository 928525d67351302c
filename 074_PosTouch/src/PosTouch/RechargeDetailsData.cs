/*
 * Holds one page of recharge records and turns their raw codes and ids into display text as values
 * are assigned. RechargeDetailsData wraps a page of RechargeDetails with paging and sort fields.
 * Setters on RechargeDetails fill derived text fields: the cashier setter looks up a name through
 * the cashier repository, and the rule-type and card-rule setters pick a rule name. The gift and
 * guider setters build joined strings from GiftItem and guider lists. Several setters write the
 * same text field or read another property, so the order in which properties are assigned decides
 * the final display values.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    public class RechargeDetailsData
    {

        public int currPage { get; set; }
        public int pageSize { get; set; }
        public List<RechargeDetails> result { get; set; }
        public string sortBy { get; set; }

        public int totalSize { get; set; }

    }

    public class RechargeDetails
    {
        /// <summary>
        /// Resolved from ObjectsContainer when each instance is built; the guiders setter uses it
        /// to look up each guider by uid.
        /// </summary>
        private IGuiderRepository guiderRepository = ObjectsContainer.GetObject<IGuiderRepository>();
        /// <summary>
        /// Defaults to the logged-in account's company, read from SecurityContext when the object
        /// is constructed rather than taken from incoming data.
        /// </summary>
        public string Company { get; set; } = SecurityContext.Account.Company;
        /// <summary>
        /// Setting the uid also fills cashierName by scanning every cashier the repository returns
        /// for a matching UId; with no match cashierName becomes null, replacing any earlier name.
        /// </summary>
        public long cashierUid
        {
            set
            {
                _cashierUid = value;
                this.cashierName = this.cashierRepository.GetAllCashier().Find((Cashier o) => o.UId == value)?.Name;
            }
            get
            {
                return _cashierUid;
            }
        }
        /// <summary>
        /// Field initializers run before any property setter, so this repository is ready even
        /// though it is declared after cashierUid.
        /// </summary>
        private ICashierRepository cashierRepository = ObjectsContainer.GetObject<ICashierRepository>();
        public decimal chargeRuleRequireAmount { get; set; }
        /// <summary>
        /// Code 0 sets the general-balance label, and code 1 copies chargeShopingCardRuleName as it
        /// stands at that moment. Any other code leaves chargeRuleName unchanged.
        /// </summary>
        public int chargeRuleType
        {
            set
            {
                _chargeRuleType = value;
                if (_chargeRuleType == 0)
                {
                    chargeRuleName = "通用余额";
                }
                else if (_chargeRuleType == 1)
                {
                    // If the card rule name is assigned after this, the copy here stays as it was;
                    // the card-rule uid setter and showRuleName cover that case.
                    chargeRuleName = chargeShopingCardRuleName;
                }
            }
            get
            {
                return _chargeRuleType;
            }
        }
        public long chargeRuleUid { get; set; }
        public string chargeRuleName { get; set; } = "通用余额";

        public int chargeRuleUserId { get; set; }

        /// <summary>
        /// Re-applies the card rule name when type 1 is already set. Example: type set to 1 while
        /// the name is null, then the name set, then this uid set, ends with chargeRuleName equal
        /// to the card name.
        /// </summary>
        public long chargeShoppingCardRuleUid
        {
            set
            {
                _chargeShoppingCardRuleUid = value;
                if (chargeRuleType == 1)
                {
                    chargeRuleName = chargeShopingCardRuleName;
                }
            }
            get
            {
                return _chargeShoppingCardRuleUid;
            }
        }
        public string chargeShopingCardRuleName { get; set; }

        /// <summary>
        /// A non-empty card rule name wins whatever the rule type is; otherwise chargeRuleName is
        /// used. Unlike chargeRuleName, this result does not depend on setter order.
        /// </summary>
        public string showRuleName {
            get
            {
                if (!string.IsNullOrEmpty(chargeShopingCardRuleName))
                {
                    return chargeShopingCardRuleName;
                }
                else
                {
                    return chargeRuleName;
                }
            }
        }
        /// <summary>
        /// A positive amount overwrites giftItemsNames with the amount formatted by
        /// AppConvert.ToMoney; zero or a negative amount leaves it unchanged. Assigning a non-empty
        /// giftItems afterwards replaces this text again.
        /// </summary>
        public decimal clientInputGiftMoney
        {
            set
            {
                _clientInputGiftMoney = value;
                if (_clientInputGiftMoney > 0)
                {
                    giftItemsNames = AppConvert.ToMoney(_clientInputGiftMoney);
                }
            }
            get
            {
                return _clientInputGiftMoney;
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

        public long externalOrderNo { get; set; }

        public string localOrderNo { get; set; }

        /// <summary>
        /// Builds giftItemsNames by formatting each gift with giftToString and joining the results
        /// with the enumeration comma. A null or empty list leaves giftItemsNames as it was.
        /// Example: a type-2 gift of 10 points followed by a type-4 gift gives "10积分、卡券大礼包".
        /// </summary>
        public List<GiftItem> giftItems
        {
            set
            {
                _giftItems = value;
                if (_giftItems != null)
                {
                    List<string> names = new List<string>();
                    foreach (var v in _giftItems)
                    {
                        string name = giftToString(v);
                        names.Add(name);
                    }
                    // A gift with an unhandled type still adds an empty name, so this count is
                    // zero only when the list itself is empty.
                    if (names.Count > 0)
                    {
                        giftItemsNames = string.Join("、", names.ToArray());
                    }
                }

            }
            get
            {
                return _giftItems;
            }
        }

        /// <summary>
        /// Written by the clientInputGiftMoney and giftItems setters; whichever of them ran last
        /// decides the value.
        /// </summary>
        public string giftItemsNames
        {
            set
            {
                _giftItemsNames = value;
            }
            get
            {
                return _giftItemsNames;
            }
        }

        /// <summary>
        /// For each entry, looks up the guider by guiderUid and appends its Name to guidersNames;
        /// uids with no guider are skipped. Names are added to whatever guidersNames already holds,
        /// because it is not reset here.
        /// </summary>
        public List<guider> guiders
        {
            set
            {
                _guiders = value;
                if (_guiders != null)
                {
                    foreach (var v in _guiders)
                    {
                        var guider = guiderRepository.GetGuiderByUId(v.guiderUid);
                        if (guider != null)
                        {
                            // The first name is added without a separator and later ones after the
                            // enumeration comma, so guiders named A then B give "A、B".
                            if (string.IsNullOrEmpty(guidersNames))
                            {
                                guidersNames += guider.Name;
                            }
                            else
                            {
                                guidersNames = guidersNames + "、" + guider.Name;
                            }
                        }
                    }
                }
            }
            get
            {
                return _guiders;
            }
        }

        public int No { get; set; }

        public int id { get; set; }

        public string payMethod { get; set; }
        public int payMethodCode { get; set; }

        public long rechargeUid { get; set; }

        public int rechargeUserId { get; set; }

        public string remark { get; set; }

        public int rechargeChannelCode { get; set; }

        public List<CustomerPassProductLog> customerPassProductLogs { get; set; }

        public List<ShoppingCardRechargeLogs> shoppingCardRechargeLogs { get; set; }

        private long _cashierUid;
        public string cashierName { get; set; }
        private int _chargeRuleType;

        private long _chargeShoppingCardRuleUid;
        private decimal _clientInputGiftMoney;

        private List<GiftItem> _giftItems;

        private string _giftItemsNames;
        private List<guider> _guiders;

        public string guidersNames
        {
            set
            {
                _guidersNames = value;
            }
            get
            {
                return _guidersNames;
            }
        }
        private string _guidersNames;

        /// <summary>
        /// Maps a gift to a short label by giftType. Type 0 is a plain amount, or a card name with
        /// the amount when a card rule uid is set. Type 1 is the card name with the amount, 2 is
        /// points, and 3 is the coupon name times rewardTimes. Type 4 is a fixed gift-pack label
        /// and 5 is the pass product name times rewardTimes. Any other type returns an empty
        /// string.
        /// </summary>
        private string giftToString(GiftItem Gift)
        {
            string name = "";
            switch (Gift.giftType)
            {
                // With giftShoppingCardRuleUid at 0 the gift is a plain amount; a non-zero uid
                // puts the card name in front of the amount instead.
                case 0:
                    //如果为0 并且赠送会员卡UID 为0 那么这个赠送的是赠送充值金额
                    if (Gift != null && Gift.giftShoppingCardRuleUid == 0)
                    {
                        name = "赠送金额：" + AppConvert.ToMoney((Gift != null ? Gift.giftAmount : 0));
                    }
                    else
                    {
                        name = Gift?.giftShoppingCardName + "：" + AppConvert.ToMoney(Gift != null ? Gift.giftAmount : 0); ;
                    }
                    break;
                case 1:
                    name = (Gift != null ? Gift.giftShoppingCardName : "") + "：" + AppConvert.ToMoney(Gift != null ? Gift.giftAmount : 0); ;
                    break;
                case 2:
                    name = Gift.giftPoint + "积分";
                    break;
                case 3:
                    name = "优惠券：" + (Gift != null ? Gift.giftCouponName : "") + " * " + Gift.rewardTimes;
                    break;
                case 4:
                    name = "卡券大礼包";
                    break;
                case 5:
                    name = (Gift != null ? Gift.giftPassProductName : "") + " * " + Gift.rewardTimes;
                    break;
            }
            return name;
        }

        /// <summary>
        /// Same mapping as giftToString except type 2, which puts a member-points prefix before the
        /// points. Unlike giftToString, it is public.
        /// </summary>
        public string giftToStringForDetail(GiftItem Gift)
        {
            string name = "";
            switch (Gift.giftType)
            {
                case 0:
                    //如果为0 并且赠送会员卡UID 为0 那么这个赠送的是赠送充值金额
                    if (Gift != null && Gift.giftShoppingCardRuleUid == 0)
                    {
                        name = "赠送金额：" + AppConvert.ToMoney((Gift.giftAmount));
                    }
                    else
                    {
                        name = Gift?.giftShoppingCardName + "：" + AppConvert.ToMoney(Gift != null ? Gift.giftAmount : 0); ;
                    }
                    break;
                case 1:
                    name = (Gift != null ? Gift.giftShoppingCardName : "") + "：" + AppConvert.ToMoney(Gift != null ? Gift.giftAmount : 0); ;
                    break;
                case 2:
                    name = "会员积分：" + Gift.giftPoint + "积分";
                    break;
                case 3:
                    name = "优惠券：" + (Gift != null ? Gift.giftCouponName : "") + " * " + Gift.rewardTimes;
                    break;
                case 4:
                    name = "卡券大礼包";
                    break;
                case 5:
                    name = (Gift != null ? Gift.giftPassProductName : "") + " * " + Gift.rewardTimes;
                    break;
            }
            return name;
        }


    }

    /// <summary>
    /// One gift attached to a recharge; giftType selects which of the name, amount, point and
    /// reward fields the two formatters read.
    /// </summary>
    public class GiftItem
    {
        public long chargeRuleUid { get; set; }
        public int chargeRuleUserId { get; set; }

        public decimal giftAmount { get; set; }

        public long giftCouponUid { get; set; }

        public string giftCouponName { get; set; }

        public long giftPassProductUid { get; set; }

        public string giftPassProductName { get; set; }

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

    /// <summary>
    /// Links a guider uid to a recharge log; the display name is not stored here but is looked up
    /// through the guider repository.
    /// </summary>
    public class guider
    {
        public DateTime? createdDateTime { get; set; }

        public int id { get; set; }

        public long guiderUid { get; set; }

        public long rechargeLogUid { get; set; }

        public int userId { get; set; }

    }

    public class CustomerPassProductLog
    {
        public int availableTimes { get; set; }

        public int cppId { get; set; }

        public long cppUid { get; set; }

        public long customerUid { get; set; }

        public bool enable { get; set; }

        public int giftTimes { get; set; }

        public int id { get; set; }
        public long passProductUid { get; set; }

        public int passProductId { get; set; }

        public string passProductName { get; set; }

        public long rechargeUid { get; set; }

        public int rechargeUserId { get; set; }

    }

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

        /// <summary>
        /// 外部会员充值外部单号
        /// </summary>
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
}
