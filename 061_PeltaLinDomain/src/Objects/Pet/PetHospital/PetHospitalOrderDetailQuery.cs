using System;

namespace PeltaLin.Domain.Objects.Pet.PetHospital
{
    /// <summary>
    /// 宠物医疗单据详情
    /// </summary>
    public class PetHospitalOrderDetailQuery : BaseApiModel
    {
        /// <summary>
        /// 宠物医疗订单uid
        /// </summary>
        public Int64 uid { get; set; }
    }
}
