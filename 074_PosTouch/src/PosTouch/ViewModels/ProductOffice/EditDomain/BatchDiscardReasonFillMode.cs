namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// 报废原因批量填报模式
    /// </summary>
    public enum BatchDiscardReasonFillMode
    {
        /// <summary>仅填空</summary>
        FillBlankOnly,
        /// <summary>覆盖同类型</summary>
        OverwriteSameType
    }
}
