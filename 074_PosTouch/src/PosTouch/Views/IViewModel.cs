/*
 * View models raise property changes and hold a settable view locator.
 */
using System.ComponentModel;

namespace PosTouch.Views
{
    public interface IViewModel : INotifyPropertyChanged
    {
        IViewLocator ViewLocator { get; set; }
    }
}
