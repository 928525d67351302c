/*
 * Items bindable in a list carry a settable ItemControlKey string.
 */
namespace PosTouch.Views
{
    /// <summary>
    /// 支持列表绑定的项
    /// </summary>
    public interface IEnableItemsBinding
    {
        string ItemControlKey { get; set; }
    }
}
