namespace PosTouch
{
    /// <summary>
    /// How IProductSpecificationServices shows a product's specification (its showType; held in
    /// no part). Only the member callers name.
    /// </summary>
    public enum PosProductSpecificationType
    {
        /// <summary>颜色尺码</summary>
        ColorSize = 1,
    }
}
