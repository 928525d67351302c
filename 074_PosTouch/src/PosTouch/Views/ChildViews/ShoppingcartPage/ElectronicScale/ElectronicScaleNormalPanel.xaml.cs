/*
 * Drives three status lamps for the electronic scale from the shared scale view model. Binding
 * connects to the scale silently unless the configured scale model is "-", then uses the shared
 * instance as data context, starts every lamp closed and subscribes to its property changes. Each
 * later change swaps one lamp between the open and closed image until the view is auto-disposed
 * and the subscription is removed.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PosTouch.ViewModels.TicketViewModels;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.ElectronicScale
{
    public partial class ElectronicScaleNormalPanel : UserControl, IWPFView
    {
        /// <summary>
        /// Both images are loaded once per panel and shared by all three lamps.
        /// </summary>
        private ImageSource openImage = ResourceManager.GetImageSource("Images.StatusLampOpen.png");
        private ImageSource closeImage = ResourceManager.GetImageSource("Images.StatusLampClose.png");

        public ElectronicScaleNormalPanel()
        {
            InitializeComponent();
            imgPlaceholder.Source = ResourceManager.GetImageSource("Images.Placeholder.png");
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Only the model value "-" skips the connection attempt.
            if (ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.ElectronicScaleModel, "") != "-")
            {
                //avoid auto open message for this port.
                ElectronicScalePanelViewModel.Current.ConnectWithoutWarning();
            }
            // The argument is overwritten, so whatever view model the caller passes is ignored in
            // favour of the shared instance.
            viewModel = ElectronicScalePanelViewModel.Current;
            DataContext = viewModel;
            // Lamps start closed whatever the scale's current state; each changes only when its
            // property next raises a change.
            imgContinuityWeight.Source = closeImage;
            imgNetWeightStatus.Source = closeImage;
            imgStableStatus.Source = closeImage;
            ElectronicScalePanelViewModel.Current.PropertyChanged += Current_PropertyChanged;
            // Without this, the shared view model would keep the discarded panel alive and keep
            // updating it.
            this.AutoDisposable(() => ElectronicScalePanelViewModel.Current.PropertyChanged -= Current_PropertyChanged);
        }

        void Current_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An IsConnected change also refreshes the continuity lamp from
            // EnableContinuityWeight, so reconnecting with it true shows open.
            if (e.PropertyName == ElectronicScalePanelViewModel.Current.GetPropertyName(o => o.IsConnected) ||
                e.PropertyName == ElectronicScalePanelViewModel.Current.GetPropertyName(o => o.EnableContinuityWeight))
            {
                if (ElectronicScalePanelViewModel.Current.EnableContinuityWeight)
                {
                    imgContinuityWeight.Source = openImage;
                }
                else
                {
                    imgContinuityWeight.Source = closeImage;
                }
            }
            else if (e.PropertyName == ElectronicScalePanelViewModel.Current.GetPropertyName(o => o.IsNetWeight))
            {
                if (ElectronicScalePanelViewModel.Current.IsNetWeight)
                {
                    imgNetWeightStatus.Source = openImage;
                }
                else
                {
                    imgNetWeightStatus.Source = closeImage;
                }
            }
            else if (e.PropertyName == ElectronicScalePanelViewModel.Current.GetPropertyName(o => o.IsStable))
            {
                // The stable lamp follows IsStable directly: true shows open, false shows closed.
                if (ElectronicScalePanelViewModel.Current.IsStable)
                {
                    imgStableStatus.Source = openImage;
                }
                else
                {
                    imgStableStatus.Source = closeImage;
                }
            }
        }
    }
}
