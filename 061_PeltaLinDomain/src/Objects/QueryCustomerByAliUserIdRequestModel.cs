/*
 * Request model that adds an Alipay user id and a template id to the QueryAttachedInfoRequestModel
 * query.
 */
namespace PeltaLin.Domain.Objects
{
    using Newtonsoft.Json;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Extensions;
    using System.Net.NetworkInformation;
    using PeltaLin.Domain;
    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Update;

    /// <summary>
    /// 根据支付宝UserId-特殊查询详情
    /// </summary>
    public class QueryCustomerByAliUserIdRequestModel : QueryAttachedInfoRequestModel
    {
        /// <summary>
        /// 支付宝会员id
        /// </summary>
        public string aliUserId { get; set; }

        /// <summary>
        /// Same name and string type as AlipayBPaasNfcMemberSetting.templateId; nothing here links
        /// the two.
        /// </summary>
        public string templateId { get; set; }
    }
}
