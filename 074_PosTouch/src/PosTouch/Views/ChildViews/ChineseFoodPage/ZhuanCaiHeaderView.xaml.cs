/*
 * Provides the ZhuanCai header bound to a ChineseFoodSpaceManageViewModel supplied through
 * ViewBinding. It also keeps the kitchen-print checkbox and the KitchenOrPrintPrint system setting
 * in step. The checkbox is read from the setting only when a matching view model is bound. Each
 * press on the checkbox writes the setting straight back to the repository.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.ViewModels.TicketViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PeltaLin.Domain;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// Interaction logic for ZhuanCaiHeaderView.xaml
    /// </summary>
    public partial class ZhuanCaiHeaderView : UserControl, IWPFView
    {
        private ChineseFoodSpaceManageViewModel tempViewModel;

        ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
        public ZhuanCaiHeaderView()
        {
            this.InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is ChineseFoodSpaceManageViewModel)
            {
                this.tempViewModel = viewModel as ChineseFoodSpaceManageViewModel;
                this.DataContext = this.tempViewModel;
                
                // A stored "1", or a missing setting, which defaults to "1", shows as checked; any
                // other value shows as unchecked.
                cbKitchenPrint.IsChecked = (systemSettingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.KitchenOrPrintPrint, "1") == "1");
            }
        }

        /// <summary>
        /// The checkbox has not toggled yet when this runs, so the value saved is the opposite of
        /// the state shown now: unchecked writes "1" and checked writes "0". This matches the
        /// reading in ViewBinding once the toggle completes.
        /// </summary>
        private void cbKitchenPrint_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            systemSettingRepository.Set(PeltaLin.Domain.Objects.SystemSettingKey.KitchenOrPrintPrint, (cbKitchenPrint.IsChecked ?? false)?"0":"1","");
        }
    }
}
