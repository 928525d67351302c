/*
 * Code-behind for the main menu user control: it builds its XAML content and shows whatever view
 * model it is handed through the IWPFView binding method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PosTouch.Views.ChildViews.MenuViews
{
    public partial class MainMenuControl : UserControl, IWPFView
    {
        #region Member variables

        #endregion

        #region Properties
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        #endregion

        #region Constructor

        public MainMenuControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Sets the view model as the DataContext as given, with no type or null check.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }
        #endregion
    }
}
