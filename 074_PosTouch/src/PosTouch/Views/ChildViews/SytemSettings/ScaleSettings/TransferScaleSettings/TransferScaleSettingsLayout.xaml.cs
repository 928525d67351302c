/*
 * Splits the transfer scale settings into a device area and a product area that share one
 * TransferScaleViewModel. RegisterAreas registers both area names with CurrentPage. RenderView
 * then places an incoming view into the matching content host and ignores any other area name.
 * ViewBinding sets the DataContext and creates a new ScaleDeviceSettingView and
 * TransferProductView on each call, rendering both through CurrentPage with the same view model.
 * Because of this, CurrentPage must be assigned before RegisterAreas or ViewBinding runs.
 */
using System.Linq.Expressions;
using System.Windows.Controls;
using PeltaLin.Core;
using PeltaLin.UIKit;
using PosTouch.ViewModels;
using PosTouch.ViewModels.SystemSettings;

namespace PosTouch.Views.ChildViews.SytemSettings.ScaleSettings.TransferScaleSettings
{
    /// <summary>
    /// TransferScaleSettingsLayout.xaml 的交互逻辑
    /// </summary>
    public partial class TransferScaleSettingsLayout : UserControl, IWPFLayout, IWPFView
    {
        public TransferScaleSettingsLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public IPage CurrentPage { get; set; }

        /// <summary>
        /// 视图表示器
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 注册区域
        /// </summary>
        public void RegisterAreas()
        {
            // Both area names must be registered here before ViewBinding renders into them.
            CurrentPage.RegisterArea(this
                    , LayoutAreaName.TransferScaleSettingsLayout_DeviceContent
                    , LayoutAreaName.TransferScaleSettingsLayout_ProductContent);
        }

        /// <summary>
        /// 视图渲染
        /// </summary>
        /// <param name="areaName"></param>
        /// <param name="view"></param>
        /// <param name="viewModel"></param>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Each area name maps to exactly one host control. An unknown name renders nothing and
            // raises no error.
            switch (areaName)
            {
                case LayoutAreaName.TransferScaleSettingsLayout_DeviceContent:
                    {
                        IViewExtentions.DoRenderView(this, DeviceContent, view, viewModel);
                    }
                    break;

                case LayoutAreaName.TransferScaleSettingsLayout_ProductContent:
                    {
                        IViewExtentions.DoRenderView(this, ProductContent, view, viewModel);
                    }
                    break;

                default: break;
            }
        }

        /// <summary>
        /// 绑定数据实体
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            //视图绑定
            if (viewModel != null && viewModel is TransferScaleViewModel)
            {
                var vm = viewModel as TransferScaleViewModel;
                this.DataContext = vm;
                //加载管理界面
                CurrentPage.RenderView(LayoutAreaName.TransferScaleSettingsLayout_DeviceContent, new ScaleDeviceSettingView(), vm);
                CurrentPage.RenderView(LayoutAreaName.TransferScaleSettingsLayout_ProductContent, new TransferProductView(), vm);
            }
        }
    }
}
