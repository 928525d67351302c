/*
 * Code-behind for an electronic scale prepackage panel. When it loads, it reads the
 * ElectronicScaleModel system setting and, unless that value is "-", asks its
 * ElectronicScalePanelViewModel to connect without a warning. ViewBinding accepts any object, so
 * the DataContext must be set before Loaded for the connection attempt to happen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch.Views.ChildViews.PrePackage
{
    public partial class ElectronicScalePrePackagePanel : UserControl
    {
        public ElectronicScalePrePackagePanel()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(this.ElectronicScaleNormalPanel_Loaded);
        
        }

        #region IView


        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }

        #endregion

        /// <summary>
        /// WPF raises Loaded again each time the panel re-enters the visual tree, so this check and
        /// the connect call can run more than once.
        /// </summary>
        private void ElectronicScaleNormalPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of any other type, or none, skips the setting lookup and the
            // connection entirely.
            var viewmodel = this.DataContext as PosTouch.ViewModels.TicketViewModels.ElectronicScalePanelViewModel;
            if (viewmodel != null) { 
               var systemSettingRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);
                string portName = systemSettingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.ElectronicScaleModel, "");
                      if (portName != "-")
                    {
                          viewmodel.ConnectWithoutWarning();
                    }
           }
        }
    }
}
