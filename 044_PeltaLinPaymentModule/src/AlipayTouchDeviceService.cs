/*
 * Watches for USB payment devices and, when a supported one appears, makes sure the SDK is
 * present, initializes the touch payment service and registers the device's serial number as
 * bound. A hidden native window on the UI thread receives device-change broadcasts and passes a
 * device path, or an empty string, to a handler. The handler filters by hardware ID, debounces,
 * and hands work to a pool task that binds once or arms a one-shot timer for retries. Hardware
 * IDs, delays, timeout and whether to call the binding API come from a remote JSON file. That file
 * is loaded lazily once per process, with defaults filling any gap.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Net.Http.Linq;
using PeltaLin.Infrastructure.Net.Http.Platform;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using PeltaLin.PaymentModule.ViewModel.Settings;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.UIKit;
using Timer = System.Threading.Timer;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付宝碰一下业务服务类
    /// </summary>
    public class AlipayTouchDeviceService
    {
        #region 常量
        /// <summary>
        /// 默认启动自动绑定的等待时间
        /// </summary>
        private const int DefaultAutoBindInitialDelayMs = 2000;

        /// <summary>
        /// 默认未检测到新部件时的重试间隔
        /// </summary>
        private const int DefaultAutoBindRetryIntervalMs = 1800000;

        /// <summary>
        /// 默认远程配置请求超时时间
        /// </summary>
        private const int DefaultConfigRequestTimeoutMs = 3000;

        /// <summary>
        /// 默认绑定接口超时时间
        /// </summary>
        private const int DefaultBindingDeviceTimeoutMs = 30000;

        /// <summary>
        /// 默认允许自动绑定的USB设备识别码
        /// </summary>
        private static readonly string[] DefaultSupportedUsbHardwareIds = new[]
        {
            "VID_248A&PID_89D0",
            "VID_1782&PID_89D1"
        };

        /// <summary>
        /// 支持自动绑定的USB设备识别码配置路径
        /// </summary>
        private const string SupportedUsbHardwareIdsConfigPath = "/config/AlipayTouchDeviceconfig.json";

        /// <summary>
        /// Windows设备变化消息
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219;

        /// <summary>
        /// 新设备插入事件
        /// </summary>
        private const int DBT_DEVICEARRIVAL = 0x8000;

        /// <summary>
        /// 即插即用设备变化事件
        /// </summary>
        private const int DBT_DEVNODES_CHANGED = 0x0007;

        /// <summary>
        /// 设备接口类型
        /// </summary>
        private const int DBT_DEVTYP_DEVICEINTERFACE = 0x00000005;
        #endregion

        #region 私有成员
        /// <summary>
        /// 自动绑定设备定时器
        /// </summary>
        private readonly Timer _autoBindTimer;

        /// <summary>
        /// 锁
        /// </summary>
        private static readonly object _deviceConfigLocker = new object();

        /// <summary>
        /// 设备配置
        /// </summary>
        private static AlipayTouchDeviceAutoBindConfig _deviceConfig;

        /// <summary>
        /// 是否已加载设备配置
        /// </summary>
        private static bool _deviceConfigLoaded;

        /// <summary>
        /// USB监听窗口
        /// </summary>
        private UsbNotificationWindow _usbNotificationWindow;

        /// <summary>
        /// USB处理锁标志
        /// </summary>
        private int _usbHandlingFlag;

        /// <summary>
        /// 防抖锁
        /// </summary>
        private readonly object _usbHandleLocker = new object();

        /// <summary>
        /// 最近一次USB处理时间
        /// </summary>
        private DateTime _lastUsbHandleTime = DateTime.MinValue;
        #endregion

        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public AlipayTouchDeviceService()
        {
            // Created disarmed, with no due time and no period, so it fires only after
            // TryAutoBindDevice or the retry step below calls Change.
            _autoBindTimer = new Timer(OnAutoBindDevice, null, Timeout.Infinite, Timeout.Infinite);
        }
        #endregion

        /// <summary>
        /// 自动绑定设备定时器回调
        /// </summary>
        private void OnAutoBindDevice(object state)
        {
            // Disarms the timer before the possibly long registration call. The period is always
            // Infinite, so every run is one-shot, and the chain continues only through the re-arm
            // below.
            _autoBindTimer.Change(Timeout.Infinite, Timeout.Infinite);

            // True means the SN was already recorded or has just been bound. False (binding
            // refused) and null (no SN, or an undecided result) both lead to a retry after the
            // retry interval, which defaults to 1800000 ms, that is 30 minutes.
            var isBinded = this.RegisterDeviceBySN();
            if (isBinded == true)
            {
                return;
            }

            _autoBindTimer.Change(GetAutoBindRetryIntervalMs(), Timeout.Infinite);
        }

        #region 设备接入处理
        /// <summary>
        /// 启动USB设备接入监听
        /// </summary>
        public void StartUsbDeviceMonitor()
        {
            // The window is built on the UI thread and only once per instance; a second call
            // reuses the existing window.
            PeltalinApplication.Invoke(() =>
            {
                if (_usbNotificationWindow == null)
                {
                    _usbNotificationWindow = new UsbNotificationWindow(OnUsbDeviceChanged);
                }
            });

            // A device that was already plugged in before monitoring began sends no arrival
            // message, so present hardware is scanned once here.
            if (HasSupportedUsbDeviceConnected())
            {
                QueueHandleSupportedUsb("startup");
            }
        }

        /// <summary>
        /// USB设备插拔通知
        /// </summary>
        private void OnUsbDeviceChanged(string devicePath)
        {
            // A non-empty path comes from an arrival broadcast and is matched by hardware ID. An
            // empty path comes from a node-change message or from an arrival with no interface
            // name, and triggers a scan of all present devices instead.
            if (!string.IsNullOrWhiteSpace(devicePath))
            {
                if (!IsSupportedUsbDevice(devicePath))
                {
                    return;
                }

                QueueHandleSupportedUsb(devicePath);
                return;
            }

            if (HasSupportedUsbDeviceConnected())
            {
                QueueHandleSupportedUsb("devnodes_changed");
            }
        }

        /// <summary>
        /// 异步处理USB设备接入
        /// </summary>
        private void QueueHandleSupportedUsb(string source)
        {
            lock (_usbHandleLocker)
            {
                // Debounce shared by all sources. For example, a trigger at 10:00:00.0 is handled,
                // but one at 10:00:02.5 is dropped because 2.5 s is less than 3. The check and the
                // update sit under one lock, so of two simultaneous notifications only one passes.
                if ((DateTime.Now - _lastUsbHandleTime).TotalSeconds < 3)
                {
                    return;
                }

                _lastUsbHandleTime = DateTime.Now;
            }

            // Runs off the message thread, so the window procedure is not blocked by SDK install
            // or binding calls.
            Task.Factory.StartNew(() => HandleSupportedUsbInserted(source));
        }

        /// <summary>
        /// 处理已识别的支付宝碰一下设备接入
        /// </summary>
        private void HandleSupportedUsbInserted(string source)
        {
            // Handling can outlast the 3-second debounce, since binding alone may wait 30000 ms by
            // default. A trigger that arrives while the flag is 1 is dropped rather than queued.
            if (Interlocked.CompareExchange(ref _usbHandlingFlag, 1, 0) != 0)
            {
                return;
            }

            try
            {
                LoggerFactory.GetLogger().Info($"[ABCPService]检测到支付宝碰一下设备接入，来源：{source}");
                EnsureSdkInstalled();

                // If installation did not produce the SDK, this attempt ends quietly. A later USB
                // event will try again.
                if (!ABCPService.ExistSKD())
                {
                    return;
                }

                // The payment service is initialized before binding, because RegisterDeviceBySN
                // asks it for the device SN.
                InstanceFactory.Current.GetInstance<IAlipayTouchPaymentService>().Init();
                TryAutoBindDevice();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("[ABCPService]处理支付宝碰一下设备接入失败！", e);
            }
            finally
            {
                // Reset in finally, so an exception does not leave the flag at 1 and block all
                // later handling.
                Interlocked.Exchange(ref _usbHandlingFlag, 0);
            }
        }

        /// <summary>
        /// 确保SDK已安装
        /// </summary>
        private void EnsureSdkInstalled()
        {
            // Skips the UI round trip when the SDK is already present.
            if (ABCPService.ExistSKD())
            {
                return;
            }

            PeltalinApplication.Invoke(() =>
            {
                // The install runs through PeltalinApplication.Invoke because it is started from a
                // worker task but drives UI.
                AlipayTouchDeviceSettingViewModel.OnInstallSDK(IntPtr.Zero, false, true);
            });
        }

        /// <summary>
        /// USB设备整体检测
        /// </summary>
        private static bool HasSupportedUsbDeviceConnected()
        {
            try
            {
                // Uses the same substring rule as arrival paths. An enumeration error is logged
                // and counts as no device.
                return SetupAPINativeMethods.GetPresentHardwareIds("USB").Any(IsSupportedUsbDevice);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("[ABCPService]检测支付宝碰一下USB设备失败！", e);
            }

            return false;
        }

        /// <summary>
        /// 判断是否为支持自动绑定的设备
        /// </summary>
        private static bool IsSupportedUsbDevice(string devicePath)
        {
            if (string.IsNullOrWhiteSpace(devicePath))
            {
                return false;
            }

            // Case-insensitive substring test, so a path containing "vid_248a&pid_89d0" in any
            // case matches the first default ID.
            return GetSupportedUsbHardwareIds().Any(item =>
                devicePath.IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// 获取支持自动绑定的设备识别码
        /// </summary>
        private static System.Collections.Generic.IEnumerable<string> GetSupportedUsbHardwareIds()
        {
            // Never null or empty: the loaded config always passes through NormalizeConfig or
            // CreateDefault.
            return GetDeviceConfig().SupportedUsbHardwareIds;
        }

        /// <summary>
        /// 获取自动绑定初始延迟
        /// </summary>
        private static int GetAutoBindInitialDelayMs()
        {
            // Values at or below zero fall back to the constant. For example, 0 or -5 yields 2000
            // ms.
            return GetDeviceConfig().AutoBindInitialDelayMs <= 0
                ? DefaultAutoBindInitialDelayMs
                : GetDeviceConfig().AutoBindInitialDelayMs;
        }

        /// <summary>
        /// 获取自动绑定重试间隔
        /// </summary>
        private static int GetAutoBindRetryIntervalMs()
        {
            return GetDeviceConfig().AutoBindRetryIntervalMs <= 0
                ? DefaultAutoBindRetryIntervalMs
                : GetDeviceConfig().AutoBindRetryIntervalMs;
        }

        /// <summary>
        /// 获取绑定接口超时时间
        /// </summary>
        private static int GetBindingDeviceTimeoutMs()
        {
            return GetDeviceConfig().BindingDeviceTimeoutMs <= 0
                ? DefaultBindingDeviceTimeoutMs
                : GetDeviceConfig().BindingDeviceTimeoutMs;
        }

        /// <summary>
        /// 判断是否调用绑定接口
        /// </summary>
        private static bool ShouldCallBindingDeviceApi()
        {
            // A missing setting means the binding API is called.
            return GetDeviceConfig().CallBindingDeviceApi ?? true;
        }

        /// <summary>
        /// 获取设备配置
        /// </summary>
        private static AlipayTouchDeviceAutoBindConfig GetDeviceConfig()
        {
            // Double-checked load: the static config is shared by all instances and loaded at most
            // once per process. A failed remote read caches the default config, so the file is not
            // requested again until restart.
            if (_deviceConfigLoaded)
            {
                return _deviceConfig;
            }

            lock (_deviceConfigLocker)
            {
                if (_deviceConfigLoaded)
                {
                    return _deviceConfig;
                }

                _deviceConfig = LoadDeviceConfig();
                // The flag is set only after the config is assigned, so the unlocked check above
                // returns a filled value.
                _deviceConfigLoaded = true;
                return _deviceConfig;
            }
        }

        /// <summary>
        /// 从远程配置文件读取设备配置
        /// </summary>
        private static AlipayTouchDeviceAutoBindConfig LoadDeviceConfig()
        {
            var defaultConfig = AlipayTouchDeviceAutoBindConfig.CreateDefault();
            try
            {
                // GET of the JSON file from the file site, with a fixed 3000 ms timeout that does
                // not depend on the config being loaded.
                var result = PeltaLinHttp.UseFileSite()
                    .SetApiPath(SupportedUsbHardwareIdsConfigPath)
                    .HttpGet()
                    .SetTimeout(DefaultConfigRequestTimeoutMs)
                    .GetHttpJsonResult<AlipayTouchDeviceAutoBindConfig>();
                // The remote config is used only when the call succeeded and returned data.
                // Otherwise execution falls through to the defaults.
                if (result != null && result.IsSuccess && result.Data != null)
                {
                    var normalizedConfig = NormalizeConfig(result.Data);
                    if (normalizedConfig.SupportedUsbHardwareIds.Any())
                    {
                        LoggerFactory.GetLogger().Info($"[ABCPService]从远程配置加载支付宝碰一下设备配置成功，共{normalizedConfig.SupportedUsbHardwareIds.Length}项，自动绑定间隔：{normalizedConfig.AutoBindRetryIntervalMs}ms，调用绑定接口：{normalizedConfig.CallBindingDeviceApi}，绑定接口超时：{normalizedConfig.BindingDeviceTimeoutMs}ms");
                        return normalizedConfig;
                    }
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error("[ABCPService]读取支付宝碰一下设备配置失败，将使用默认配置！", e);
            }

            // Reached on an HTTP failure, on null data, or after a caught exception.
            LoggerFactory.GetLogger().Info("[ABCPService]未读取到支付宝碰一下设备配置，使用默认配置");
            return defaultConfig;
        }

        /// <summary>
        /// 归一化设备配置
        /// </summary>
        private static AlipayTouchDeviceAutoBindConfig NormalizeConfig(AlipayTouchDeviceAutoBindConfig config)
        {
            // A null config becomes an empty object, which every check below then fills with
            // defaults.
            var normalizedConfig = config ?? new AlipayTouchDeviceAutoBindConfig();
            // Blanks are dropped, entries trimmed and duplicates removed without regard to case,
            // keeping the first. For example, [" vid_248a&pid_89d0 ", "VID_248A&PID_89D0", ""]
            // becomes ["vid_248a&pid_89d0"].
            normalizedConfig.SupportedUsbHardwareIds = (normalizedConfig.SupportedUsbHardwareIds ?? new string[0])
                .Where(item => !string.IsNullOrWhiteSpace(item))
                .Select(item => item.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();

            if (!normalizedConfig.SupportedUsbHardwareIds.Any())
            {
                // An empty list after cleaning takes the static default array itself.
                normalizedConfig.SupportedUsbHardwareIds = DefaultSupportedUsbHardwareIds;
            }

            if (normalizedConfig.AutoBindInitialDelayMs <= 0)
            {
                normalizedConfig.AutoBindInitialDelayMs = DefaultAutoBindInitialDelayMs;
            }

            if (normalizedConfig.AutoBindRetryIntervalMs <= 0)
            {
                normalizedConfig.AutoBindRetryIntervalMs = DefaultAutoBindRetryIntervalMs;
            }

            if (normalizedConfig.BindingDeviceTimeoutMs <= 0)
            {
                normalizedConfig.BindingDeviceTimeoutMs = DefaultBindingDeviceTimeoutMs;
            }

            if (!normalizedConfig.CallBindingDeviceApi.HasValue)
            {
                normalizedConfig.CallBindingDeviceApi = true;
            }

            return normalizedConfig;
        }

        /// <summary>
        /// 尝试自动绑定设备
        /// </summary>
        public void TryAutoBindDevice()
        {
            // Tries once immediately. If the result is not true, the timer is armed with the
            // initial delay. For example, a failure at t=0 retries at 2 s (default), and
            // OnAutoBindDevice then repeats every retry interval until a bind succeeds.
            var isBinded = this.RegisterDeviceBySN();
            if (isBinded == true)
            {
                return;
            }

            _autoBindTimer.Change(GetAutoBindInitialDelayMs(), Timeout.Infinite);
        }

        /// <summary>
        /// 通过SN号登记设备
        /// </summary>
        private bool? RegisterDeviceBySN()
        {
            var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            var alipayTouchService = InstanceFactory.Current.GetInstance<IAlipayTouchPaymentService>();

            string deviceSN = string.Empty;
            string message = string.Empty;
            // A failed lookup or a blank SN skips everything below and returns null.
            if (alipayTouchService.GetDeviceSN(true, out deviceSN, out message) && !string.IsNullOrWhiteSpace(deviceSN))
            {
                var  data = new System.Collections.Generic.Dictionary<string, object>();
                data.Add("SN", deviceSN);

                // The setting holds the SN of the bound device. A matching value skips the API,
                // while a different device brings a new SN and is bound afresh.
                if (systemSettingRepository.EqualsValue(SystemSettingKey.AlipayTouchDeviceIsBinded, deviceSN))
                {
                    TraceLogger.Current.Log(AlipayTouchDeviceSettingViewModel.TraceId, TraceEvent.SystemContext, data, "支付宝碰一下已经绑定成功，无需重复绑定!"); 
                    return true;
                }

                // Starts as true so that, when the API is skipped by config, the SN is still
                // recorded as bound.
                bool? result = true;
                if (ShouldCallBindingDeviceApi())
                {
                    // The API result may be null. In that case neither branch below runs and the
                    // method returns null, which leads to a retry.
                    result = alipayTouchService.BindingDevice(deviceSN, out message, GetBindingDeviceTimeoutMs());
                }
                else
                {
                    message = "已按配置跳过绑定接口，直接记为绑定成功";
                    LoggerFactory.GetLogger().Info("[ABCPService]配置为跳过绑定接口，直接登记支付宝碰一下设备SN成功");
                }

                if (result == true)
                {
                    systemSettingRepository.Set(SystemSettingKey.AlipayTouchDeviceIsBinded, deviceSN);
                    // Reads the cached config again, so it gives the same answer as the check
                    // above.
                    var logMessage = ShouldCallBindingDeviceApi() ? "支付宝碰一下已经绑定成功" : message;
                    TraceLogger.Current.Log(AlipayTouchDeviceSettingViewModel.TraceId, TraceEvent.SystemContext, data, logMessage);
                    return true;
                }

                if (result == false)
                {
                    // Clears the stored SN, so the next attempt cannot take the already-bound
                    // shortcut.
                    systemSettingRepository.Set(SystemSettingKey.AlipayTouchDeviceIsBinded, string.Empty);
                    var msg = $"支付宝碰一下已经绑定失败,错误信息：{message}";
                    TraceLogger.Current.Log(AlipayTouchDeviceSettingViewModel.TraceId, TraceEvent.SystemError, data, msg);
                    return false;
                }
            }

            // Null covers a missing SN and an undecided binding result. Callers treat it like
            // false and arm the timer.
            return null;
        }
        #endregion

        #region USB监听
        /// <summary>
        /// USB监听窗口
        /// </summary>
        private sealed class UsbNotificationWindow : NativeWindow
        {
            /// <summary>
            /// USB变化回调
            /// </summary>
            private readonly Action<string> _onUsbDeviceChanged;

            /// <summary>
            /// 构造方法
            /// </summary>
            public UsbNotificationWindow(Action<string> onUsbDeviceChanged)
            {
                // The callback runs on the thread that pumps this window, so it must return
                // quickly. QueueHandleSupportedUsb does this by starting a task.
                _onUsbDeviceChanged = onUsbDeviceChanged;
                // Creating the handle is what lets this hidden window receive device-change
                // broadcasts. It is built on the UI thread through PeltalinApplication.Invoke, so
                // its messages are pumped by that thread.
                CreateHandle(new CreateParams());
            }

            /// <summary>
            /// 消息处理
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                // Only device-change messages are inspected. Every other message passes straight
                // to the default handling below.
                if (m.Msg == WM_DEVICECHANGE)
                {
                    var handleName = m.WParam.ToInt32();
                    // WParam carries the event code. Arrival passes the interface path, which may
                    // be empty when the broadcast carries none.
                    if (handleName == DBT_DEVICEARRIVAL)
                    {
                        _onUsbDeviceChanged?.Invoke(GetDevicePath(m.LParam));
                    }
                    else if (handleName == DBT_DEVNODES_CHANGED)
                    {
                        // A node change names no device, so an empty path tells the handler to
                        // scan all present hardware.
                        _onUsbDeviceChanged?.Invoke(string.Empty);
                    }
                }

                // Always called, so default processing still runs for device-change messages too.
                base.WndProc(ref m);
            }

            /// <summary>
            /// 获取设备路径
            /// </summary>
            private static string GetDevicePath(IntPtr lParam)
            {
                // An arrival without data yields an empty path, and the handler then scans
                // instead.
                if (lParam == IntPtr.Zero)
                {
                    return string.Empty;
                }

                // The header is read first because only device-interface broadcasts carry a name
                // after it.
                var header = (DevBroadcastHdr)Marshal.PtrToStructure(lParam, typeof(DevBroadcastHdr));
                if (header.dbch_devicetype != DBT_DEVTYP_DEVICEINTERFACE)
                {
                    return string.Empty;
                }

                // The struct is used only to find where dbcc_name begins. With sequential layout
                // that is three ints (12 bytes) plus a Guid (16 bytes), giving 28. The
                // null-terminated name is then read from that address onward.
                var offset = Marshal.OffsetOf(typeof(DevBroadcastDeviceInterface), "dbcc_name").ToInt32();
                return Marshal.PtrToStringAuto(new IntPtr(lParam.ToInt64() + offset)) ?? string.Empty;
            }
        }

        /// <summary>
        /// 设备接口广播结构
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct DevBroadcastDeviceInterface
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            /// <summary>
            /// Marks the start of the inline name; the actual string extends past this field in the
            /// broadcast buffer.
            /// </summary>
            public short dbcc_name;
        }

        /// <summary>
        /// 设备广播头
        /// </summary>
        private struct DevBroadcastHdr
        {
            /// <summary>
            /// Mirrors the first three ints of DevBroadcastDeviceInterface, so any broadcast can be
            /// read as this header to check its type.
            /// </summary>
            public int dbch_size;
            public int dbch_devicetype;
            public int dbch_reserved;
        }
        #endregion
    }

    /// <summary>
    /// 支付宝碰一下设备配置
    /// </summary>
    internal class AlipayTouchDeviceAutoBindConfig
    {
        /// <summary>
        /// 支持的USB设备识别码
        /// </summary>
        public string[] SupportedUsbHardwareIds { get; set; }

        /// <summary>
        /// 启动绑定等待时间
        /// </summary>
        public int AutoBindInitialDelayMs { get; set; }

        /// <summary>
        /// 未检测到新部件时的重试间隔
        /// </summary>
        public int AutoBindRetryIntervalMs { get; set; }

        /// <summary>
        /// 是否调用绑定接口
        /// </summary>
        public bool? CallBindingDeviceApi { get; set; }

        /// <summary>
        /// 绑定接口超时时间
        /// </summary>
        public int BindingDeviceTimeoutMs { get; set; }

        /// <summary>
        /// 创建默认设备配置
        /// </summary>
        public static AlipayTouchDeviceAutoBindConfig CreateDefault()
        {
            // Uses the same values as the service's default constants. It is returned whenever the
            // remote config cannot be used.
            return new AlipayTouchDeviceAutoBindConfig
            {
                SupportedUsbHardwareIds = new[]
                {
                    "VID_248A&PID_89D0",
                    "VID_1782&PID_89D1"
                },
                AutoBindInitialDelayMs = 2000,
                AutoBindRetryIntervalMs = 1800000,
                CallBindingDeviceApi = true,
                BindingDeviceTimeoutMs = 30000
            };
        }
    }
}
