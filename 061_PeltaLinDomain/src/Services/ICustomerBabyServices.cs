using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 会员宝贝服务
    /// </summary>
    public interface ICustomerBabyServices : IBaseServices
    {
        /// <summary>
        /// 添加宝贝
        /// </summary>
        /// <param name="customerBaby"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AddBaby(CustomerBaby customerBaby, out string msg);

        /// <summary>
        /// 宝贝打标签
        /// </summary>
        /// <param name="pasteCustomerBabyTagsModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BabyPasteTags(PasteCustomerBabyTagsRequestModel pasteCustomerBabyTagsModel, out string msg);
    }
}
