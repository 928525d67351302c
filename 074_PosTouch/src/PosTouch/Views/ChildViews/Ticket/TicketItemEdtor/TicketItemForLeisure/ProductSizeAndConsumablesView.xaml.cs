/*
 * Code-behind for a user control in the leisure ticket item editor that shows product sizes and
 * consumables. It implements IWPFView: CurrentPage and ViewLocator are plain auto-properties, and
 * ViewBinding sets the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure
{
    /// <summary>
    /// ProductSizeAndConsumablesView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSizeAndConsumablesView : UserControl, IWPFView
    {
        #region Constructor

        public ProductSizeAndConsumablesView()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region PublicProperties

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

        #endregion IWPFView 成员

        #endregion PublicProperties

        #region Methods

        #region PublicMethods

        #region IWPFView 成员方法
        public void ViewBinding(object viewModel)
        {
            // Only a TicketItemEditorViewModel is accepted; any other object, including null,
            // leaves the existing DataContext untouched.
            if (viewModel is ViewModels.TicketViewModels.TicketItemEditorViewModel)
            {
                this.DataContext = viewModel;
            }

        }
      

        #endregion IWPFView 成员方法

        #endregion PublicMethods

        #endregion Methods
    }
}
