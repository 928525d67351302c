/*
 * Binds the scale panel to the shared ElectronicScalePanelViewModel.Current instance instead of
 * the model it is given. The given model only drives the embedded shortcut menu.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Menus;
using PosTouch.Views.ChildViews.MenuViews;
using PosTouch.ViewModels.TicketViewModels;
using System.Windows.Interop;
using System.IO.Ports;
namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// ElectronicScalePanel.xaml 的交互逻辑
    /// </summary>
    public partial class ElectronicScalePanel : UserControl, IWPFView
    {
        public ElectronicScalePanel()
        {
            InitializeComponent();
        }

        #region IWPFView 成员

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
            // The viewModel argument is not used for the panel's own bindings. It goes only to
            // pShortcutMenu below.
            this.DataContext = ElectronicScalePanelViewModel.Current;
            pShortcutMenu.DataContext = viewModel;
        }
        #endregion

      
    }
}
