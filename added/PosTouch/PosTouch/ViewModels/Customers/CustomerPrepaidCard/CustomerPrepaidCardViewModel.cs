using PeltaLin.UIKit.Controls;

namespace PosTouch.ViewModels.Customers.CustomerPrepaidCard
{
    /// <summary>
    /// A member's prepaid cards (CustomerPrepaidCardWindow, which gives it its window while open).
    /// </summary>
    public class CustomerPrepaidCardViewModel : BaseWinFormViewModel<CustomerPrepaidCardViewModel>
    {
        public WindowEx windowEx;
    }
}
