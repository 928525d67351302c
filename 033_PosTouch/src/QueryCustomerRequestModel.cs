using PeltaLin.Infrastructure.Data;
using System;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerRequestModel:BaseApiModel
    {
        public QueryCustomerRequestModel() { }
        public QueryCustomerRequestModel(PeltaLin.Domain.Objects.Owner vUser) {
            account = vUser.Account;
            password = vUser.Password;
        }
        /// <summary>
        /// 会员号
        /// </summary>
        public string number{ get; set; }
        /// <summary>
        /// ic卡id
        /// </summary>
        public string icCardIdNumber { get; set; }
        /// <summary>
        /// 1表示支持宠物匹配，2表示不支持宠物匹配
        /// </summary>
        public int queryCustomerPetMatchPatten { get; set; } = 1;
        /// <summary>
        /// Serialises the whole request, credentials included.
        /// </summary>
        public override string ToString()
        {
            return this.ToJson();
        }
        /// <summary>
        /// 当前页数
        /// </summary>
        public int pageNo { get; set; }

        /// <summary>
        /// 每次请求条数
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 状态查询条件：目前用在查询会员的时候，s更加会员状态查询时需要传这个参数；如果不传（null）则默认按启用状态查询
        /// </summary>
        public QueryCustomerStatusConditionModel statusCondition { get; set; }
    }
    /// <summary>
    /// Each field takes 1, 0 or -1, where -1 means that status is not checked.
    /// </summary>
    [Serializable]
    class QueryCustomerStatusConditionModel {
        /// <summary>
        /// 启用状态 1是 0否 -1不检查启用状态
        /// </summary>
        public int enable { get; set; }
        /// <summary>
        /// 是否挂失 1是 0否 -1不检查挂失状态
        /// </summary>
        public int isLoss { get; set; }
    }
}
