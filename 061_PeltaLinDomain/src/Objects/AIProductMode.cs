/*
 * Three modes: Default (zero), Add and Replace.
 */
namespace PeltaLin.Domain.Objects {
    /// <summary>
    /// 传入AIScan页面的模式参数
    /// </summary>
    public enum AIProductMode { 
        Default,
        Add,
        Replace
    }
}
