/*
 * Code-behind for a WPF user control that serves as a layout in the customer detection view and
 * takes its bound data through ViewBinding. Its page and view locator are plain properties set
 * from outside, and it keeps no areas of its own, so RegisterAreas and RenderView do nothing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.CustomerDetect.CustomerDetectForWPF
{
    /// <summary>
    /// CustomersSearchWPFLayout.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSearchWPFLayout : UserControl, IWPFLayout
    {
        public CustomerSearchWPFLayout()
        {
            InitializeComponent();
        }

        #region 接口：IView成员，界面基础通用成员
        /// <summary>
        /// 标识当前视图所属的页面对象
        /// </summary>
        public IPage CurrentPage
        {
            get;
            set;
        }

        /// <summary>
        /// 视图管理类
        /// </summary>
        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }
        /// <summary>
        /// 设置该View中要显示的数据（绑定数据）
        /// 它可能是上级调用
        /// </summary>
        /// <param name="viewModel">绑定数据</param>
        public void ViewBinding(object viewModel)
        {
            // Only a CustomerDetectViewModel is bound; any other object, including null, leaves
            // the current DataContext unchanged.
            if (viewModel is CustomerDetectViewModel)
            {
                DataContext = viewModel;
            }
        }

        #endregion
    }
}
