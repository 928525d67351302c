using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 生产服务接口
    /// </summary>
    public partial interface IProduceServices : IBaseServices
    {
        /// <summary>
        /// 生产日志汇总列表分页查询
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        ProduceLogSummaryByPageResult QueryProduceLogSummaryByPage(QueryProduceLogSummaryByPageRequestModel requestModel, out string msg);
    }
}
