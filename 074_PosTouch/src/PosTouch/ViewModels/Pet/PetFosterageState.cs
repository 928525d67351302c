namespace PosTouch.ViewModels.Pet
{
    /// <summary>
    /// The values are explicit, so stored states keep their meaning if the members are reordered.
    /// </summary>
    public enum PetFosterageState
    {
        /// <summary>
        /// 正常（在店）
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 换笼
        /// </summary>
        Change = 1,
        /// <summary>
        /// 合笼
        /// </summary>
        Merge = 2
    }
}
