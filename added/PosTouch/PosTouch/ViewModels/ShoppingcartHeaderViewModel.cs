using System;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The header over the till's main pages (the restaurant floor, the leisure page, the cart): its close
    /// action (Exit, set by the page that shows it), hiding the window, and the network and renewal notices the
    /// header shows until they are clicked away.
    /// </summary>
    public partial class ShoppingcartHeaderViewModel : Bindable, IViewModel
    {
        private static readonly Lazy<ShoppingcartHeaderViewModel> current = new Lazy<ShoppingcartHeaderViewModel>(() => new ShoppingcartHeaderViewModel());
        private bool isShowNetMsg;
        private bool isShowRenewMsg;
        private IPage page;

        public IViewLocator ViewLocator { get; set; }

        public static ShoppingcartHeaderViewModel Current
        {
            get { return current.Value; }
        }

        /// <summary>
        /// What closing the header does (the page that shows it sets it: the leisure page hands over the shift).
        /// </summary>
        public Action Exit { get; set; }

        public bool IsShowNetMsg
        {
            get { return isShowNetMsg; }
            set
            {
                isShowNetMsg = value;
                RaiseNotifyPropertyChanged("IsShowNetMsg");
            }
        }

        public bool IsShowRenewMsg
        {
            get { return isShowRenewMsg; }
            set
            {
                isShowRenewMsg = value;
                RaiseNotifyPropertyChanged("IsShowRenewMsg");
            }
        }

        /// <summary>
        /// The page the header is shown on (its window is the one hidden).
        /// </summary>
        public void SetPage(IPage currentPage)
        {
            page = currentPage;
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(o => Exit?.Invoke()); }
        }

        /// <summary>
        /// Hides the till's window (minimized).
        /// </summary>
        public IViewCommand LockCommand
        {
            get { return new ActionCommand(o => page?.SetWindowState("Minimized")); }
        }
    }
}
