/*
 * Drives a popup that looks for a working electronic scale setup. It loads brand, type, port and
 * baud-rate choices from ScaleAutoMatchService and preselects them from the stored system
 * settings. It then runs either a full automatic match or a test of the current selection on a
 * thread-pool worker. Both kinds of run share one CancellationTokenSource and the IsMatching flag,
 * which blocks a second run and disables input until the worker's result is handed back through
 * PeltalinApplication.BeginInvoke. A successful result is applied through the service and reported
 * to the onMatchedApplied callback; a result that failed without being canceled shows a
 * troubleshooting dialog. Closing the popup or its window writes the selection back in the same
 * "port-baudrate" form that Initialize reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ScaleManageModule.ViewModels
{
    /// <summary>
    /// Bindable supplies RaiseNotifyPropertyChanged for the bound properties below; Dispose only
    /// cancels and releases a pending run's token source.
    /// </summary>
    public class ScaleAutoMatchViewModel : Bindable, IDisposable
    {
        private readonly ScaleAutoMatchService autoMatchService;
        private readonly ISystemSettingRepository settingRepository;
        private readonly Action onMatchedApplied;
        private readonly Action onClosePopup;
        private readonly Func<IWindowOwnerService> getPopupOwner;
        /// <summary>
        /// Shared by StartMatch and TestSelected. It is replaced at the start of each run,
        /// signalled by CancelMatch and released by CancelAndDisposeToken. The worker keeps its own
        /// copy of the token, not of this field.
        /// </summary>
        private CancellationTokenSource matchCancellationTokenSource;
        private bool isDisposed;
        /// <summary>
        /// Set only after an automatic match has been applied, so that HandleWindowClosing then
        /// skips SaveCurrentSettings.
        /// </summary>
        private bool isMatchedSettingsApplied;

        private IList<ScaleAutoMatchBrandItem> brandItems;
        private IList<ScaleAutoMatchTypeItem> typeItems;
        private IList<string> portItems;
        private IList<ScaleAutoMatchBaudRateItem> baudRateItems;
        private string selectedBrandValue;
        private string selectedTypeValue;
        private string selectedPort;
        private string selectedBaudRateValue;
        private bool isMatching;
        /// <summary>
        /// Kept at 1 or more: Initialize, StartMatch and OnProgressChanged each replace a missing
        /// or non-positive total with 1.
        /// </summary>
        private int progressMaximum = 1;
        private int progressValue;
        private string matchProgressText;
        private string currentCombinationText;
        private string matchStatusText;

        /// <summary>
        /// Both Action callbacks may be null, because every call to them is guarded. getPopupOwner
        /// is optional, and GetPopupOwnerService falls back when it is missing. The commands are
        /// created before Initialize runs.
        /// </summary>
        public ScaleAutoMatchViewModel(Action onMatchedApplied, Action onClosePopup, Func<IWindowOwnerService> getPopupOwner = null)
        {
            this.onMatchedApplied = onMatchedApplied;
            this.onClosePopup = onClosePopup;
            this.getPopupOwner = getPopupOwner;
            autoMatchService = new ScaleAutoMatchService();
            settingRepository = Core.InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

            StartMatchCommand = new Core.ActionCommand(StartMatch);
            TestSelectedCommand = new Core.ActionCommand(TestSelected);
            CancelMatchCommand = new Core.ActionCommand(CancelMatch);
            ClosePopupCommand = new Core.ActionCommand(ClosePopup);
            RefreshPortsCommand = new Core.ActionCommand(RefreshPorts);

            Initialize();
        }

        public ICommand StartMatchCommand { get; private set; }
        public ICommand TestSelectedCommand { get; private set; }
        public ICommand CancelMatchCommand { get; private set; }
        public ICommand ClosePopupCommand { get; private set; }
        public ICommand RefreshPortsCommand { get; private set; }

        public IList<ScaleAutoMatchBrandItem> BrandItems
        {
            get { return brandItems; }
            set { brandItems = value; RaiseNotifyPropertyChanged("BrandItems"); }
        }

        public IList<ScaleAutoMatchTypeItem> TypeItems
        {
            get { return typeItems; }
            set { typeItems = value; RaiseNotifyPropertyChanged("TypeItems"); }
        }

        public IList<string> PortItems
        {
            get { return portItems; }
            set { portItems = value; RaiseNotifyPropertyChanged("PortItems"); }
        }

        public IList<ScaleAutoMatchBaudRateItem> BaudRateItems
        {
            get { return baudRateItems; }
            set { baudRateItems = value; RaiseNotifyPropertyChanged("BaudRateItems"); }
        }

        public string SelectedBrandValue
        {
            get { return selectedBrandValue; }
            // An unchanged value returns early. Because of that, ReloadTypeItems, which rebuilds
            // TypeItems and re-picks SelectedTypeValue, runs only when the brand really changes.
            set
            {
                if (selectedBrandValue == value)
                {
                    return;
                }

                selectedBrandValue = value;
                RaiseNotifyPropertyChanged("SelectedBrandValue");
                ReloadTypeItems();
            }
        }

        public string SelectedTypeValue
        {
            get { return selectedTypeValue; }
            set { selectedTypeValue = value; RaiseNotifyPropertyChanged("SelectedTypeValue"); }
        }

        public string SelectedPort
        {
            get { return selectedPort; }
            set { selectedPort = value; RaiseNotifyPropertyChanged("SelectedPort"); }
        }

        public string SelectedBaudRateValue
        {
            get { return selectedBaudRateValue; }
            set { selectedBaudRateValue = value; RaiseNotifyPropertyChanged("SelectedBaudRateValue"); }
        }

        public bool IsMatching
        {
            get { return isMatching; }
            // IsInputEnabled is derived from this flag, so it is re-announced here too.
            // InvalidateRequerySuggested asks WPF's CommandManager to re-evaluate command
            // availability.
            set
            {
                if (isMatching == value)
                {
                    return;
                }

                isMatching = value;
                RaiseNotifyPropertyChanged("IsMatching");
                RaiseNotifyPropertyChanged("IsInputEnabled");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool IsInputEnabled
        {
            get { return !IsMatching; }
        }

        public int ProgressMaximum
        {
            get { return progressMaximum; }
            set { progressMaximum = value; RaiseNotifyPropertyChanged("ProgressMaximum"); }
        }

        public int ProgressValue
        {
            get { return progressValue; }
            set { progressValue = value; RaiseNotifyPropertyChanged("ProgressValue"); }
        }

        public string MatchProgressText
        {
            get { return matchProgressText; }
            set { matchProgressText = value; RaiseNotifyPropertyChanged("MatchProgressText"); }
        }

        public string CurrentCombinationText
        {
            get { return currentCombinationText; }
            set { currentCombinationText = value; RaiseNotifyPropertyChanged("CurrentCombinationText"); }
        }

        public string MatchStatusText
        {
            get { return matchStatusText; }
            set { matchStatusText = value; RaiseNotifyPropertyChanged("MatchStatusText"); }
        }

        /// <summary>
        /// The brand is set first because its setter loads TypeItems. Ports and baud rates follow,
        /// each preferring the stored setting when the current list contains it.
        /// </summary>
        public void Initialize()
        {
            BrandItems = autoMatchService.GetBrandItems();
            var defaultBrandValue = settingRepository.GetValue(SystemSettingKey.ElecScaleBrand, ((int)ElectronicScaleDeviceBrand.DefaultCommon).ToString());
            if (BrandItems == null || BrandItems.Count == 0)
            {
                SelectedBrandValue = defaultBrandValue;
            }
            else
            {
                // Example: if the stored brand is "5" and no item has Value "5", the first brand
                // item is used. With no brand items at all, the stored value is kept as it is.
                SelectedBrandValue = BrandItems.Any(o => o.Value == defaultBrandValue) ? defaultBrandValue : BrandItems.First().Value;
            }

            // RefreshPorts already picks a port. The lines below override that pick with the
            // stored port when it is one of the freshly scanned ports.
            RefreshPorts();
            var currentPort = GetCurrentPort();
            // Example: a stored "COM3-9600" yields "COM3", which is selected only if PortItems
            // contains it. Otherwise the first port is used, or an empty string when no ports were
            // found.
            if (!string.IsNullOrEmpty(currentPort) && PortItems != null && PortItems.Contains(currentPort))
            {
                SelectedPort = currentPort;
            }
            else
            {
                SelectedPort = PortItems != null && PortItems.Count > 0 ? PortItems.First() : string.Empty;
            }

            BaudRateItems = autoMatchService.GetBaudRateItems();
            var currentBaudRate = GetCurrentBaudRate();
            if (!string.IsNullOrEmpty(currentBaudRate) && BaudRateItems != null && BaudRateItems.Any(o => o.Value == currentBaudRate))
            {
                SelectedBaudRateValue = currentBaudRate;
            }
            else
            {
                // Same fallback as ParseBaudRate, used when the stored rate is missing or not one
                // of BaudRateItems.
                SelectedBaudRateValue = 9600.ToString();
            }

            ProgressMaximum = 1;
            ProgressValue = 0;
            MatchProgressText = "0/0";
            CurrentCombinationText = string.Empty;
            MatchStatusText = LocalizeExtensions.Localize("自动匹配将遍历全部串口与可检测型号，命中后自动应用并重连。", "PeltaLin.ScaleManageModule");
        }

        /// <summary>
        /// Prefers the stored ElecScaleType when it exists for the newly selected brand, otherwise
        /// the first type. An empty list clears the selection, which SaveCurrentSettings later
        /// stores as DefaultCommon.
        /// </summary>
        private void ReloadTypeItems()
        {
            TypeItems = autoMatchService.GetTypeItems(SelectedBrandValue);
            var defaultTypeValue = settingRepository.GetValue(SystemSettingKey.ElecScaleType, "");
            if (TypeItems == null || TypeItems.Count == 0)
            {
                SelectedTypeValue = string.Empty;
                return;
            }

            SelectedTypeValue = TypeItems.Any(o => o.Value == defaultTypeValue)
                ? defaultTypeValue
                : TypeItems.First().Value;
        }

        /// <summary>
        /// Also bound to RefreshPortsCommand. The current port survives a rescan only if it is
        /// still listed; otherwise the first port is chosen, or an empty string when the scan
        /// returns nothing.
        /// </summary>
        private void RefreshPorts()
        {
            PortItems = autoMatchService.GetPorts();
            if (PortItems == null || PortItems.Count == 0)
            {
                SelectedPort = string.Empty;
                return;
            }

            if (string.IsNullOrEmpty(SelectedPort) || !PortItems.Contains(SelectedPort))
            {
                SelectedPort = PortItems.First();
            }
        }

        private void StartMatch()
        {
            if (IsMatching)
            {
                return;
            }

            // Any source left from an earlier run is canceled and disposed before a new one is
            // created. The token is copied into a local so the worker keeps it even after the
            // field is replaced.
            CancelAndDisposeToken();
            matchCancellationTokenSource = new CancellationTokenSource();
            var token = matchCancellationTokenSource.Token;

            IsMatching = true;
            ProgressMaximum = 1;
            ProgressValue = 0;
            MatchProgressText = "0/0";
            CurrentCombinationText = string.Empty;
            MatchStatusText = LocalizeExtensions.Localize("开始自动匹配...", "PeltaLin.ScaleManageModule");

            // The request is built on the calling thread from the current selections before the
            // worker is queued, so the running match uses a fixed snapshot.
            var request = BuildCurrentRequest();
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.Manage_ScaleAutoMatchStartCount, 1);
            LoggerFactory.GetLogger().InfoFormatAsync(
                "ScaleAutoMatchViewModel-StartMatch, Brand={0}, Type={1}, Port={2}, BaudRate={3}",
                request.CurrentBrand,
                request.CurrentType,
                request.CurrentPort,
                request.CurrentBaudRate);

            // Any exception from Match becomes a failed result carrying the exception message.
            // This way the result handler below always runs and resets IsMatching.
            ThreadPool.QueueUserWorkItem(o =>
            {
                ScaleAutoMatchResult result;
                try
                {
                    result = autoMatchService.Match(request, token, OnProgressChanged);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("ScaleAutoMatchViewModel-StartMatch", ex);
                    result = new ScaleAutoMatchResult
                    {
                        IsSuccess = false,
                        Message = ex.Message
                    };
                }

                // Result handling runs through BeginInvoke, not on the pool thread. A null result
                // gives a generic failure text. A success with a candidate is counted, applied,
                // flagged and passed to the callback, then confirmed in a dialog and the popup is
                // closed. A canceled result keeps only the service's message. Any other failure is
                // counted and shows the troubleshooting dialog.
                PeltalinApplication.BeginInvoke(() =>
                {
                    IsMatching = false;
                    if (result == null)
                    {
                        MatchStatusText = LocalizeExtensions.Localize("自动匹配失败。", "PeltaLin.ScaleManageModule");
                        return;
                    }

                    // On success this text is immediately replaced by the formatted success
                    // message below.
                    MatchStatusText = result.Message;
                    if (result.IsSuccess && result.Candidate != null)
                    {
                        DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.Manage_ScaleAutoMatchSuccessCount, 1);
                        autoMatchService.ApplyMatchedSettings(result.Candidate);
                        isMatchedSettingsApplied = true;
                        MatchStatusText = string.Format("匹配成功：{0}-{1}-{2}，已自动应用并重连。", result.Candidate.BrandText, result.Candidate.TypeText, result.Candidate.Port);
                        if (onMatchedApplied != null)
                        {
                            onMatchedApplied();
                        }

                        ShowMatchSuccessDialogAndClose(result.Candidate);
                    }
                    else if (!result.IsCanceled)
                    {
                        DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.Manage_ScaleAutoMatchFailCount, 1);
                        ShowMatchFailedDialog();
                    }
                });
            });
        }

        /// <summary>
        /// Tests only the selected combination through MatchSelected. It requires a port, passes no
        /// progress callback and reports no counters. On success it applies the settings and calls
        /// onMatchedApplied, but it shows no dialog, does not close the popup and leaves
        /// isMatchedSettingsApplied unset.
        /// </summary>
        private void TestSelected()
        {
            if (IsMatching)
            {
                return;
            }

            var request = BuildCurrentRequest();
            // An empty or blank port stops the test before any token source is created or
            // IsMatching is raised.
            if (string.IsNullOrWhiteSpace(request.CurrentPort))
            {
                MatchStatusText = LocalizeExtensions.Localize("请选择串口后再测试。", "PeltaLin.ScaleManageModule");
                return;
            }

            CancelAndDisposeToken();
            matchCancellationTokenSource = new CancellationTokenSource();
            var token = matchCancellationTokenSource.Token;

            IsMatching = true;
            MatchStatusText = LocalizeExtensions.Localize("正在下载并测试称重...", "PeltaLin.ScaleManageModule");

            LoggerFactory.GetLogger().InfoFormatAsync(
                "ScaleAutoMatchViewModel-TestSelected, Brand={0}, Type={1}, Port={2}, BaudRate={3}",
                request.CurrentBrand,
                request.CurrentType,
                request.CurrentPort,
                request.CurrentBaudRate);

            ThreadPool.QueueUserWorkItem(o =>
            {
                ScaleAutoMatchResult result;
                try
                {
                    result = autoMatchService.MatchSelected(request, token);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("ScaleAutoMatchViewModel-TestSelected", ex);
                    result = new ScaleAutoMatchResult
                    {
                        IsSuccess = false,
                        Message = ex.Message
                    };
                }

                PeltalinApplication.BeginInvoke(() =>
                {
                    IsMatching = false;
                    MatchStatusText = result == null ? LocalizeExtensions.Localize("测试称重失败。", "PeltaLin.ScaleManageModule") : result.Message;
                    if (result != null && result.IsSuccess && result.Candidate != null)
                    {
                        autoMatchService.ApplyMatchedSettings(result.Candidate);
                        if (onMatchedApplied != null)
                        {
                            onMatchedApplied();
                        }

                        return;
                    }

                    // A null result counts as a failure and shows the dialog; only an explicit
                    // cancel suppresses it.
                    if (result == null || !result.IsCanceled)
                    {
                        ShowMatchFailedDialog();
                    }
                });
            });
        }

        /// <summary>
        /// Converts the string selections. A non-numeric brand or type becomes DefaultCommon, and a
        /// non-numeric or non-positive baud rate becomes 9600. The port is passed unchanged and may
        /// be empty.
        /// </summary>
        private ScaleAutoMatchRequest BuildCurrentRequest()
        {
            return new ScaleAutoMatchRequest
            {
                CurrentBrand = ParseBrand(SelectedBrandValue),
                CurrentType = ParseType(SelectedTypeValue),
                CurrentPort = SelectedPort,
                CurrentBaudRate = ParseBaudRate(SelectedBaudRateValue)
            };
        }

        /// <summary>
        /// Passed to Match, so it may be called from the worker thread; the property updates are
        /// handed to BeginInvoke. Example: TotalCount 0 and CurrentIndex -1 give maximum 1, value 0
        /// and the text "-1/0". The text shows the raw numbers while the bar values are clamped.
        /// </summary>
        private void OnProgressChanged(ScaleAutoMatchProgress progress)
        {
            if (progress == null)
            {
                return;
            }

            PeltalinApplication.BeginInvoke(() =>
            {
                ProgressMaximum = progress.TotalCount <= 0 ? 1 : progress.TotalCount;
                ProgressValue = progress.CurrentIndex <= 0 ? 0 : progress.CurrentIndex;
                MatchProgressText = string.Format("{0}/{1}", progress.CurrentIndex, progress.TotalCount);
                CurrentCombinationText = progress.CurrentText;
                MatchStatusText = progress.StatusText;
            });
        }

        /// <summary>
        /// Only signals the token. IsMatching stays true until the worker's result arrives, so
        /// input stays disabled until the service stops. The source is not disposed here; the next
        /// run or Dispose does that.
        /// </summary>
        private void CancelMatch()
        {
            if (!IsMatching)
            {
                return;
            }

            if (matchCancellationTokenSource != null && !matchCancellationTokenSource.IsCancellationRequested)
            {
                matchCancellationTokenSource.Cancel();
            }

            MatchStatusText = LocalizeExtensions.Localize("正在取消自动匹配...", "PeltaLin.ScaleManageModule");
        }

        /// <summary>
        /// Always saves the current selection, even after a match was applied, before calling
        /// onClosePopup.
        /// </summary>
        private void ClosePopup()
        {
            SaveCurrentSettings();
            if (onClosePopup != null)
            {
                onClosePopup();
            }
        }

        /// <summary>
        /// Saves only when no run is in progress and no automatic match has been applied in this
        /// popup.
        /// </summary>
        public void HandleWindowClosing()
        {
            if (!IsMatching && !isMatchedSettingsApplied)
            {
                SaveCurrentSettings();
            }
        }

        /// <summary>
        /// An empty brand or type is stored as the numeric DefaultCommon value. Example: port
        /// "COM3" with baud text "abc" is stored as "COM3-9600", and an empty port is stored as
        /// "-". When "-" is read back, it splits into two empty parts, so GetCurrentPort returns an
        /// empty string and no stored port is assumed.
        /// </summary>
        private void SaveCurrentSettings()
        {
            var brandValue = string.IsNullOrEmpty(SelectedBrandValue) ? ((int)ElectronicScaleDeviceBrand.DefaultCommon).ToString() : SelectedBrandValue;
            var typeValue = string.IsNullOrEmpty(SelectedTypeValue) ? ((int)ElectronicScaleDeviceType.DefaultCommon).ToString() : SelectedTypeValue;
            var port = SelectedPort ?? string.Empty;
            var baudRateValue = ParseBaudRate(SelectedBaudRateValue).ToString();

            settingRepository.Set(SystemSettingKey.ElecScaleBrand, brandValue, "");
            settingRepository.Set(SystemSettingKey.ElecScaleType, typeValue, "");
            settingRepository.Set(SystemSettingKey.ElecScaleComBaudRate, string.IsNullOrEmpty(port) ? "-" : string.Format("{0}-{1}", port, baudRateValue), "");
        }

        /// <summary>
        /// Requires exactly one '-'. "COM3-9600" gives "COM3", while "A-B-9600" splits into three
        /// parts and gives an empty string.
        /// </summary>
        private string GetCurrentPort()
        {
            var portAndBaudRate = settingRepository.GetValue(SystemSettingKey.ElecScaleComBaudRate, "");
            if (string.IsNullOrEmpty(portAndBaudRate) || !portAndBaudRate.Contains("-"))
            {
                return string.Empty;
            }

            var arr = portAndBaudRate.Split('-');
            if (arr.Length != 2)
            {
                return string.Empty;
            }

            return arr[0];
        }

        /// <summary>
        /// Same parsing as GetCurrentPort, taking the second part. The text is returned
        /// unvalidated; Initialize accepts it only if it equals a BaudRateItems value.
        /// </summary>
        private string GetCurrentBaudRate()
        {
            var portAndBaudRate = settingRepository.GetValue(SystemSettingKey.ElecScaleComBaudRate, "");
            if (string.IsNullOrEmpty(portAndBaudRate) || !portAndBaudRate.Contains("-"))
            {
                return string.Empty;
            }

            var arr = portAndBaudRate.Split('-');
            if (arr.Length != 2)
            {
                return string.Empty;
            }

            return arr[1];
        }

        /// <summary>
        /// Any integer is cast, including one that names no defined member; only non-numeric text
        /// falls back to DefaultCommon.
        /// </summary>
        private ElectronicScaleDeviceBrand ParseBrand(string value)
        {
            int enumValue;
            if (int.TryParse(value, out enumValue))
            {
                return (ElectronicScaleDeviceBrand)enumValue;
            }

            return ElectronicScaleDeviceBrand.DefaultCommon;
        }

        private ElectronicScaleDeviceType ParseType(string value)
        {
            int enumValue;
            if (int.TryParse(value, out enumValue))
            {
                return (ElectronicScaleDeviceType)enumValue;
            }

            return ElectronicScaleDeviceType.DefaultCommon;
        }

        /// <summary>
        /// "0", "-1" and non-numeric text all give 9600.
        /// </summary>
        private int ParseBaudRate(string value)
        {
            int baudRate;
            if (int.TryParse(value, out baudRate) && baudRate > 0)
            {
                return baudRate;
            }
            return 9600;
        }

        /// <summary>
        /// Cancels before disposing, so a worker still holding the token sees the cancellation.
        /// Nulling the field makes later calls return early and lets CancelMatch's null check skip
        /// it.
        /// </summary>
        private void CancelAndDisposeToken()
        {
            if (matchCancellationTokenSource == null)
            {
                return;
            }

            if (!matchCancellationTokenSource.IsCancellationRequested)
            {
                matchCancellationTokenSource.Cancel();
            }

            matchCancellationTokenSource.Dispose();
            matchCancellationTokenSource = null;
        }

        /// <summary>
        /// Owned by the window from GetPopupOwnerService, and called from the BeginInvoke result
        /// handlers.
        /// </summary>
        private void ShowMatchFailedDialog()
        {
            var message = LocalizeExtensions.Localize(
                "测试通讯秤取重失败！\n请参照下列步骤检查，然后再测试称重\n1.将通讯秤正确连接收银机\n2.选择正确的通讯秤品牌/型号/波特率\n3.选择其他串口号再次测试称重\n4.电子秤上放置物体称重",
                "PeltaLin.ScaleManageModule");
            MessageBox.OKShow(GetPopupOwnerService(), message, LocalizeExtensions.Localize("系统提示", "PeltaLin.ScaleManageModule"),
                LocalizeExtensions.Localize("我知道了", "PeltaLin.ScaleManageModule"), null);
        }

        /// <summary>
        /// A null candidate just closes the popup. Otherwise it lists brand, type, port and baud
        /// rate, then calls onClosePopup after the OKShow call.
        /// </summary>
        private void ShowMatchSuccessDialogAndClose(ScaleAutoMatchCandidate candidate)
        {
            if (candidate == null)
            {
                if (onClosePopup != null)
                {
                    onClosePopup();
                }
                return;
            }

            var builder = new StringBuilder();
            builder.AppendLine(LocalizeExtensions.Localize("已匹配到可称重设备：", "PeltaLin.ScaleManageModule"));
            builder.AppendLine(string.Format("{0}{1}", LocalizeExtensions.Localize("品牌：", "PeltaLin.ScaleManageModule"), candidate.BrandText));
            builder.AppendLine(string.Format("{0}{1}", LocalizeExtensions.Localize("型号：", "PeltaLin.ScaleManageModule"), candidate.TypeText));
            builder.AppendLine(string.Format("{0}{1}", LocalizeExtensions.Localize("串口：", "PeltaLin.ScaleManageModule"), candidate.Port));
            builder.AppendLine(string.Format("{0}{1}", LocalizeExtensions.Localize("波特率：", "PeltaLin.ScaleManageModule"), candidate.BaudRate));
            builder.AppendLine();
            builder.Append(LocalizeExtensions.Localize("已自动应用并连接，点击确认后关闭窗口。", "PeltaLin.ScaleManageModule"));

            var message = builder.ToString();
            MessageBox.OKShow(GetPopupOwnerService(), message, LocalizeExtensions.Localize("系统提示", "PeltaLin.ScaleManageModule"),
                LocalizeExtensions.Localize("确认", "PeltaLin.ScaleManageModule"), null);

            if (onClosePopup != null)
            {
                onClosePopup();
            }
        }

        /// <summary>
        /// Uses the callback's owner when it returns one. Otherwise it wraps MenuRegisterManager's
        /// owner handle in a BaseWindowOwner.
        /// </summary>
        private IWindowOwnerService GetPopupOwnerService()
        {
            var service = getPopupOwner != null ? getPopupOwner() : null;
            if (service == null)
            {
                service = new BaseWindowOwner(PeltaLin.Domain.Objects.MenuRegisterManager.GetOwnerHandle());
            }

            return service;
        }

        /// <summary>
        /// Repeated calls return early because of isDisposed. The only cleanup is canceling and
        /// releasing the current token source, which signals a running worker to stop.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
            CancelAndDisposeToken();
        }
    }
}
