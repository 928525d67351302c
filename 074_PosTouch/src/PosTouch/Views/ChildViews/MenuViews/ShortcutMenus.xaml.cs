/*
 * Code-behind for the shortcut menu view. CurrentPage and ViewLocator are plain auto-properties,
 * and ViewBinding makes the given view model the data context that the XAML bindings resolve
 * against.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.MenuViews
{
    /// <summary>
    /// ShortcutMenus.xaml 的交互逻辑
    /// </summary>
    public partial class ShortcutMenus : UserControl, IWPFView
    {
        public ShortcutMenus()
        {
            InitializeComponent();
        }

        #region IWPFView
        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }
        #endregion
    }
}
