namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Adds a pet type under the given parent type id.
    /// </summary>
    public class AddPetTypeModel : BaseApiModel
    {
        /// <summary>
        /// 宠物类型父类
        /// </summary>
        public int petParentId { get; set; }
        /// <summary>
        /// 宠物类型 
        /// </summary>
        public string petTypeName { get; set; }
    }
}
