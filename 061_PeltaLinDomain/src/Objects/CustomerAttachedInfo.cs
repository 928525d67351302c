/*
 * Bundles the extra customer details fetched by a separate query: pass products, shopping cards,
 * coupons, tags, pets, babies, prepaid cards, statistics, guiders, privilege cards, distributor
 * data, kinships and pending recharge logs. The constructor stamps the creation time. Append lets
 * a second result fill in what this one lacks, field by field, without overwriting anything
 * already present.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Json;
using cn.dalrerio.peltalin.checkout;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 量版查询客户附加信息返回结果
    /// </summary>
    [Serializable]
    public class CustomerAttachedInfo
    {
        public CustomerAttachedInfo()
        {
            // Local time at construction. Because InstanceCreateTime is get-only, this is its only
            // assignment, and every instance made through this constructor carries the moment it
            // was made.
            InstanceCreateTime = DateTime.Now;
        }

        /// <summary>
        /// 这个字段仅在改类的构造函数里赋值 用于本地一些临时数据清理
        /// 例如 本地优惠券缓存等等
        /// </summary>
        public DateTime InstanceCreateTime { get; }

        /// <summary>
        /// 产品卡
        /// </summary>
        public List<CustomerPassProduct> customerPassProducts { get; set; }


        /// <summary>
        /// 客户购物卡集合
        /// </summary>
        public List<ShoppingCard> shoppingCards { get; set; }

        /// <summary>
        /// 客户优惠券
        /// </summary>
        public List<CouponCode> couponCodeDtos { get; set; }

        /// <summary>
        /// 客户现金券
        /// </summary>
        public List<CashCouponCode> cashCouponCodes { get; set; }

        /// <summary>
        /// 客户标签
        /// </summary>
        public List<CustomerTagMapping> customerTags { get; set; }

        /// <summary>
        /// 客户宠物
        /// </summary>
        public List<CustomerPet> customerPets { get; set; }

        /// <summary>
        /// 客户宝宝
        /// </summary>
        public List<CustomerBaby> customerBabies { get; set; }

        /// <summary>
        /// 客户储值卡
        /// </summary>
        public List<CustomerPrepaidCard> prepaidCards { get; set; }


        /// <summary>
        /// 客户累计消费情况(客户消费情况统计，客户的次数、客户最近跟进时间、总支出、平均消费、日均消费、总充值亏损、已使用余额)
        /// </summary>
        public CunsumeStatistics cunsumeStatistics { get; set; }

        /// <summary>
        /// 客户生日时间
        /// </summary>
        public CustomerDistimeTime customerDistimeTime { get; set; }

        /// <summary>
        /// 客户跟进人
        /// </summary>
        public List<CustomerFllowupGuiders> fllowupGuiders { get; set; }

        /// <summary>
        /// 权益卡
        /// </summary>
        public List<CustomerPrivilegeCard> privilegeCards { get; set; }

        /// <summary>
        /// 客户+分销商基础信息
        /// </summary>
        public DistributerBasicInfo distributerInfo { get; set; }

        /// <summary>
        /// 客户关系
        /// </summary>
        public List<CustomerKinShip> customerKinships { get; set; }

        /// <summary>
        /// 充值尚未生效的金额记录列表
        /// </summary>
        public List<RechargeDelayEffectiveLog> unExecuteRechargeDelayEffectiveLogs { get; set; }

        /// <summary>
        /// 此函数公用 服务端就不用copy此函数依然能完成客户详情的 append
        /// </summary>
        /// <param name="attachedInfoResult"></param>
        public void Append(CustomerAttachedInfo attachedInfoResult)
        {
            // A null argument leaves this instance unchanged.
            if (attachedInfoResult == null)
                return;

            // 当前对象属性为null时 采用被附加对象属性 否则采用自己的属性

            if (customerPassProducts == null)
            {
                // Only a null field is filled; an empty list counts as present and is kept. The
                // list is taken by reference, so afterwards both instances share it and a change
                // made through either shows in both.
                customerPassProducts = attachedInfoResult.customerPassProducts;
            }

            if (shoppingCards == null)
            {
                // If both instances hold null, the field stays null; several Append calls in a row
                // give each field the first non-null value among them.
                shoppingCards = attachedInfoResult.shoppingCards;
            }

            if (couponCodeDtos == null)
            {
                couponCodeDtos = attachedInfoResult.couponCodeDtos;
            }

            if (cashCouponCodes == null)
            {
                cashCouponCodes = attachedInfoResult.cashCouponCodes;
            }

            if (customerTags == null)
            {
                customerTags = attachedInfoResult.customerTags;
            }

            if (customerPets == null)
            {
                customerPets = attachedInfoResult.customerPets;
            }

            if (customerBabies == null)
            {
                customerBabies = attachedInfoResult.customerBabies;
            }


            if (prepaidCards == null)
            {
                prepaidCards = attachedInfoResult.prepaidCards;
            }


            if (cunsumeStatistics == null)
            {
                // The statistics object is taken whole, not merged member by member, so a partly
                // filled object here blocks every value from the argument.
                cunsumeStatistics = attachedInfoResult.cunsumeStatistics;
            }

            if (customerDistimeTime == null)
            {
                customerDistimeTime = attachedInfoResult.customerDistimeTime;
            }

            if (fllowupGuiders == null)
            {
                fllowupGuiders = attachedInfoResult.fllowupGuiders;
            }

            if (privilegeCards == null)
            {
                privilegeCards = attachedInfoResult.privilegeCards;
            }

            if (distributerInfo == null)
            {
                // distributerInfo follows the same rule: an existing object is kept even when its
                // members are empty.
                distributerInfo = attachedInfoResult.distributerInfo;
            }

            if (customerKinships == null)
            {
                customerKinships = attachedInfoResult.customerKinships;
            }

            if (unExecuteRechargeDelayEffectiveLogs == null)
            {
                // Every field of the class except InstanceCreateTime has its own block here; a
                // field added to the class without a block is ignored by Append.
                unExecuteRechargeDelayEffectiveLogs = attachedInfoResult.unExecuteRechargeDelayEffectiveLogs;
            }

        }
    }
}
