/*
 * Backs the scale panel's bindings with the latest weight, stability, connection and unit state,
 * and turns panel commands into ElectrionicScaleModuleArgs raised through
 * ElectrionicScaleModuleEvent. Readings arrive through ElectrionicScaleModuleChangeEvent;
 * SetResult keeps only the newest one and queues a single dispatcher call,
 * ApplyPendingScaleResult, that copies it into the bound properties, so a fast stream of readings
 * is collapsed instead of flooding the UI. SetNetWeight and RestWeight read IsSuccess and
 * ExcuteMsg back from the args after raising them and alert on failure. Dispose unsubscribes and
 * turns any queued update into a no-op.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;
using PeltaLin.ScaleManageModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using PeltaLin.UIKit.Util;
using System.Windows.Interop;
using IMessageController = PeltaLin.UIKit.Controls.IMessageController;

namespace PeltaLin.ScaleManageModule.ViewModels
{
    [Serializable]
    public partial class ElectronicScalePanelViewModel : Bindable, IDisposable
    {
        private ElectronicScaleCallBackResult HistoryResult { get; set; }
        private nint ownerHandle;
        private readonly ISystemSettingRepository settingRepository;
        private readonly IMessageController messageController;
        readonly ElectrionicScaleModuleChangeEvent eventSource;

        /// <summary>
        /// Guards pendingScaleResult, isScaleResultScheduled and isDisposed, which both the event
        /// handler and the dispatcher callback touch.
        /// </summary>
        private readonly object scaleResultSync = new object();
        /// <summary>
        /// Newest reading not yet applied; later readings overwrite it until the dispatcher picks
        /// it up.
        /// </summary>
        private ElectronicScaleCallBackResult pendingScaleResult;
        /// <summary>
        /// True while an ApplyPendingScaleResult call is queued, so at most one waits at a time.
        /// </summary>
        private bool isScaleResultScheduled;
        private bool isDisposed;

        public ElectronicScalePanelViewModel()
        {
            settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            SetNetWeightCommand = new ActionCommand(SetNetWeight);
            RestWeightCommand = new ActionCommand(RestWeight);
            OpenAutoMatchDialogCommand = new ActionCommand(OpenAutoMatchDialog);
            ScaleDeviceUnit = GetScaleDeviceUnit();
            eventSource = new ElectrionicScaleModuleChangeEvent();
            // Dispose must remove this handler, or the event source keeps this view model alive
            // and keeps feeding it readings.
            eventSource.AddEventHandler(SetResult, ThreadOption.UIThread);
        }

        public void UpdateOwner(nint owner)
        {
            // A zero handle is ignored, so a window-less call does not wipe an owner already set.
            if (owner == IntPtr.Zero) return;
            ownerHandle = owner;
            messageController.SetOwner(ownerHandle);
        }

        /// <summary>
        /// 处理下位机电子秤返回的重量
        /// </summary>
        internal void SetResult(ElectrionicScaleModuleChangeArgs scaleModuleChangeArgs)
        {
            // Example: three readings arriving before the dispatcher runs set pendingScaleResult
            // three times but queue one BeginInvoke, and only the third reaches the properties.
            lock (scaleResultSync)
            {
                if (isDisposed) return;
                pendingScaleResult = scaleModuleChangeArgs.ElectronicScaleResult;
                if (isScaleResultScheduled) return;
                isScaleResultScheduled = true;
            }

            // Posted outside the lock so the lock is never held while queuing work on the
            // dispatcher.
            PeltalinApplication.BeginInvoke(DispatcherPriority.DataBind, ApplyPendingScaleResult);
        }

        private void ApplyPendingScaleResult()
        {
            ElectronicScaleCallBackResult queuedResult;
            // Taking the reading and clearing the flag together means a reading that arrives after
            // this point queues a fresh dispatch instead of being lost.
            lock (scaleResultSync)
            {
                queuedResult = pendingScaleResult;
                pendingScaleResult = null;
                isScaleResultScheduled = false;
                if (isDisposed) return;
            }
            if (queuedResult == null) return;

            HistoryResult = queuedResult;
            IsConnected = queuedResult.IsSuccess;
            Weight = queuedResult.Weight;
            NetWeight = queuedResult.NetWeight;
            // NetWeight is nullable and null is not greater than zero. Example: flag false with
            // NetWeight 0.350 still yields true.
            IsNetWeight = queuedResult.IsNetWeight || queuedResult.NetWeight > decimal.Zero;
            IsStable = queuedResult.IsStable;
            // Example: Weight 0 with no net weight gives true; Weight 0 with NetWeight 0.350 gives
            // false because IsNetWeight is true.
            IsZeroWeight = !IsNetWeight && queuedResult.Weight == decimal.Zero;
        }

        /// <summary>
        ///  重新连接电子秤
        /// </summary>
        public void ConnectWithoutWarning()
        {
            try
            {
                // The display is cleared before the request, and the ConnectThreadPool command
                // returns nothing, so these fields refill only when SetResult delivers a new
                // reading.
                IsConnected = false;
                Weight = decimal.Zero;
                IsStable = false;
                var eventEx = new ElectrionicScaleModuleEvent();
                eventEx.RaiseEvent(new ElectrionicScaleModuleArgs(ScaleManageType.ConnectThreadPool));
            }
            catch (Exception excep)
            {
                LoggerFactory.GetLogger().ErrorAsync(excep.ToString());
            }
        }

        public void SyncConnectWithoutWarning()
        {
            try
            {
                IsConnected = false;
                Weight = decimal.Zero;
                IsStable = false;
                var eventEx = new ElectrionicScaleModuleEvent();
                // The Connect command's handler writes IsSuccess and ExcuteMsg into moduleArgs,
                // but neither is read here.
                var moduleArgs = new ElectrionicScaleModuleArgs(ScaleManageType.Connect);
                eventEx.RaiseEvent(moduleArgs);
            }
            catch (Exception excep)
            {
                LoggerFactory.GetLogger().ErrorAsync(excep.ToString());
            }
        }

        private bool isConnected;
        public bool IsConnected
        {
            get { return isConnected; }
            set { RaiseNotifyPropertyChanged(ref isConnected, value, "IsConnected"); }
        }

        private bool isNetWeight;
        public bool IsNetWeight
        {
            get { return isNetWeight; }
            set { RaiseNotifyPropertyChanged(ref isNetWeight, value, "IsNetWeight"); }
        }

        private bool isStable;
        public bool IsStable
        {
            get { return isStable; }
            set { RaiseNotifyPropertyChanged(ref isStable, value, "IsStable"); }
        }


        private bool isZeroWeight;
        public bool IsZeroWeight
        {
            get { return isZeroWeight; }
            set { RaiseNotifyPropertyChanged(ref isZeroWeight, value, "IsZeroWeight"); }
        }

        private Nullable<decimal> netWeight;
        public Nullable<decimal> NetWeight
        {
            get { return netWeight; }
            set { RaiseNotifyPropertyChanged(ref netWeight, value, "NetWeight"); }
        }

        private decimal weight;
        public decimal Weight
        {
            get { return weight; }
            set
            {
                RaiseNotifyPropertyChanged(ref weight, value, "Weight");
            }
        }

        private string scaleDeviceUnit;
        public string ScaleDeviceUnit
        {
            get { return scaleDeviceUnit; }
            set { scaleDeviceUnit = value; RaiseNotifyPropertyChanged("ScaleDeviceUnit"); }
        }

        public ICommand SetNetWeightCommand { get; private set; }
        public ICommand RestWeightCommand { get; private set; }

        public ICommand OpenAutoMatchDialogCommand { get; private set; }

        /// <summary>
        /// Opens ScaleAutoMatchWindow modally; the OnAutoMatchApplied callback passed to it starts
        /// a reconnect when invoked.
        /// </summary>
        private void OpenAutoMatchDialog()
        {
            EnsureOwnerHandle();
            var window = new ScaleAutoMatchWindow(OnAutoMatchApplied);
            if (ownerHandle != IntPtr.Zero)
            {
                window.SetOwner(ownerHandle);
            }

            // A WPF Window found for the handle becomes the managed Owner; failing that, a nonzero
            // native handle is set as owner through WindowInteropHelper.
            var ownerWindow = WindowUtility.GetWindowBy(ownerHandle);
            if (ownerWindow != null)
            {
                window.Owner = ownerWindow;
            }
            else if (ownerHandle != IntPtr.Zero)
            {
                new WindowInteropHelper(window) { Owner = ownerHandle };
            }

            window.ShowDialog();
        }

        private void EnsureOwnerHandle()
        {
            // Falls back to the menu owner only when no owner is known; a zero result leaves
            // ownerHandle at zero and the dialog opens without an owner.
            if (ownerHandle != IntPtr.Zero) return;

            var menuOwner = MenuRegisterManager.GetOwnerHandle();
            if (menuOwner != IntPtr.Zero)
            {
                UpdateOwner(menuOwner);
            }

        }

        private void OnAutoMatchApplied()
        {
            ConnectWithoutWarning();
        }

        private string GetScaleDeviceUnit()
        {
            String scaleDeviceUnit = "kg";
            // Only when ProductWeightTransferUnit equals "1" does ProductWeighChangeUnit count:
            // "1" gives "500g", "0" or any other value gives "kg"; otherwise the unit stays "kg".
            if (settingRepository.EqualsValue(SystemSettingKey.ProductWeightTransferUnit, "1", "1"))
            {
                var gRatioValue = settingRepository.GetValue(SystemSettingKey.ProductWeighChangeUnit, "0");
                switch (gRatioValue)
                {
                    case ("0"):
                        scaleDeviceUnit = "kg";
                        break;
                    case ("1"):
                        scaleDeviceUnit = "500g";
                        break;
                    default:
                        scaleDeviceUnit = "kg";
                        break;
                }
            }
            return scaleDeviceUnit;
        }

        public void SetNetWeight()
        {
            var excuteMsg = "";
            if (!SetNetWeight(out excuteMsg))
            {
                messageController.Alert(excuteMsg);
                return;
            }
        }

        /// <summary>
        /// Reads the answer from the args after RaiseEvent returns, so it relies on the ModuleMain
        /// handler having filled them in by then.
        /// </summary>
        private bool SetNetWeight(out string message)
        {
            var eventEx = new ElectrionicScaleModuleEvent();
            var moduleArgs = new ElectrionicScaleModuleArgs(ScaleManageType.SetNetWeight);
            eventEx.RaiseEvent(moduleArgs);
            message = moduleArgs.ExcuteMsg;
            return moduleArgs.IsSuccess;
        }

        public void RestWeight()
        {
            var excuteMsg = "";
            if (!RestWeight(out excuteMsg))
            {
                messageController.Alert(excuteMsg);
            }
            // The reminder alert follows even after a failed RestWeight, so the user can see two
            // alerts in a row.
            var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            if (repository.EqualsValue(SystemSettingKey.是否开启去皮提醒, "1"))
            {
                messageController.Alert("为确保称重准确，请及时为秤具执行去皮操作。".Localize("PeltaLin.ScaleManageModule"));
            }
        }

        private bool RestWeight(out string message)
        {
            var eventEx = new ElectrionicScaleModuleEvent();
            var moduleArgs = new ElectrionicScaleModuleArgs(ScaleManageType.RestWeight);
            eventEx.RaiseEvent(moduleArgs);
            message = moduleArgs.ExcuteMsg;
            return moduleArgs.IsSuccess;
        }

        /// <summary>
        /// Setting isDisposed under the lock makes an already queued ApplyPendingScaleResult return
        /// early and any late SetResult drop its reading.
        /// </summary>
        public void Dispose()
        {
            eventSource.RemoveEventHandler(SetResult);
            lock (scaleResultSync)
            {
                isDisposed = true;
                pendingScaleResult = null;
            }
        }
    }
}
