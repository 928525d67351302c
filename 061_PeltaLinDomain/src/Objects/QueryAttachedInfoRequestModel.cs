/*
 * Request models for customer queries, most of them holding only ids, paging values and 0/1 int
 * flags on top of BaseApiModel. QueryAttachedInfoRequestModel holds the logic. Its constructor
 * turns booleans into 0/1 flags that name the attached sections to fetch.
 * CheckNeedLoadAttachedInfos clears the flag of each section that a CustomerAttachedInfo already
 * holds. NeedRequest then reports whether any flag is still set. Calling
 * CheckNeedLoadAttachedInfos before NeedRequest makes NeedRequest return false once every
 * requested section is already loaded.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public partial class QueryAttachedInfoRequestModel: BaseApiModel
    {
        /// <summary>
        /// Every int flag starts at 0 here, needCustomerDiscountTime included. An instance built
        /// this way therefore asks for nothing until its properties are set.
        /// </summary>
        public QueryAttachedInfoRequestModel()
        {
        }

        /// <summary>
        /// Each bool becomes 1 when true and 0 when false, and the optional ones default to false.
        /// For example, new QueryAttachedInfoRequestModel(5, true, false, false, false, false,
        /// false) gives needShoppingCard = 1 and every other caller-chosen flag 0.
        /// needCustomerDiscountTime is still set to 1.
        /// </summary>
        public QueryAttachedInfoRequestModel(long cusUid, 
            bool shoppingCard, 
            bool passProduct, 
            bool couponCode, 
            bool customerTag, 
            bool customerPet, 
            bool customerBaby,
            bool cashCouponCode = false,
            bool fllowupGuiders = false,
            DateTime? consumeStartTime= null,
            DateTime? consumeEndTime = null,
            bool PrepaidCard = false,
            bool pirvilegeCard = false,
            bool distributerInfo=false,
            bool kinship=false
            )
        {
            customerUid = cusUid;
            needShoppingCard = shoppingCard ? 1 : 0;
            needPassProduct = passProduct ? 1 : 0;
            needCouponCode = couponCode ? 1 : 0;
            needCustomerTag = customerTag ? 1 : 0;
            needCustomerPet = customerPet ? 1 : 0;
            needCustomerBaby = customerBaby ? 1 : 0;
            needCashCouponCode = cashCouponCode ? 1 : 0;
            // The consume time window is copied as given. Either end may be null, and nothing
            // checks that the start comes before the end.
            countConsumeTimesStartTime = consumeStartTime;
            countConsumeTimesEndTime = consumeEndTime;
            // Set to 1 whatever the arguments are. So NeedRequest on an instance made by this
            // constructor returns true unless CheckNeedLoadAttachedInfos later clears this flag.
            needCustomerDiscountTime = 1;
            needFllowupGuiders = fllowupGuiders ? 1 : 0;
            needPrepaidCards = PrepaidCard ? 1 : 0;
            needCustomerPirvilegeCard = pirvilegeCard ? 1 : 0;
            needDistributerInfo = distributerInfo ? 1 : 0;
            needCustomerKinship = kinship ? 1 : 0;
        }
        /// <summary>
        /// The customer whose attached sections are requested. Nothing checks it for zero.
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// Flags are ints, not bools. NeedRequest and CheckNeedLoadAttachedInfos act only on the
        /// exact value 1, so any other value, such as 2 or -1, counts as not needed.
        /// </summary>
        public int needShoppingCard { get; set; }
        public int needPassProduct { get; set; }
        public int needCouponCode { get; set; }
        public int needCashCouponCode { get; set; }
        public int needCustomerTag { get; set; }
        public int needCustomerPet { get; set; }
        public int needCustomerBaby { get;set; }
        public int needCustomerDiscountTime { get; set; }
        public int needFllowupGuiders { get; set; }
        /// <summary>
        /// These two dates have no need flag, and NeedRequest ignores them. Setting only these
        /// values does not by itself make a request necessary.
        /// </summary>
        public DateTime? countConsumeTimesStartTime { get; set; }
        public DateTime? countConsumeTimesEndTime { get; set; }
        public int needPrepaidCards { get; set; }
        public int needCustomerPirvilegeCard { get; set; }
        public int needDistributerInfo { get; set; }
        public int needCustomerKinship { get;set; }

        /// <summary>
        /// Returns true as soon as any of the 13 flags equals 1, so the order of the checks does
        /// not change the result. With all flags at 0, or at values other than 1, it returns false.
        /// A new flag must get a branch here too, or a request that needs only that section would
        /// be reported as unnecessary.
        /// </summary>
        public bool NeedRequest()
        {
            if (needCashCouponCode == 1) { return true; }
            else if (needCouponCode == 1) { return true; }
            else if (needCustomerBaby == 1) { return true; }
            else if (needCustomerDiscountTime == 1) { return true; }
            else if (needCustomerKinship == 1) { return true; }
            else if (needCustomerPet == 1) { return true; }
            else if (needCustomerPirvilegeCard == 1) { return true; }
            else if (needCustomerTag == 1) { return true; }
            else if (needPassProduct == 1) { return true; }
            else if (needShoppingCard == 1) { return true; }
            else if (needPrepaidCards == 1) { return true; }
            else if (needFllowupGuiders == 1) { return true; }
            else if(needDistributerInfo == 1) { return true; }
            else return false;
        }

        /// <summary>
        /// Clears, in place, the flag of each section that attachedInfo already holds. Any non-null
        /// value counts as loaded. Flags only go from 1 to 0 here, never back. Example:
        /// needCustomerPet = 1 and needCustomerTag = 1, with customerPets non-null and customerTags
        /// null, leaves pet 0 and tag 1, so NeedRequest stays true. Calling it twice is harmless,
        /// but resetting a cleared flag means setting the property again.
        /// </summary>
        public void CheckNeedLoadAttachedInfos(CustomerAttachedInfo attachedInfo)
        {
            // With no attached info nothing is cached yet, so every flag is left as it was and all
            // the requested sections are still fetched.
            if (attachedInfo == null) return;
            if (needCashCouponCode == 1 && attachedInfo.cashCouponCodes != null) { needCashCouponCode = 0; }
            if (needCouponCode == 1 && attachedInfo.couponCodeDtos != null) { needCouponCode = 0; }
            if (needCustomerBaby == 1 && attachedInfo.customerBabies != null) { needCustomerBaby = 0; }
            // The discount time flag pairs with the customerDistimeTime member. Each flag is
            // matched to its section by this line, not by name, so a new section needs a flag, a
            // constructor parameter, a NeedRequest branch and a line here.
            if (needCustomerDiscountTime == 1 && attachedInfo.customerDistimeTime != null) { needCustomerDiscountTime = 0; }
            if (needCustomerKinship == 1 && attachedInfo.customerKinships != null) { needCustomerKinship = 0; }
            if (needCustomerPet == 1 && attachedInfo.customerPets != null) { needCustomerPet = 0; }
            if (needCustomerPirvilegeCard == 1 && attachedInfo.privilegeCards != null) { needCustomerPirvilegeCard = 0; }
            if (needCustomerTag == 1 && attachedInfo.customerTags != null) { needCustomerTag = 0; }
            if (needPassProduct == 1 && attachedInfo.customerPassProducts != null) { needPassProduct = 0; }
            if (needShoppingCard == 1 && attachedInfo.shoppingCards != null) { needShoppingCard = 0; }
            if (needPrepaidCards==1 && attachedInfo.prepaidCards!=null) { needPrepaidCards = 0; }
            if (needFllowupGuiders == 1 && attachedInfo.fllowupGuiders != null) { needFllowupGuiders = 0; }
            if (needDistributerInfo == 1 && attachedInfo.distributerInfo != null) { needDistributerInfo = 0;}
        }

    }

    /// <summary>
    /// Birthday customer query: a days value plus paging. None of them has a default, so unset
    /// fields go out as 0.
    /// </summary>
    [Serializable]
    public class QueryBirthdayCustomerRequestModel: BaseApiModel
    {
        public QueryBirthdayCustomerRequestModel() { }
        public int days { get; set; }
        public int currentPage { get; set; }
        public int pageSize { get; set; }

        /// <summary>
        /// Returns what JsonHelper.ToJson produces for this instance, with null as the second
        /// argument, instead of the default type name.
        /// </summary>
        public override string ToString()
        {
            return JsonHelper.ToJson<QueryBirthdayCustomerRequestModel>(this, null);
        }
    }

    /// <summary>
    /// Paging over one customer pass product's card usage. The page field is named currPage here,
    /// where sibling models use currentPage. With default Newtonsoft.Json naming these names become
    /// the JSON keys, so they are kept as they stand.
    /// </summary>
    [Serializable]
    public class QueryCardUsagePageRequestModel: BaseApiModel
    {
        public int currPage { get; set; }
        public int pageSize { get; set; }
        public long customerPassProductUid { get; set; }

        public QueryCardUsagePageRequestModel() { }
    }

    [Serializable]
    public class QueryCustomerByNumberRequestModel: BaseApiModel
    {
        public string number { get; set; }
        /// <summary>
        /// An int flag, not a bool. It is 0 unless set.
        /// </summary>
        public int needFullInfo { get; set; }

        public QueryCustomerByNumberRequestModel() { }
    }

    [Serializable]
    public class QueryCustomerByUidRequestModel: BaseApiModel
    {
        public QueryCustomerByUidRequestModel() { }

        public long customerUid { get; set; }
    }

    public class QueryCustomerCouponCodeRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }

        /// <summary>
        /// Same ToString override as the birthday query, rendering this instance through
        /// JsonHelper.ToJson.
        /// </summary>
        public override string ToString()
        {
           return JsonHelper.ToJson<QueryCustomerCouponCodeRequestModel>(this, null);
        }
    }


    [Serializable]
    public class QueryCustomerDisctountTicketsRequestModel : BaseApiModel
    {
        public long customerUid { get; set; }
        /// <summary>
        /// Paging starts at page 1 with 12 rows. startTime and endTime have no default and stay
        /// DateTime.MinValue unless the caller sets them.
        /// </summary>
        public long currentPage { get; set; } = 1;
        public int pageSize { get; set; } = 12;
        public DateTime startTime { get; set; }
         public DateTime endTime { get; set; }


        public QueryCustomerDisctountTicketsRequestModel()
        {
            
        }
    }
    [Serializable]
    public class QueryCustomerHistoryTicketRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        /// <summary>
        /// Both are int switches that default to 0.
        /// </summary>
        public int queryAllStoreConsume { get; set; }
        public int queryFromTicketnextconsumptionreminder { get; set; }
        /// <summary>
        /// The same PostBackParameter type appears on QueryCustomerHistoryTicketResponseModel, so a
        /// response's value can be copied into the next request to continue the listing.
        /// </summary>
        public PostBackParameter postBackParameter { get; set; }
        public string productName { get; set; }

        public QueryCustomerHistoryTicketRequestModel() { }

    }
    /// <summary>
    /// A type/value pair of strings, shared by the history ticket request and response models.
    /// </summary>
    [Serializable]
    public class PostBackParameter
    {
        public string parameterType { get; set; }
        public string parameterValue { get; set; }
        public PostBackParameter() { }
    }

    [Serializable]
    public class QueryCustomerHistoryTicketSimpleDetailsRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public int queryAllStoreConsume { get; set; }
        public string tableCardNo { get; set; }
        public PostBackParameter postBackParameter { get; set; }
        public string ticketSn { get; set; }
        /// <summary>
        /// Left null unless set. A null list and an empty list are different values when
        /// serialized.
        /// </summary>
        public List<int> specifyUserIds { get; set; }

        public QueryCustomerHistoryTicketSimpleDetailsRequestModel() { }
    }

    [Serializable]
    public class QueryCustomerNeedRemindTicketRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }
        /// <summary>
        /// Nullable, so the reminder type can be left out rather than sent as 0.
        /// </summary>
        public int? remindType { get; set; }
        public int currentPage { get; set; }
        public int pageSize { get; set; }

        public QueryCustomerNeedRemindTicketRequestModel() { }
    }

    public class QueryCustomerPassProductDetailByUidRequestModel: BaseApiModel
    {
        public long cppUid { get; set; }

        public QueryCustomerPassProductDetailByUidRequestModel() { }
    }

    public class QueryCustomerPayUpgradeDetailRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }
        public long payUpgradeCategoryLogUid { get; set; }

        public QueryCustomerPayUpgradeDetailRequestModel() { }
    }

    public class QueryCustomerPrivilegeCardRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }
        /// <summary>
        /// Explicitly 0 by default, so only the basic card information is asked for unless the
        /// caller sets it to 1.
        /// </summary>
        public int needFullInfo { get; set; } = 0;
        public QueryCustomerPrivilegeCardRequestModel() { }
    }

    [Serializable]
    public class QueryCustomerRechargeLogDetailsReuqestModel : BaseApiModel
    {
        /// <summary>
        /// Same paging defaults as the discount ticket query, page 1 and 12 rows. The start date
        /// property is named stateTime.
        /// </summary>
        public long currentPage { get; set; } = 1;
        public int pageSize { get; set; } = 12;
        public  DateTime stateTime { get; set; }
        public DateTime endTime { get; set; }

        public QueryCustomerRechargeLogDetailsReuqestModel()
        {
            
        }
    }
    [Serializable]
    public class QueryCustomerRechargeLogReuqestModel : BaseApiModel
    {
        public long customerUid { get; set; }
        /// <summary>
        /// Defaults to 1 rather than 0, so a newly created request already has a scope.
        /// </summary>
        public int queryScope { get; set; } = 1;

        public QueryCustomerRechargeLogReuqestModel() { }
    }

    public class QueryExpireDateChangeLogsByCustomerUid: BaseApiModel
    {
        public long customerUid { get; set; }
        /// <summary>
        /// Defaults to 1, so changes at all stores are asked for unless the caller sets it to 0.
        /// </summary>
        public int queryChangeAtAllStore { get; set; } = 1;

        public QueryExpireDateChangeLogsByCustomerUid() { }
    }

    public class QueryPayUpgradeCategoryLogRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }

        public QueryPayUpgradeCategoryLogRequestModel() { }
    }
    [Serializable]
    public class QueryRechargeResultDetailDtoReuqestModel : BaseApiModel
    {
        /// <summary>
        /// There is no explicit constructor, so both ids stay 0 until they are set.
        /// </summary>
        public long rechargeUid { get; set; }
        public int rechargeUserId { get; set; }
    }

    [Serializable]
    public class QueryTicketDetailRequestModel : BaseApiModel
    {
        /// <summary>
        /// The only constructor needs a ticket user id, which may be null, and a ticket serial
        /// number. ticketUid stays null and requireItemUid stays false unless set afterwards.
        /// </summary>
        public QueryTicketDetailRequestModel(long? ticketUserId, string sn)
        {
            ticketSn = sn;
            this.ticketUserId = ticketUserId;
        }

        public long? ticketUserId { get; set; }

        /// <summary>
        /// Asks the server to return the uid of each ticket item as well.
        /// </summary>
        public bool requireItemUid { get; set; }
        public long? ticketUid { get; set; }
        public string ticketSn { get; set; }
    }


    [Serializable]
    public class QueryUsePromotionRuleDisctountTimesRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }
        public List<string>promotionRuleUids { get; set; }

        public QueryUsePromotionRuleDisctountTimesRequestModel()
        {
            
        }
    }

    [Serializable]
    public class RechargeRefundValidateReuqestModel : BaseApiModel
    {
        /// <summary>
        /// Wraps a RefundDto. The property stays null until the caller supplies one.
        /// </summary>
        public RefundDto refundDto { get; set; }
    }

    [Serializable]
    public class RefundDto
    {
        public long cashierUid { get; set; }
        public long originalLogUid { get; set; }
        public int originalLogUserId { get; set; }
        public int payMethodCode { get; set; }
        public int rechargeChannelCode { get; set; }
        public long refundRechargeUid { get; set; }
    }

    public class RefundPayUpgradeValidateRequestModel: BaseApiModel
    {
        public RefundPayUpgradeDto refundPayUpgradeDto { get; set; }
    }

    public class RefundPayUpgradeDto
    {
        public long cashierUid { get; set; }
        public long customerCategoryUidBackTo { get; set; }
        public long customerUid { get; set; }
        /// <summary>
        /// Nullable, so an expiry date can be left out of the refund.
        /// </summary>
        public DateTime? expiryDate { get; set; }
        public string guiderType { get; set; }
        public long guiderUid { get; set; }
        public int paymethodCode { get; set; }
        public long payUpgradeCategoryLogUid { get; set; }
        public decimal refundAmount { get; set; }
        public string remark { get; set; }
        public long uid { get; set; }
    }
    /// <summary>
    /// Privilege card refund request. All of its data sits in the nested RefundCardDto.
    /// </summary>
    public class RefundPrPrivilegeCardRequestModel: BaseApiModel
    {
        public RefundCardDto refundCardDto { get; set; }

        public RefundPrPrivilegeCardRequestModel() { }
    }

    public class RefundCardDto
    {
        public long uid { get; set; }
        public long cashierUid { get; set; }
        /// <summary>
        /// Payment lines use the same CustomerPrivilegeCardPayment type as UpgradeDto.payments.
        /// </summary>
        public List<CustomerPrivilegeCardPayment> payments { get;set;}
        public long privilegeCardUid { get; set; }
        public decimal refundAmount { get; set; }
        public string remark { get; set; }
    }
    
    /// <summary>
    /// Report-the-loss request: customer, cashier and operator uids plus a free-text remark.
    /// </summary>
    public class ReportTheLossRequestModel:BaseApiModel
    {
        public long customerUid { get; set; }
        public long cashierUid { get; set; }
        public long operateUid { get; set; }
        public string remark { get; set; }
        public ReportTheLossRequestModel() { }
    }
    /// <summary>
    /// Moves transferBalance from card cardUid to customerUid. The amount is a decimal, and nothing
    /// here checks its sign or that it is non-zero.
    /// </summary>
    public class TransferCardBalanceToCustomerRequestModel : BaseApiModel
    {
        public long uid { get; set; }
        public long cashierUid { get; set; }
        public long customerUid { get; set; }
        public long cardUid { get; set; }
        public decimal transferBalance { get; set; }
        public string remark { get; set; }

        public TransferCardBalanceToCustomerRequestModel() { }
    }
    public class UpdateCustomerNumberRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }
        public string newCustomerNumber { get; set; }

        public UpdateCustomerNumberRequestModel() { }
    }

    [Serializable]
    public class UpdateCustomerRequestModel: BaseApiModel
    {
        public long customerUid { get; set; }
        public string name { get; set; }
        public string tel { get; set; }
        /// <summary>
        /// Birthday and expiry are nullable, so either can be left out of the update. The other
        /// value-type fields default to 0.
        /// </summary>
        public DateTime? birthday { get; set; }
        public DateTime? expiryDate { get; set; }
        public string address { get; set; }
        public string remarks { get; set; }
        public long customerCategoryUid { get; set; }
        public string icCardIdNumber { get; set; }
        /// <summary>
        /// Extra customer data goes in a separate CustomerExt, which stays null unless set.
        /// </summary>
        public CustomerExt customerExt { get; set; }

        public UpdateCustomerRequestModel() { }
    }

    [Serializable]
    public class CustomerExt
    {
        public int userId { get; set; }
        public long customerUid { get; set; }
        public int pregnancyType { get; set; }
        public DateTime? childbirthExceptedDate { get; set; }
        /// <summary>
        /// The expected childbirth date and the lunar birthday are both optional.
        /// </summary>
        public DateTime? lunarBirthday { get; set; }

        public CustomerExt() { }
    }

    public class UpgradePrivilegeCardRequestModel: BaseApiModel
    {
        public UpgradeDto upgradeDto { get; set; }

        public UpgradePrivilegeCardRequestModel() { }
    }

    public class UpgradeDto
    {
        public decimal buyPrice { get; set; }
        public long cashierUid { get; set; }
        public long customerUid { get; set; }
        /// <summary>
        /// The start and end of the new card's validity are optional. The card contents and the
        /// payments are lists.
        /// </summary>
        public DateTime? newCardAvaliableEndTime { get; set; }
        public DateTime? newCardAvaliableStartTime { get; set; }
        public List<CardItemSpecified> newCardItems { get; set; }
        public List<CustomerPrivilegeCardPayment> payments { get; set; }
        public string newCardNumber { get; set; }
        public long newCardRuleUid { get; set; }
        public int newCardRuleUserId { get; set; }
        public long newCardUid { get; set; }
        public long originalCardUid { get; set; }
    }

    /// <summary>
    /// Adds baby fields to a Customer, so one object carries both the customer and a baby record.
    /// </summary>
    public class CustomerBabyDto: Customer
    {
        public long babyUid { get; set; }
        public string babyName { get; set; }
        public int babySex { get; set; }
        public DateTime? babyBirthDay { get; set; }
        public string babyRemark { get; set; }
        public int babyBirthMode { get; set; }
    }

    /// <summary>
    /// Adds pet fields to a Customer in the same way as CustomerBabyDto.
    /// </summary>
    public class CustomerPetDto: Customer
    {
        public string petName { get; set; }
        public int petSex { get; set; }
        public int petType { get; set; }
        public int beSterilized { get; set; }
        public string petRemark { get; set; }
        public DateTime? petBirthDay { get; set; }
    }
}
