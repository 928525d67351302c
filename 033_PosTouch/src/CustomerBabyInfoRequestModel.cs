/*
 * Holds three request bodies for member baby records: saving a CustomerBaby, attaching tag uids to
 * a baby, and saving a growth record. Each request type has only constructors that take an Owner,
 * so the credentials are always copied in when the object is created. The caller then sets the
 * payload fields directly, or passes the baby through the second constructor. GrowUpRecord is
 * plain data held by BabyGrowUpRecordRequestModel, and it points back to its baby through
 * customerBabyUid.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class CustomerBabyInfoRequestModel : BaseApiModel
    {
        public CustomerBabyInfoRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// Does the same as the single-argument form, then stores the given baby reference as
        /// babyInfo. Changes the caller makes to that object later show up in the request.
        /// </summary>
        public CustomerBabyInfoRequestModel(Owner vUser, CustomerBaby baby)
        {
            account = vUser.Account;
            password = vUser.Password;
            babyInfo = baby;
        }

        /// <summary>
        /// 宝宝信息
        /// </summary>
        public CustomerBaby babyInfo { get; set; }
    }

    [Serializable]
    class PasteCustomerBabyTagsRequestModel : BaseApiModel
    {
        /// <summary>
        /// No constructor creates tagUids, so it is null until the caller assigns a list.
        /// </summary>
        public PasteCustomerBabyTagsRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// 会员宝宝唯一标识
        /// </summary>
        public long customerBabyUid { get; set; }

        /// <summary>
        /// 会员宝宝标签集合
        /// </summary>
        public List<long> tagUids { get; set; }
    }

    [Serializable]
    class BabyGrowUpRecordRequestModel : BaseApiModel
    {
        public BabyGrowUpRecordRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// 宝宝成长记录
        /// </summary>
        public GrowUpRecord growUpRecord { get; set; }
    }

    /// <summary>
    /// 宝宝成长记录
    /// </summary>
    class GrowUpRecord
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 会员宝宝唯一标识
        /// </summary>
        public long customerBabyUid { get; set; }

        /// <summary>
        /// 体重
        /// </summary>
        public decimal weight { get; set; }

        /// <summary>
        /// 身高
        /// </summary>
        public decimal hight { get; set; }

        /// <summary>
        /// 测量时间
        /// </summary>
        public DateTime? measurementDate { get; set; }
    }
}
