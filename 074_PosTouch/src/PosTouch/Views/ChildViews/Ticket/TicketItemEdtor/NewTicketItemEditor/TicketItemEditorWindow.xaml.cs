/*
 * Opens the modal editor window for one retail ticket item and feeds electronic-scale weight into
 * it while it is open. The static ShowDialog stores the view model in a static field, sizes the
 * window, and shows it. Once the window has loaded, it loads the view model and registers the
 * window as a weak-event listener on the scale panel. Scale events then arrive in
 * ReceiveWeakEvent, which reads the same static view model to update the unit and quantity.
 * Window_Loaded reports how many ticks passed between the ShowDialog call and the window loading.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.NewTicketItemEditor
{
    public partial class TicketItemEditorWindow : Window, IWeakEventListener
    {
        /// <summary>
        /// 开始选品的时间
        /// </summary>
        public static UInt64 BeginSelectProduct = 0;

        public TicketItemEditorWindow()
        {
            InitializeComponent();
            PreviewKeyDown += new KeyEventHandler(TicketItemEditorWindow_PreviewKeyDown);
        }

        /// <summary>
        /// Escape works even when no control handles it, because this is hooked to PreviewKeyDown
        /// on the window.
        /// </summary>
        void TicketItemEditorWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // ESC退出编辑窗口
            if (e.Key == Key.Escape)
            {
                ViewCommandExecutor.RunCommand(ticketItemViewModel.CloseCommand, null);
            }
        }
        /// <summary>
        /// This is static, so Escape and scale events always act on the view model from the most
        /// recent ShowDialog call. It is never reset to null after the dialog closes.
        /// </summary>
        private static TicketItemForRetailViewModel ticketItemViewModel;

        public static bool? ShowDialog(TicketItemForRetailViewModel ticketItemForRetailViewModel)
        {
            try
            {
                // Records the start tick here, before the repository call and window setup, so
                // that this work is counted in the interval Window_Loaded reports.
                BeginSelectProduct = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                IProductAttributeRepository repository = ObjectsContainer.GetObject<IProductAttributeRepository>();
                repository.GetNoStockProductAttributes();
                var ticketItemEditorWindow = new TicketItemEditorWindow();
                ticketItemViewModel = ticketItemForRetailViewModel;
                ticketItemEditorWindow.pContent.Content = ticketItemForRetailViewModel;
                ticketItemForRetailViewModel.ticketItemWindow = ticketItemEditorWindow;
                // The handler is static, so it reads and resets the shared BeginSelectProduct
                // rather than any state on this window.
                ticketItemEditorWindow.Loaded += Window_Loaded;
                // Queued at Loaded priority, so view-model loading and the scale subscription run
                // once the dispatcher loop started by the modal show reaches that priority.
                ticketItemEditorWindow.Dispatcher.BeginInvoke(new Action(delegate
                {
                    ticketItemForRetailViewModel.Load();
                    ElectronicScalePanelViewModel.Current.AddListener(ticketItemEditorWindow);
                }), System.Windows.Threading.DispatcherPriority.Loaded);

                // Old-mode view is 400x608. A catering item with at least one attribute group is
                // 960x640. Anything else is 800x606.
                if (ticketItemForRetailViewModel.IsShowTicketItemOldModeView)
                {
                    ticketItemEditorWindow.Height = 608;
                    ticketItemEditorWindow.Width = 400;
                }
                else if (PosClientContext.IndustryVersion == IndustryVersion.Catering
                         && ticketItemForRetailViewModel.ProductAttributeViewModel != null
                         && ticketItemForRetailViewModel.ProductAttributeViewModel.ProductAttributeGroups != null
                         && ticketItemForRetailViewModel.ProductAttributeViewModel.ProductAttributeGroups.Count > 0)
                {
                    ticketItemEditorWindow.Width = 960;
                    ticketItemEditorWindow.Height = 640;
                }
                else
                {
                    ticketItemEditorWindow.Height = 606;
                    ticketItemEditorWindow.Width = 800;
                }
                // Blocks until the window closes, and its result is returned unchanged.
                var result = ticketItemEditorWindow.ShowDialogEx();
                return result;
            }
            finally
            {
                // Runs on both normal close and exception, so the view model never keeps a
                // reference to a closed window. The static ticketItemViewModel field is left as it
                // is.
                ticketItemForRetailViewModel.ticketItemWindow = null;
            }

        }
        /// <summary>
        /// 计算商品选择使用时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A value of zero means the interval has already been reported, so only the first load
            // after each ShowDialog call sends a value. For example, a start of 1000 and a current
            // tick of 1350 reports 350 and then resets the field to 0.
            if (BeginSelectProduct > 0)
            {
                //计算商品处理时间
                UInt64 time = DataReportServicesFactory.DataReportService.SafeGetTickCount() - BeginSelectProduct;
                BeginSelectProduct = 0;
                DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.ProductOutputIntervals, (long)time);
            }
        }

        /// <summary>
        /// Forces the first weigh-product scale event to apply its weight whatever control has
        /// focus. After that, the focus test decides.
        /// </summary>
        private bool isfirst = true;//是否第一次进入

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var viewModel = ticketItemViewModel;
            // Events that arrive before the view model has finished loading are dropped but still
            // reported as handled.
            if (viewModel == null || !viewModel.DataLoaded)
            {
                return true;
            }
            if (viewModel.IsWeighProduct)
            {
                if (viewModel.Unit != null)
                {
                    ElectronicScalePanelViewModel.Current.ProductBaseUnit = viewModel.Unit.Name;//这里的单位是普通商品的单位,相对于转换单位而言(默认前者单位数量为1),后者单位数量在称重控件内的当前称重下获得
                }
                else
                {
                    ElectronicScalePanelViewModel.Current.ProductBaseUnit = "";
                }
                var currentFocusedElement = FocusManager.GetFocusedElement(this) as TextBox;
                // The weight is applied on the first event. After that, it is applied only when
                // the focused TextBox has a name containing "txtNumber" and the view model either
                // allows sale-quantity updates or is both in old-mode choose and read-only.
                if (!(currentFocusedElement == null ||
                    (!currentFocusedElement.Name.Contains("txtNumber")
                     || (!viewModel.IsWeightProductAllowUpdateSaleQuantity &&
                         (!viewModel.IsWeightProductShowOldModeChoose || !viewModel.IsWeightProductReadonly))))
                    || isfirst)//上期创库商品称重数量改变会出现问题,此处添加是否允许修改称重数量
                    viewModel.SetNumberForElectronicScale(ElectronicScalePanelViewModel.Current.TransferUnitWeight);
                isfirst = false;
            }
            // Always returns true, whether or not the event led to a change.
            return true;
        }
    }
}
