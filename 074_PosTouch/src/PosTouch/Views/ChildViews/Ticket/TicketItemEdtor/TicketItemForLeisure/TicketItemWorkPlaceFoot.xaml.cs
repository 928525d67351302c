/*
 * Code-behind for the footer of the leisure ticket item editor. It implements IWPFView with plain
 * CurrentPage and ViewLocator properties and a ViewBinding that sets the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure
{
    /// <summary>
    /// TicketItemWorkPlaceFoot.xaml 的交互逻辑
    /// </summary>
    public partial class TicketItemWorkPlaceFoot : UserControl, IWPFView
    {
        public TicketItemWorkPlaceFoot()
        {
            InitializeComponent();
        }


        #region IWPFView 成员

        public void ViewBinding(object viewModel)
        {
            // Null and any type other than TicketItemEditorViewModel are ignored, leaving the
            // current DataContext in place.
            if (viewModel == null)
                return;
            if (viewModel is ViewModels.TicketViewModels.TicketItemEditorViewModel)
            {
                this.DataContext = (ViewModels.TicketViewModels.TicketItemEditorViewModel)viewModel;
            }
        }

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

        #endregion
    }
}
