/*
 * A WPF view that holds a settable reference to its current page.
 */
namespace PosTouch.Views
{
    public interface IWPFView : IView
    {
        IPage CurrentPage { get; set; }
    }
}
