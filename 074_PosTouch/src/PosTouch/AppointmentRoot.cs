/*
 * Defines the data shapes for appointment work in the point-of-sale client. Request models cover
 * adding a prepaid amount, counting appointments in a time range and updating produce status.
 * Response models extend NewJsonResult and add only a data list of appointments or counts. Plain
 * records cover product attributes, tables, coupon-code use logs and self-service order payments.
 * Request models derive from BaseApiModel, and their Owner constructors take the account and
 * password from the given user. A caller therefore builds one from an owner and then sets the
 * remaining properties.
 */
using System;
using System.Collections.Generic;
using PosTouch.DAL;
using Newtonsoft.Json;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using System.Security.Cryptography.X509Certificates;
using PeltaLin.Domain;
using System.Security.Cryptography;


namespace PosTouch
{
    [Serializable]
    class AddPrepayAmountRequestModel: BaseApiModel
    {
        /// <summary>
        /// Copies only Account and Password from user into the inherited account and password
        /// fields. The uid, appointMentUid, addAmount, payMethodCode and remark values stay at
        /// their defaults (0 and null) until set. A null user throws NullReferenceException here.
        /// </summary>
        public AddPrepayAmountRequestModel(Owner user)
        {
            this.account = user.Account;
            this.password = user.Password;
        }

        public long uid { get; set; }

        public long appointMentUid { get; set; }

        public decimal addAmount { get; set; }

        public int payMethodCode { get; set; }

        public string remark { get; set; }
    }

    [Serializable]
    class QueryAppointmentResponseModel:NewJsonResult
    {
        public List<AppointmentModel> data { get; set; }
    }
    [Serializable]
    class QueryAppointmentCountRequestModel:BaseApiModel
    {
        /// <summary>
        /// Leaves account and password as BaseApiModel initialises them, so only the Owner overload
        /// fills in credentials.
        /// </summary>
        public QueryAppointmentCountRequestModel()
        { 

        }

        public QueryAppointmentCountRequestModel(Owner user)
        {
            this.account = user.Account;
            this.password = user.Password;
        }

        /// <summary>
        /// startTime and endTime bound the period to count; nothing in this class checks that
        /// startTime comes before endTime.
        /// </summary>
        public DateTime startTime { get; set; }

        public DateTime endTime { get; set; }
    }
    [Serializable]
    class QueryAppointmentCountResponseModel : NewJsonResult
    {
        public List<AppointmentsCountModel> data { get; set; }
    }
    class SyncContentModel
    {
        public string content { get; set; }

        public AppointmentModel appointment { get; set; }
    }
    [Serializable]
    public class AppointmentProductAttribute
    {
        /// <summary>
        /// Plain public fields: packageUid starts at 0, and the other numeric fields keep their
        /// type defaults until assigned.
        /// </summary>
        public long productAttributeUid;
        public string attributeGroup;
        public string attributeName;
        public string attributeValue;
        public long packageUid = 0; // 如果是套餐 指套餐id
        public int enjoyDiscount; /// 是否享受折扣
        public decimal discountPrice; // 优惠价格 用于储存记录
    }
    [Serializable]
    class UpdateProduceStatusRequestModel:BaseApiModel
    {
        public UpdateProduceStatusRequestModel() { }

        /// <summary>
        /// Copies credentials the same way as the other Owner constructors, so the status change
        /// and its notification title and content sit in one request object.
        /// </summary>
        public UpdateProduceStatusRequestModel(Owner user)
        {
            this.account = user.Account;
            this.password = user.Password;
        }

        public int appointmentUserId { get; set; }

        public long appointmentUid { get; set; }

        public int produceStatus { get; set; }

        public long notificationUid { get; set; }

        public string notificationTitle { get; set; }

        public string notificationContent { get; set; }

    }
    [Serializable]
    public class AppointmentTable
    {
        public long restauranttableId { get; set; }
        public string restauranttableNumber { get; set; }
        public string restauranttableName { get; set; }
    }
    [Serializable]
    public class PromotionCouponCodeUseByAppointmentLog
    {
        public long id { get; set; }
        public long userId { get; set; }
        public long appointmentUid { get; set; }
        public long promotionCouponCodeId { get; set; }
        public long promotionCouponCodeCreatedByUserId { get; set; }
        public string promotionCouponCode { get; set; }
        public DateTime datetime { get; set; }
        public int status { get; set; }
        public long promotionCouponId { get; set; }
    }
    [Serializable]
    public class SelfServiceOrderPayInfo
    {
        public long id { get; set; }
        public long userId { get; set; }
        public long productOrderId { get; set; }
        public string orderNo { get; set; }
        public DateTime datetime { get; set; }
        public int payMethodCode { get; set; }
        public string payMethodName { get; set; }
        public decimal payAmount { get; set; }
        public string extendOrderNo { get; set; }
        public short state { get; set; }
    }
}
namespace PosTouch.DAL
{
    partial class SettlementRuleSelectProvider
    {
    }
}
