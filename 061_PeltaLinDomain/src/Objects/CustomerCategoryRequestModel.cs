/*
 * Requests one customer category by UID, with a flag that asks for the default category when that
 * UID is wrong; the second constructor sets both values at once.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户分组服务请求模型
    /// </summary>
    [Serializable]
    public class CustomerCategoryRequestModel : BaseApiModel
    {
        /// <summary>
        /// 客户分组UID
        /// </summary>
        public long customerCategoryUid { get; set; }
        /// <summary>
        /// 当客户分组Uid错误时，是否返回默认分组，默认为0，如果为1则当请求的客户分组不存在或者为空时返回默认分组
        /// </summary>
        public int queryDefaultCategoryWhenCustomerCategoryUidWrong { get; set; } = 0;
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomerCategoryRequestModel()
        {

        }

        /// <summary>
        /// isDefaultCategory defaults to 0, the same as the property initializer, so new
        /// CustomerCategoryRequestModel(5) asks for category 5 with no fallback to the default.
        /// </summary>
        public CustomerCategoryRequestModel(long categoryUId,int isDefaultCategory = 0)
        {
            customerCategoryUid = categoryUId;
            queryDefaultCategoryWhenCustomerCategoryUidWrong = isDefaultCategory;

        }
    }
}
