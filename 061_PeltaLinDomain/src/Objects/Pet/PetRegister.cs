/*
 * Serializable request and result shapes for pet registration. They cover registration categories
 * with prices, cashiers with job numbers, a customer uid plus password check, a registration
 * request and per-pet registration counts. Types sent or returned as whole messages derive from
 * BaseApiModel; list elements such as PetRegisterType, PetCashier, PetRegister and
 * PetRegisterRecord are plain classes. Each result wraps its entries in a list property named
 * result.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.Pet
{
    /// <summary>
    /// 宠物挂号类目
    /// </summary>
    [Serializable]
    public class PetRegisterQueryResult :BaseApiModel
    {
        public List<PetRegisterType> result { get; set; }
    }

    /// <summary>
    /// 宠物挂号类目
    /// </summary>
    [Serializable]
    public class PetRegisterType
    {
        public long uid { get; set; }
        public string name { get; set; }
        public decimal sellPrice { get; set; }     
    }
    [Serializable]
    public class PetCashierQueryResult : BaseApiModel
    {
        public List<PetCashier> result { get; set; }
    }
    [Serializable]
    public class PetCashier
    {
        public long uid { get; set; }
        public string name { get; set; }
        public string jobNumber { get; set; }
    }
    /// <summary>
    /// 宠物挂号验证
    /// </summary>
    [Serializable]
    public class PetRegisterRecordNumberRequest : BaseApiModel
    {
        public long customerUid { get; set; }
        public string passWord { get; set; }
    }
    /// <summary>
    /// 宠物就诊查询请求
    /// </summary>
    [Serializable]
    public class PetRegisterRequest: BaseApiModel
    {
        public long customerUid { get; set; }
     public long customerPetUid { get; set; }
     /// <summary>
     /// Each entry names a product by uid and name, with an optional price.
     /// </summary>
     public List<PetRegister> registers { get; set; }
     public string remark { get; set; }
      public long registerCashierUid { get; set; }
    }
      [Serializable]
    public class PetRegister
    {
        public long productUid { get; set; }
        public string productName { get; set; }
        /// <summary>
        /// Nullable here, whereas PetRegisterType.sellPrice always holds a value, so a registration
        /// line may be sent without a price.
        /// </summary>
        public decimal? sellPrice { get; set; }
    }
    /// <summary>
    /// 宠物就诊查询结果
    /// </summary>
        [Serializable]
    public class PetRegisterRecordResult :BaseApiModel
    {
        public List<PetRegisterRecord> result { get; set; }
    }
    /// <summary>
    /// 宠物就诊查询结果
    /// </summary>
    [Serializable]
    public class PetRegisterRecord
    {
        public long petUid { get; set; }
        /// <summary>
        /// Count is paired with a pet uid, so the result carries one count per listed pet.
        /// </summary>
        public int count { get; set; }
    }
}
