/*
 * Request body for updating a customer's profile. It carries the owner's credentials, the
 * customer's contact, category and card fields, optional birthday and expiry dates, and an
 * extension object with pregnancy, lunar-birthday and birthday-month data.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class UpdateCustomerRequestModel : BaseApiModel
    {
        public UpdateCustomerRequestModel() { }
        public UpdateCustomerRequestModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }
        public long customerUid { get; set; }
        public string name { get; set; }
        public string tel { get; set; }
        // 区分国家/地区的繁体\简体\ 美国英文\ 港系繁体等
        public string countryCode { get; set; }
        /// <summary>
        /// Both dates are nullable, so a customer without a birthday or expiry can be sent with
        /// null.
        /// </summary>
        public DateTime? birthday { get; set; }
        public DateTime? expiryDate { get; set; }
        public string address { get; set; }
        public string remarks { get; set; }
        /// <summary>
        /// A non-nullable long, so it is always sent, as 0 if unset.
        /// </summary>
        public long customerCategoryUid { get; set; }
        public string icCardIdNumber { get; set; }
        //会员扩展信息
        public CustomerExt customerExt { get; set; }
    }



    /// <summary>
    /// Public, unlike the request classes here, so code outside the assembly can build it.
    /// </summary>
    public class CustomerExt
    {
        // 用户序号
        public int userId { get; set; }
        // 会员 UId
        public long customerUid { get; set; }
        // 孕期类型：-1=没有孕期信息 0=孕中 1=已生产
        public int pregnancyType { get; set; }
        // 预产期
        public DateTime? childbirthExceptedDate { get; set; }
        // 农历生日
        public DateTime? lunarBirthday { get; set; }
        // 最后一次生日月份类型
        public int? lastBirthdayType { get; set; }
    }
}
