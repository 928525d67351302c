/*
 * Layout user control that meets IWPFLayout with empty members. RegisterAreas, RenderView and
 * ViewBinding do nothing, so no areas are registered here and views passed in are neither placed
 * nor bound by this code.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : UserControl, IWPFLayout
    {


        public MainPage()
        {
            InitializeComponent();
        }

        #region IWPFLayout Member

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        #endregion

        #region IWPFView 成员
        public void ViewBinding(object viewModel)
        {
        }
        #endregion

    }
}
