/*
 * A WPF user control whose only working layout member is ViewBinding, which sets the data context
 * from a QualityGuaranteePeriodRemindViewModel; RegisterAreas and RenderView have empty bodies.
 */
using System.Windows.Controls;
using PosTouch.ViewModels.MessageCenter;

namespace PosTouch.Views.ChildViews.MessageCenter.QualityGuaranteePeriodRemind
{
    public partial class QualityGuaranteePeriodRemindWPFView : UserControl, IWPFLayout
    {

        public IPage CurrentPage { get; set; }
        public QualityGuaranteePeriodRemindWPFView()
        {
            this.InitializeComponent();
            
        }

        #region IWPFLayout 实现

        public IViewLocator ViewLocator { get; set; }
        public void RegisterAreas()
        {

        }
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {

        }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            // A null argument or a view model of any other type leaves the current DataContext
            // unchanged.
            if (viewModel is QualityGuaranteePeriodRemindViewModel)
            {
                this.DataContext = viewModel as QualityGuaranteePeriodRemindViewModel;
            }
        }

        #endregion

    }
}
