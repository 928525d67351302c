/*
 * Code-behind for the notification view: it accepts a view model through the IWPFView method and
 * uses it as DataContext only when it is a NotificationViewModel.
 */
using PosTouch.ViewModels.MessageCenter;
using System.Windows;
using System.Windows.Controls;
namespace PosTouch.Views.ChildViews.MessageCenter.Notification
{
    public partial class NotificationView : UserControl, IWPFView
    {
        # region Member variables

        #endregion

        #region Properties
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Holds the last accepted NotificationViewModel, which is the same object as the
        /// DataContext.
        /// </summary>
        private NotificationViewModel tempViewModel;
        #endregion

        #region Constructor

        public NotificationView()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods
        public void ViewBinding(object viewModel)
        {
            // A null view model leaves the current DataContext in place.
            if (viewModel == null) return;

            // Any view model of another type is ignored as well, so the DataContext only changes
            // for a NotificationViewModel.
            if (viewModel is NotificationViewModel)
            {
                this.tempViewModel = viewModel as NotificationViewModel;
                this.DataContext = this.tempViewModel;
            }
        }
        #endregion
    }
}
