using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryBirthdayCustomerResponseModel : NewJsonResult
    {
        public QueryBirthdayCustomerData data { get; set; }
    }

    /// <summary>
    /// One page of birthday customers. totalSize counts all matches, so the page count is totalSize
    /// divided by pageSize, rounded up. For example, 45 matches at 20 per page gives 3 pages.
    /// </summary>
    [Serializable]
    class QueryBirthdayCustomerData
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        public int currPage { get; set; }

        /// <summary>
        /// 每页数量
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 会员信息集合
        /// </summary>
        public List<CustomerAndPet> result { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int totalSize { get; set; }
    }

    /// <summary>
    /// Member row flattened with one pet and one child. Pet and child fields may be empty when the
    /// member has none. The birthdays are nullable, while the int fields read as 0 when absent.
    /// </summary>
    [Serializable]
    public class CustomerAndPet : Customer
    {
        /// <summary>
        /// 宠物名字
        /// </summary>
        public string petName { get; set; }

        /// <summary>
        /// 宠物性别
        /// </summary>
        public int petSex { get; set; }

        /// <summary>
        /// 宠物种类
        /// </summary>
        public int petType { get; set; }

        /// <summary>
        /// 是否绝育
        /// </summary>
        public int beSterilized { get; set; }

        /// <summary>
        /// 宠物备注
        /// </summary>
        public string petRemark { get; set; }

        /// <summary>
        /// 宠物生日
        /// </summary>
        public DateTime? petBirthDay { get; set; }

        /// <summary>
        /// 宝宝Uid
        /// </summary>
        public long babyUid { get; set; }

        /// <summary>
        /// 宝宝名字
        /// </summary>
        public string babyName { get; set; }

        /// <summary>
        /// 宝宝性别
        /// </summary>
        public int babySex { get; set; }

        /// <summary>
        /// 宝宝生日
        /// </summary>
        public DateTime? babyBirthDay { get; set; }

        /// <summary>
        /// 宝宝备注
        /// </summary>
        public string babyRemark { get; set; }
    }
}
