namespace PeltaLin.Domain.Objects.Pet.PetHospital
{
    /// <summary>
    /// 宠物医疗单据检索模型
    /// </summary>
    public class PetHospitalOrderQuery : BaseApiModel
    {
        /// <summary>
        /// 每页显示数量
        /// </summary>
        public int size { get; set; }
        /// <summary>
        /// 当前页数
        /// </summary>
        public int current { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        public string keyword { get; set; }
    }
}
