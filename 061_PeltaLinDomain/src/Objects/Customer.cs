/*
 * Holds a member's data for checkout: card number, balances, points, birthdays, category and
 * attached shopping cards and coupons. A single shared instance is reached through Current, which
 * the parameterless constructor creates lazily after reading the deposit rule from the customer
 * repository; the five-value constructor skips that lookup and leaves Deposit null. Several
 * getters work out their result instead of returning the stored field: Money adds in
 * AdditionalCustomerBalance, GetCardMoney and Credit depend on Deposit, CustomerCategoryUId
 * prefers the attached category, and LunarBirthday can be built from lunarYear and lunarMonthDay.
 * Clone copies through a JSON round trip and then restores the private balance.
 */
using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Json;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class Customer : UserBase
    {
        /// <summary>
        /// Backing field for Current; because it is static, one value is shared by every caller in
        /// the process.
        /// </summary>
        private static Customer current;

        public Customer()
        {
            // The repository is resolved from InstanceFactory on every construction, including for
            // Empty and for Current's lazy creation, so the factory must be ready before the first
            // Customer is built. Deposit is assigned only here because its setter is private.
            var customerRes = InstanceFactory.Current.GetInstance<ICutsomerRepository>();
            this.Deposit = customerRes.GetCustomerDepositRule();
        }

        /// <summary>
        /// Sets only these five values and does no repository lookup, so Deposit stays null;
        /// GetCardMoney then equals Money and Credit returns the stored credit.
        /// </summary>
        public Customer(long uid, string name, string number, decimal point, decimal money)
        {
            UId = uid;
            Name = name;
            Number = number;
            Point = point;
            Money = money;
        }

        public static Customer Current
        {
            get
            {
                // Creates and keeps a new customer when none is held, so the getter never returns
                // null; assigning null makes the next read build a fresh instance with a new
                // repository lookup.
                if (current == null)
                    current = new Customer();
                return current;
            }
             set
            {
                current = value;
            }
        }

        /// <summary>
        /// 促销限制
        /// </summary>
        public List<PromotionLimit> PromotionLimits { get; set; } = new List<PromotionLimit>();

        /// <summary>
        /// 搜索关键字 客户查询UI同一时间只能支持一个搜索
        /// 如果需要同时搜索多个 那么就每个UI用一个搜索关键字字段
        /// </summary>
        public string SearchKeyword { get; set; }

        #region 新增客户功能增加会员信息

        private string number;

        /// <summary>
        /// 卡号
        /// </summary>
        public string Number
        {
            get { return number; }
            set { number = value; }
        }

        private decimal point;

        /// <summary>
        /// 积分
        /// </summary>
        public decimal Point
        {
            get { return point; }
            set { point = value; }
        }

        /// <summary>
        /// A customer whose Discount is never assigned reads 100.
        /// </summary>
        private decimal discount = 100;

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount
        {
            get { return discount; }
            set { discount = value; }
        }

        private decimal money;

        /// <summary>
        /// 余额
        /// </summary>
        public decimal Money
        {
            get
            {
                // The extra prepaid-card total is added only when the own balance is positive;
                // when the own balance is zero or negative and the extra is positive, the extra
                // alone is returned and the own balance is dropped. For example, money 50 and
                // extra 30 give 80, money -20 and extra 30 give 30, and money -20 and extra 0 give
                // -20.
                if (money > 0)
                    return money + AdditionalCustomerBalance;
                else if (AdditionalCustomerBalance > 0)
                    return AdditionalCustomerBalance;
                else
                    return money;
            }
            set
            {
                // Stores only the own balance, so reading Money back can differ from what was
                // assigned whenever AdditionalCustomerBalance is positive.
                money = value;
            }
        }

        /// <summary>
        /// 获取卡内金额
        /// </summary>
        /// <returns></returns>
        public decimal GetCardMoney()
        {
            var ld = this.Deposit;
            // A null, zero or negative Deposit means nothing is held back. Otherwise it is taken
            // from Money, which already includes the extra balance: Money 80 and Deposit 30 give
            // 50, and a Deposit above Money gives a negative result.
            if (ld == null || ld <= 0)
            {
                return this.Money;
            }
            return this.Money - (decimal)ld;
        }

        /// <summary>
        /// 预存款
        /// </summary>
        public decimal? Deposit { get; private set; }

        /// <summary>
        /// 额外的储值卡 余额 多个储值卡余额总和
        /// </summary>
        public decimal AdditionalCustomerBalance { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal giftMoney { get; set; }

        private DateTime? birthday;

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? Birthday
        {
            get { return birthday; }
            set { birthday = value; }
        }

        private DateTime? lunarBirthday;

        /// <summary>
        /// 农历生日
        /// </summary>
        public DateTime? LunarBirthday
        {
            get
            {
                // 农历生日兼容农历年月日
                if (lunarYear.HasValue && lunarMonthDay.HasValue)
                {
                    // The date is built only on the first read while both lunar parts are set, and
                    // it is cached in newLunarBirthday; later reads return the cached date even if
                    // lunarYear or lunarMonthDay change afterwards.
                    if (!newLunarBirthday.HasValue)
                    {
                        var year = lunarYear.Value.ToString().PadLeft(4,'0');
                        // lunarMonthDay is read as month times 100 plus day, padded to four
                        // digits: 812 becomes 0812, which gives month 8 and day 12, so with
                        // lunarYear 1990 the date is 1990-08-12. A month or day outside the
                        // calendar's range makes the DateTime constructor throw.
                        var lunarMonthDayStr = lunarMonthDay.Value.ToString().PadLeft(4, '0');
                        newLunarBirthday = new DateTime(Convert.ToInt32(year), Convert.ToInt32(lunarMonthDayStr.Substring(0, 2)), Convert.ToInt32(lunarMonthDayStr.Substring(2, 2)));
                    }
                    return newLunarBirthday;
                }
                // Without both lunar parts the assigned value is returned; the setter writes only
                // this field, so an assignment is not seen while both lunar parts are set.
                return lunarBirthday;
            }
            set { lunarBirthday = value; }
        }

        /// <summary>
        /// 避免直接修改LunarBirthday 导致setter getter 死循环
        /// </summary>
        private DateTime? newLunarBirthday { get; set; }

        /// <summary>
        /// 农历年
        /// </summary>
        public int? lunarYear { get; set; }

        /// <summary>
        /// 农历月日
        /// </summary>
        public int? lunarMonthDay { get; set; }

        private DateTime? expiryDate;

        /// <summary>
        /// 会员期限
        /// </summary>
        public DateTime? ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

        private string qq;

        /// <summary>
        /// QQ
        /// </summary>
        public string Qq
        {
            get { return qq; }
            set { qq = value; }
        }

        private string email;

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        private string remarks;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get { return remarks; }
            set { remarks = value; }
        }

        private DateTime createdDate;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedDate
        {
            get { return createdDate; }
            set { createdDate = value; }
        }

        private string createUserCompany;

        /// <summary>
        /// 创建人公司ID
        /// </summary>
        public string CreateUserCompany
        {
            get { return createUserCompany; }
            set { createUserCompany = value; }
        }

        private long credit;

        /// <summary>
        /// 积分
        /// </summary>
        public long Credit
        {
            get
            {
                var ld = this.Deposit;
                // With a positive Deposit, Credit reads 0 even though the setter still stores the
                // value; without one, the stored credit is returned.
                if (ld == null || ld <= 0)
                {
                    return credit;
                }
                else
                {
                    return 0;
                }
            }
            set { credit = value; }
        }

        /// <summary>
        /// 欠账金额
        /// </summary>
        public decimal owedAmount { get; set; }

        /// <summary>
        /// 赊账额度
        /// </summary>
        public decimal creditLimit { get; set; }

        /// <summary>
        /// 亏损情况
        /// </summary>
        public decimal isLoss { get; set; }

        private int active;

        /// <summary>
        /// 是否有效
        /// </summary>
        [JsonConverter(typeof(PeltaLin.Core.Json.BoolToInt32JsonConverter))]
        public int Active
        {
            get { return active; }
            set { active = value; }
        }

        private string account;

        /// <summary>
        /// 账户
        /// </summary>
        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        private string password;

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private long customerCategoryUId;

        /// <summary>
        /// 客户类型ID
        /// </summary>
        public long CustomerCategoryUId
        {
            get
            {
                // The attached category's uid wins when the category exists and its uid is
                // non-zero; only otherwise does the value stored by the setter show.
                return (this.CustomerCategory != null && this.CustomerCategory.uid != 0) ? this.CustomerCategory.uid : customerCategoryUId;
            }
            set { customerCategoryUId = value; }
        }

        private string address;

        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get { return address; }
            set { address = value; }
        }


        private string photoPath;

        /// <summary>
        /// 头像路径
        /// </summary>
        public string PhotoPath
        {
            get { return photoPath; }
            set { photoPath = value; }
        }


        /// <summary>
        /// 客户类型
        /// </summary>
        private CustomerCategory customerCategory;

        /// <summary>
        /// 客户类型
        /// </summary>
        [JsonProperty("sdkCustomerCategory")]
        public CustomerCategory CustomerCategory
        {
            // JsonProperty maps this property to the key sdkCustomerCategory, the same name
            // SdkCustomer uses for its category.
            get { return customerCategory; }
            set { customerCategory = value; }
        }


        /// <summary>
        /// 客户性别
        /// </summary>
        public int? sex { get; set; }

        #endregion

        /// <summary>
        /// 客户购物卡信息
        /// </summary>
        public List<ShoppingCardDto> ShoppingCards { get; set; }

        /// <summary>
        /// 客户优惠券
        /// </summary>
        public List<CouponDto> CustomerCoupons { get; set; }
        /// <summary>
        /// 客户现金券
        /// </summary>
        public List<CashCouponDto> CustomerCashCoupons { get; set; }


        /// <summary>
        /// Groups usable shopping cards by the CategoryUid of each Basis entry, and a null
        /// ShoppingCards gives an empty dictionary. A card with Basis entries for categories 1 and
        /// 2 appears in both lists, and a card listing category 1 twice appears twice in that list.
        /// </summary>
        public Dictionary<long, List<ShoppingCardDto>> GetSpareCashForCategory(bool isFilter = true)
        {
            var dic = new Dictionary<long, List<ShoppingCardDto>>();
            if (ShoppingCards != null)
            {
                foreach (var item in ShoppingCards)
                {
                    // Cards with a non-zero Flag are skipped only while isFilter is true.
                    if (item.Flag != 0 && isFilter)
                        continue;
                    // Cards without Basis, cards already expired and cards not yet started, by
                    // local time, are skipped whatever isFilter is; a null start or expiry date
                    // leaves that side open.
                    if (item.Basis == null
                        || (item.ExpireDateTime != null && item.ExpireDateTime < DateTime.Now)
                        || (item.StartUseDateTime != null && item.StartUseDateTime > DateTime.Now))
                    {
                        continue;
                    }

                    foreach (var basisitem in item.Basis)
                    {
                        if (dic.ContainsKey(basisitem.CategoryUid))
                        {
                            dic[basisitem.CategoryUid].Add(item);
                        }
                        else
                        {
                            dic.Add(basisitem.CategoryUid, new List<ShoppingCardDto>() { item });
                        }
                    }
                }
            }
            return dic;
        }


        public Customer Clone()
        {
            // The JSON round trip gives the copy its own objects. Money's getter adds in
            // AdditionalCustomerBalance, so the serialized amount may be larger than the own
            // balance; the private field is reassigned afterwards so that the copy's own balance
            // matches this one.
            var copy = JsonHelper.ToObject<Customer>(JsonHelper.ToJson(this));
            copy.money = this.money;
            return copy;
        }

        /// <summary>
        /// Built by the parameterless constructor when the type is initialised, so it also does the
        /// repository lookup. Its properties stay writable, so a change made through Empty is seen
        /// by every user of it.
        /// </summary>
        public static readonly Customer Empty = new Customer();

        #region 新加字段

        /// <summary>
        /// 是否已经拉取完量版会员的全部信息
        /// </summary>
        public bool IsFinish { get; set; }

        /// <summary>
        /// 量版查询客户附加信息返回结果
        /// </summary>
        public CustomerAttachedInfo AttachedInfoResult { get; set; }

        /// <summary>
        /// 客户标签
        /// </summary>
        public List<CustomerTag> CustomerTagModels { get; set; }

        /// <summary>
        /// 会员持有产品条码+有效期
        /// </summary>
        public List<ValidateCustomerPassProduct> ValidateCustomerPassProducts { get; set; }

        /// <summary>
        /// 是否卡转卡
        /// </summary>
        public bool IsCardToCard { get; set; }

        #region V3.71 增加宝妈宝宝相关

        /// <summary>
        /// 妊娠情况
        /// </summary>
        public int? pregnancyType { get; set; }

        /// <summary>
        /// 预产期
        /// </summary>
        public DateTime? childbirthExceptedDate { get; set; }

        #region 增加IC卡和付费会员字段
        /// <summary>
        /// 是否是IC卡
        /// </summary>
        public bool IcCardRead { get; set; }
        /// <summary>
        /// 是否为付费会员
        /// </summary>
        public int? isPayMember { get; set; }
        /// <summary>
        /// 是否执行了读卡器操作
        /// </summary>
        public bool isFromCardReader { get; set; }
        #endregion

        #region 到店消费增加客户总充值
        /// <summary>
        /// Nullable, so an amount that was never supplied stays distinct from a total of zero.
        /// </summary>
        public decimal? totalRechargeAmount { get; set; }
        #endregion
        #endregion

        #endregion
    }
}
