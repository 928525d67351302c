using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Json;
using PeltaLin.Core;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Member registration request. Duplicate-phone handling is controlled by ignoreSamePhone.
    /// </summary>
    [Serializable]
    public class AddCustomerRequest : BaseApiModel
    {
        /// <summary>
        /// The member to register. Its sdkCustomerCategory carries the category under the same JSON
        /// name that Customer maps its CustomerCategory to.
        /// </summary>
        public SdkCustomer sdkCustomer { get; set; }

        /// <summary>
        /// 入会时是否检查手机号重复。 1 即忽略相同 返回重复及具体数量
        /// </summary>
        public int ignoreSamePhone { get; set; }
    }

    /// <summary>
    /// 用于会员入会时传递
    /// </summary>
    [Serializable]
    public class TravelInfo
    {
        /// <summary>
        /// 购物者id PeltaLin.Sys.SerialNo+海关客户UID
        /// 注：只有transportType=11 时；才是PosPal.Sys.SerialNo+海关客户UID的规则
        /// </summary>
        public string buyerId { get; set; }

        /// <summary>
        /// 离境退数量(跨境消费时需要) 非跨境消费固定值=0
        /// </summary>
        public int refundQuantity { get; set; }

        /// <summary>
        /// 商品总金额(跨境消费时需要)
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 商品总数量(跨境消费时需要)
        /// </summary>
        public int totalQuantity { get; set; }

        /// <summary>
        /// 创建跨境消费时间
        /// </summary>
        public DateTime travelCreateDatetime { get; set; }

        /// <summary>
        /// 来源 1：跨境消费添加；2:普通消费添加
        /// </summary>
        public int source { get; set; }
    }

    /// <summary>
    /// 用以入会请求
    /// </summary>
    [Serializable]
    public class SdkCustomer
    {
        /// <summary>
        /// uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 客户类别
        /// </summary>
        public CustomerCategory sdkCustomerCategory { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string number { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal point { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal discount { get; set; }

        /// <summary>
        /// 可用金额
        /// </summary>
        public decimal money { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string tel { get; set; }

        /// <summary>
        /// 生日 可传入格式yyyy-MM-dd
        /// </summary>
        public DateTime? birthday { get; set; }

        /// <summary>
        /// qq号码
        /// </summary>
        public string qq { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remarks { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createdDate { get; set; }
        /// <summary>
        /// 加入商户
        /// </summary>
        public string createUserCompany { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// 购物退卷
        /// </summary>
        public int credit { get; set; }
        /// <summary>
        /// 是否有效
        /// </summary>
        [JsonConverter(typeof(PeltaLin.Core.Json.BoolToInt32JsonConverter))]
        public int active { get; set; }

        /// <summary>
        /// Sent as a plain integer flag, separate from active. active goes through the bool-to-int
        /// converter; enable does not.
        /// </summary>
        public int enable { get; set; }
        /// <summary>
        /// Null means no membership expiry was given.
        /// </summary>
        public DateTime? expiryDate { get; set; }
        /// <summary>
        /// Card identifier for IC card members. Leave it empty for ordinary cards.
        /// </summary>
        public string icCardIdNumber { get; set; }
        /// <summary>
        /// 从哪个导购生成的会员
        /// </summary>
        public long guiderUid { get; set; }

        /// <summary>
        /// 副卡关联会员UID
        /// </summary>
        public long? linkCustomerUid { get; set; }

        /// <summary>
        /// 扩展信息
        /// </summary>
        public ExtInfo extInfo { get; set; }

        /// <summary>
        /// Cross-border data captured at registration. The source field inside distinguishes
        /// cross-border from ordinary registration.
        /// </summary>
        public TravelInfo travelInfo { get; set; }

        /// <summary>
        /// 客户关系
        /// </summary>
        public List<CustomerKinShip> kinships { get; set; }
    }

    /// <summary>
    /// Optional extra member attributes. Every field is nullable, so unset values can be told apart
    /// from zero.
    /// </summary>
    [Serializable]
    public class ExtInfo
    {
        /// <summary>
        /// 会员性别
        /// </summary>
        public int? sex { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string nickName { get; set; }

        /// <summary>
        /// 农历生日(阴历生日)
        /// </summary>
        public DateTime? lunarBirthday { get; set; }

        /// <summary>
        /// 上次生日类型1公历，2农历
        /// </summary>
        public int? lastBirthdayType { get; set; }
    }
}
