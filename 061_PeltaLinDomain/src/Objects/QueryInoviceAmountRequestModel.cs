/*
 * API request carrying a ticket number for a balance query.
 */
namespace PeltaLin.Domain.Objects
{
    public class QueryInoviceAmountRequestModel : BaseApiModel
    {
        /// <summary> 
        /// 查询余额小票号列表
        /// </summary> 
        public string ticketSn { get; set; }
    }
}
