/*
 * Contract for binding RFID tags to products and for the ERP production plan data around them.
 * Save is overloaded on RFIDProductBindingRequestModel and RFIDUhfProductBindingRequestModel.
 * Every write reports through a bool and msg, while the list-returning calls fill msg or errorMsg.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IRFIDProductBindingServices : IBaseServices
    {
        bool Save(RFIDProductBindingRequestModel model, out string msg);

        bool ClearBindings(RFIDProductClearBindingRequestModel model, out string msg);

        bool Save(RFIDUhfProductBindingRequestModel model, out string msg);

        bool ChangeUhfRFIDBindingStatus(RFIDUhfProductChangeRequestModel model, out string msg);

        /// <summary>
        /// Looks up Uhf bindings by a list of epc strings.
        /// </summary>
        List<UhfRFIDProductBinding> QueryUhfRFIDProductBindingByEpcs(List<string> rfidCardEpcs, out string msg);

        /// <summary>
        /// 查询生产计划列表
        /// </summary>
        /// <param name="queryModel"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        List<ProductPlanList> QueryERPProductPlanListPages(QueryProductPlanListERPRequestModel queryModel, out string errorMsg);

        /// <summary>
        /// 生成RFID电子标签号
        /// </summary>
        /// <param name="queryModel"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        IEnumerable<string> GeneratorRFIDCardEpc(GeneratorRFIDCardEpcRequestModel queryModel, out string errorMsg);

        bool UpdateRFIDStatusForERP(PlanUpdateRFIDStatusRequestModel model, out string msg);
    }
}
