using System;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The till's weighing panel (ElectronicScalePanel, ElectronicScaleNormalPanel, the pre-package
    /// panel): it asks the scale module to connect (ElectrionicScaleModuleEvent) and shows each reading
    /// the module reports (ElectrionicScaleModuleChangeEvent): connection, weight, net weight, stable.
    /// EnableContinuityWeight is the cashier's switch for continuous weighing (each stable reading is
    /// taken for the selected line).
    /// </summary>
    public partial class ElectronicScalePanelViewModel : Bindable
    {
        private static readonly Lazy<ElectronicScalePanelViewModel> current = new Lazy<ElectronicScalePanelViewModel>(() => new ElectronicScalePanelViewModel());
        private readonly ElectrionicScaleModuleChangeEvent eventSource;
        private bool isConnected;
        private bool isNetWeight;
        private bool isStable;
        private bool enableContinuityWeight;
        private decimal weight;
        private decimal? netWeight;

        public ElectronicScalePanelViewModel()
        {
            eventSource = new ElectrionicScaleModuleChangeEvent();
            eventSource.AddEventHandler(SetResult, ThreadOption.UIThread);
        }

        public static ElectronicScalePanelViewModel Current
        {
            get { return current.Value; }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set { RaiseNotifyPropertyChanged(ref isConnected, value, "IsConnected"); }
        }

        public bool IsNetWeight
        {
            get { return isNetWeight; }
            set { RaiseNotifyPropertyChanged(ref isNetWeight, value, "IsNetWeight"); }
        }

        public bool IsStable
        {
            get { return isStable; }
            set { RaiseNotifyPropertyChanged(ref isStable, value, "IsStable"); }
        }

        public bool EnableContinuityWeight
        {
            get { return enableContinuityWeight; }
            set { RaiseNotifyPropertyChanged(ref enableContinuityWeight, value, "EnableContinuityWeight"); }
        }

        public decimal Weight
        {
            get { return weight; }
            set { RaiseNotifyPropertyChanged(ref weight, value, "Weight"); }
        }

        public decimal? NetWeight
        {
            get { return netWeight; }
            set { RaiseNotifyPropertyChanged(ref netWeight, value, "NetWeight"); }
        }

        /// <summary>
        /// Asks the scale module to (re)connect on its thread pool; the panel shows disconnected until
        /// the next reading.
        /// </summary>
        public void ConnectWithoutWarning()
        {
            try
            {
                IsConnected = false;
                Weight = decimal.Zero;
                IsStable = false;
                new ElectrionicScaleModuleEvent().RaiseEvent(new ElectrionicScaleModuleArgs(ScaleManageType.ConnectThreadPool));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        private void SetResult(ElectrionicScaleModuleChangeArgs args)
        {
            var result = args?.ElectronicScaleResult;
            if (result == null) return;
            IsConnected = result.IsSuccess;
            Weight = result.Weight;
            NetWeight = result.NetWeight;
            IsNetWeight = result.IsNetWeight || result.NetWeight > decimal.Zero;
            IsStable = result.IsStable;
        }
    }
}
