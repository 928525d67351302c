/*
 * Three view size choices: Normal, Small and Large.
 */
namespace PosTouch.Views
{
    public enum ViewSizeMode
    {
        Normal,
        Small,
        Large
    }
}
