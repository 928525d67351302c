/*
 * Popup view start position; IWinFormPage popup methods default to Center.
 */
namespace PosTouch.Views
{
    /// <summary>
    /// 弹出视图的起始位置
    /// </summary>
    public enum PopupViewStartPosition
    {
        Center,
        Right,
        Left
    }
}
