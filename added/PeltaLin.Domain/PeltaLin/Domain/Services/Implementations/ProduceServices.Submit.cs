using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class ProduceServices
    {
        /// <summary>
        /// No part holds the server path of the production submit (its sibling is
        /// peltalin-api2/pos/v1/produce/queryProduceLogSummaryByPage), so nothing is sent and the
        /// caller gets its failure form.
        /// </summary>
        public bool SubmitProductionProduct(ProductionProductProduceRequestModel request, out string msg)
        {
            msg = "生产制作服务不可用";
            LoggerFactory.GetLogger().ErrorAsync("提交生产制作失败：" + msg);
            return false;
        }
    }
}
