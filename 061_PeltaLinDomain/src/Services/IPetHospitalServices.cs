using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Pet.PetHospital;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Pet hospital diagnosis and registration calls, grouped into regions.
    /// </summary>
    public interface IPetHospitalServices : IBaseServices
    {
        #region 诊断明细
        /// <summary>
        /// 宠物医院查询诊断明细
        /// </summary>
        /// <param name="petHospitalOrderQuery"></param>
        /// <returns></returns>
        PetDiagnosisResult QueryPetDiagnosis(PetHospitalOrderQuery petHospitalOrderQuery=null);

        /// <summary>
        /// 查看诊断订单
        /// </summary>
        /// <param name="petHospitalOrderDetailQuery"></param>
        /// <returns></returns>
        List<PetDiagnosisOrderItem> QueryPetHospitalOrderDetail(PetHospitalOrderDetailQuery petHospitalOrderDetailQuery);

        /// <summary>
        /// 确认诊断
        /// </summary>
        /// <param name="orderUid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ConfirmPetDiagnosis(long orderUid,out string msg);
        #endregion

        #region 挂号

        /// <summary>
        /// 宠物医院挂号查询类型
        /// </summary>
        /// <returns></returns>
        List<PetRegisterType> PetRegisterQuery();

        /// <summary>
        /// 宠物医院挂号查询医师
        /// </summary>
        /// <returns></returns>
        List<PetCashier> PetCashierQuery();

        /// <summary>
        /// 查询宠物医院挂号记录次数
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        List<PetRegisterRecord> PetRegisterRecordNumber(long customerUid, out string msg);

        /// <summary>
        /// 宠物医院挂号
        /// </summary>
        /// <param name="petRegisterRequest"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool PetRegiste(PetRegisterRequest petRegisterRequest, out string msg);
        #endregion
    }
}
