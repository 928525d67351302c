namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 区域类型
    /// </summary>
    public enum RestaurantAreaType
    {
        /// <summary>
        /// Normal = 0 is the area type when none is set.
        /// </summary>
        Normal = 0,//普通区域
        PetCage = 1//宠物笼舍
    }
}
