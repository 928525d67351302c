/*
 * Finds a scale model, serial port and baud rate that return a positive weight, and saves that
 * combination as system settings. Brand and model lists come from enum descriptions. Match pairs
 * every model with every port and tries them in order, while MatchSelected tries only the pair the
 * user picked. Before each attempt, EnsureSdk makes sure the model's driver package is present,
 * downloading it at most once per successful download per instance. TryConnectAndReadWeight
 * connects on a pool thread and waits for a positive weight within one three-second budget, then
 * disposes the device; ApplyMatchedSettings writes the chosen candidate to the settings
 * repository.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;

namespace PeltaLin.ScaleManageModule
{
    /// <summary>
    /// The only state kept between calls is the set of downloaded SDK names, so one instance can
    /// run repeated matches and skip packages it has already fetched.
    /// </summary>
    public class ScaleAutoMatchService
    {
        /// <summary>
        /// Resolved once in the constructor; only ApplyMatchedSettings writes through it.
        /// </summary>
        private readonly ISystemSettingRepository settingRepository;
        /// <summary>
        /// Names of SDK packages this instance has downloaded, compared case-insensitively; the set
        /// only grows, and every read and insert is taken under sdkLock.
        /// </summary>
        private readonly HashSet<string> loadedSdkNames;
        private readonly object sdkLock = new object();
        /// <summary>
        /// EnsureSdk returns true at once for these types, with no download and no change to
        /// loadedSdkNames.
        /// </summary>
        private static readonly HashSet<ElectronicScaleDeviceType> BuiltInSdkTypes = new HashSet<ElectronicScaleDeviceType>
        {
            ElectronicScaleDeviceType.HJA8_8,
            ElectronicScaleDeviceType.TCP舜坛,
            ElectronicScaleDeviceType.XKXM2080_ASomeFunction,
            ElectronicScaleDeviceType.SJBDZ_SMScaleSerial,
            ElectronicScaleDeviceType.SJBDZ_ESAJCALL,
            ElectronicScaleDeviceType.YiHengXiangYaoScale,
            ElectronicScaleDeviceType.YC1800ACS,
            ElectronicScaleDeviceType.ELACALLSCAPERSERIAL4,
            ElectronicScaleDeviceType.XK3190_BSerial,
        };

        /// <summary>
        /// Used when a request or candidate carries a baud rate of zero or less, and as the first
        /// entry of GetBaudRateItems.
        /// </summary>
        public const int DefaultBaudRate = 9600;
        /// <summary>
        /// One budget covers a whole attempt, measured from before the device is created through
        /// both the connect wait and the weight wait, so a slow connect leaves less time for a
        /// reading.
        /// </summary>
        private const int MatchTimeoutMs = 3000;

        public ScaleAutoMatchService()
        {
            this.settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            this.loadedSdkNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each brand's Value is its enum integer as a string, which is the form GetTypeItems
        /// expects as brandValue.
        /// </summary>
        public IList<ScaleAutoMatchBrandItem> GetBrandItems()
        {
            var result = new List<ScaleAutoMatchBrandItem>();
            foreach (var item in EnumExtensions.GetDescriptions<ElectronicScaleDeviceBrand>().ToList())
            {
                result.Add(new ScaleAutoMatchBrandItem
                {
                    Brand = item.Key,
                    Value = ((int)item.Key).ToString(),
                    DisplayText = item.Value
                });
            }

            return result;
        }

        /// <summary>
        /// A null or empty brandValue gives an empty list. Each description of a model becomes its
        /// own item, so a model with two descriptions appears twice with the same DeviceType and
        /// Value.
        /// </summary>
        public IList<ScaleAutoMatchTypeItem> GetTypeItems(string brandValue)
        {
            var result = new List<ScaleAutoMatchTypeItem>();
            if (string.IsNullOrEmpty(brandValue))
            {
                return result;
            }

            var typeItems = EnumExtensions.GetMoreDescriptions<ElectronicScaleDeviceType>(brandValue);
            foreach (var item in typeItems.ToList())
            {
                // These three types are dropped here, so they never reach the pickers or the
                // auto-match candidates that GetAllAutoMatchTypes builds from this list.
                if (item.Key == ElectronicScaleDeviceType.HJA8_8
                    || item.Key == ElectronicScaleDeviceType.物茗台SDK
                    || item.Key == ElectronicScaleDeviceType.TCP舜坛)
                {
                    continue;
                }

                for (var i = 0; i < item.Value.Count; i++)
                {
                    result.Add(new ScaleAutoMatchTypeItem
                    {
                        DeviceType = item.Key,
                        Value = ((int)item.Key).ToString(),
                        DisplayText = item.Value[i]
                    });
                }
            }

            return SortTypeItemsForDisplay(result, brandValue);
        }

        /// <summary>
        /// Only the Other and 山上 brands are reordered. Any other brand, or a brandValue that is not
        /// an integer, keeps enumeration order.
        /// </summary>
        private IList<ScaleAutoMatchTypeItem> SortTypeItemsForDisplay(IList<ScaleAutoMatchTypeItem> source, string brandValue)
        {
            if (source == null)
            {
                return new List<ScaleAutoMatchTypeItem>();
            }

            if (!int.TryParse(brandValue, out var brand))
            {
                return source;
            }

            if (brand != (int)ElectronicScaleDeviceBrand.Other && brand != (int)ElectronicScaleDeviceBrand.山上 )
            {
                return source;
            }

            // Ordering by a boolean puts true first, and because the sort is stable the remaining
            // items keep their previous order.
            return source
                .OrderByDescending(o => o.DeviceType == ElectronicScaleDeviceType.ELACALLSCAPERSERIAL4)
                .ToList();
        }
        /// <summary>
        /// Sorted with the default string comparer, so for example COM10 comes before COM2.
        /// </summary>
        public IList<string> GetPorts()
        {
            var ports = SerialPort.GetPortNames();
            if (ports == null)
            {
                return new List<string>();
            }

            return ports.OrderBy(o => o).ToList();
        }

        /// <summary>
        /// The list is fixed; Value and DisplayText are the text form of BaudRate.
        /// </summary>
        public IList<ScaleAutoMatchBaudRateItem> GetBaudRateItems()
        {
            return new List<ScaleAutoMatchBaudRateItem>
            {
                new ScaleAutoMatchBaudRateItem { Value = "9600", DisplayText = "9600", BaudRate = DefaultBaudRate },
                new ScaleAutoMatchBaudRateItem { Value = "19200", DisplayText = "19200", BaudRate = 19200 },
                new ScaleAutoMatchBaudRateItem { Value = "38400", DisplayText = "38400", BaudRate = 38400 },
                new ScaleAutoMatchBaudRateItem { Value = "57600", DisplayText = "57600", BaudRate = 57600 },
                new ScaleAutoMatchBaudRateItem { Value = "115200", DisplayText = "115200", BaudRate = 115200 }
            };
        }

        /// <summary>
        /// Tests only the brand, model, port and baud rate the user picked, in this order: build
        /// the candidate, check for cancellation, prepare the SDK, then connect. On success the
        /// brand is replaced with a concrete brand when it was Other, so the returned candidate can
        /// go straight to ApplyMatchedSettings.
        /// </summary>
        public ScaleAutoMatchResult MatchSelected(ScaleAutoMatchRequest request, CancellationToken token)
        {
            var result = new ScaleAutoMatchResult();
            var candidate = this.BuildSelectedCandidate(request);
            // Null when the request is missing, has no known model or has a blank port.
            if (candidate == null)
            {
                result.IsSuccess = false;
                result.Message = "未找到可用的品牌、型号或串口，请检查后重试。".Localize("PeltaLin.ScaleManageModule");
                return result;
            }

            if (token.IsCancellationRequested)
            {
                result.IsCanceled = true;
                result.Message = "已取消测试称重。".Localize("PeltaLin.ScaleManageModule");
                return result;
            }

            if (!this.EnsureSdk(candidate.DeviceType, out var sdkError))
            {
                result.IsSuccess = false;
                // sdkError holds either the last download progress text or the exception message
                // from EnsureSdk.
                result.Message = $"SDK准备失败：{sdkError}";
                return result;
            }

            if (this.TryConnectAndReadWeight(candidate, token, out var weight, out var error))
            {
                candidate.Weight = weight;
                candidate.Brand = this.ResolvePreferredBrand(candidate.Brand, candidate.DeviceType);
                result.Candidate = candidate;
                result.IsSuccess = true;
                result.Message = "下载并测试称重成功。".Localize("PeltaLin.ScaleManageModule");
                return result;
            }

            result.IsSuccess = false;
            // A blank error falls back to a generic hint. Otherwise the device, timeout or
            // cancellation text from TryConnectAndReadWeight is shown as is.
            result.Message = string.IsNullOrWhiteSpace(error)
                ? "测试称重失败，请检查品牌、型号、串口和波特率。".Localize("PeltaLin.ScaleManageModule")
                : error;
            return result;
        }

        /// <summary>
        /// Walks the model-port candidates in order and stops at the first one that reports a
        /// positive weight. Each candidate is reported once before it is tried and once more with
        /// its outcome, except on success, where the method returns without the second report.
        /// Cancellation is checked between candidates and inside each attempt.
        /// </summary>
        public ScaleAutoMatchResult Match(ScaleAutoMatchRequest request, CancellationToken token, Action<ScaleAutoMatchProgress> progressCallback)
        {
            var result = new ScaleAutoMatchResult();
            var candidates = this.BuildCandidates(request);
            // Holds keys made of the port plus the implementation key, so candidates that share a
            // driver implementation are connected only once per port.
            var processedImpl = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Ports ruled out after a denied, busy or missing-port error. Later candidates on them
            // are skipped without connecting.
            var failedPorts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Empty exactly when no serial port is found, since BuildCandidates pairs every type
            // with every port.
            if (candidates.Count == 0)
            {
                result.IsSuccess = false;
                result.Message = "未找到可用串口，请先检查秤与电脑连接。".Localize("PeltaLin.ScaleManageModule");
                return result;
            }

            LoggerFactory.GetLogger().InfoFormatAsync("ScaleAutoMatch-Start, CandidateCount={0}", candidates.Count);
            for (var idx = 0; idx < candidates.Count; idx++)
            {
                // A cancellation between candidates returns IsCanceled with IsSuccess left false.
                if (token.IsCancellationRequested)
                {
                    result.IsCanceled = true;
                    result.Message = "已取消自动匹配。".Localize("PeltaLin.ScaleManageModule");
                    LoggerFactory.GetLogger().InfoAsync("ScaleAutoMatch-Canceled");
                    return result;
                }

                var candidate = candidates[idx];
                // CurrentIndex is one-based; for example, the third of 40 candidates shows "3/40
                // brand-type-port".
                var progress = new ScaleAutoMatchProgress
                {
                    CurrentIndex = idx + 1,
                    TotalCount = candidates.Count,
                    CurrentText = $"{idx + 1}/{candidates.Count} {candidate.BrandText}-{candidate.TypeText}-{candidate.Port}",
                    StatusText = this.BuildMatchStatusText(candidate, "正在测试连接并读取重量...".Localize("PeltaLin.ScaleManageModule"))
                };
                if (progressCallback != null)
                {
                    progressCallback(progress);
                }

                if (!string.IsNullOrEmpty(candidate.Port) && failedPorts.Contains(candidate.Port))
                {
                    progress.StatusText = this.BuildMatchStatusText(candidate, $"串口 {candidate.Port} 已判定不可用，跳过后续检测。");
                    if (progressCallback != null)
                    {
                        progressCallback(progress);
                    }

                    continue;
                }

                // The SDK check runs before the duplicate-implementation check. A candidate whose
                // download fails therefore does not claim its key, and a later candidate of the
                // same implementation on that port still gets tried.
                if (!this.EnsureSdk(candidate.DeviceType, out var sdkError))
                {
                    progress.StatusText = this.BuildMatchStatusText(candidate, $"SDK准备失败：{sdkError}");
                    if (progressCallback != null)
                    {
                        progressCallback(progress);
                    }

                    continue;
                }

                // For example, ELACALLSCAPERSERIAL4 and XK3190_BSerial on COM3 map to the same
                // key, so only the first one reached on COM3 is connected.
                var key = $"{candidate.Port}|{this.GetImplementationTypeKey(candidate.DeviceType)}";
                if (!processedImpl.Add(key))
                {
                    progress.StatusText = this.BuildMatchStatusText(candidate, "已跳过重复实现类型。".Localize("PeltaLin.ScaleManageModule"));
                    if (progressCallback != null)
                    {
                        progressCallback(progress);
                    }

                    continue;
                }

                if (this.TryConnectAndReadWeight(candidate, token, out var weight, out var error))
                {
                    result.IsSuccess = true;
                    result.Message = "匹配成功并命中可称重设备。".Localize("PeltaLin.ScaleManageModule");
                    candidate.Weight = weight;
                    result.Candidate = candidate;
                    LoggerFactory.GetLogger().InfoFormatAsync("ScaleAutoMatch-Success, Brand={0}, Type={1}, Port={2}, Weight={3}", candidate.Brand.ToString(), candidate.DeviceType.ToString(), candidate.Port, weight);
                    return result;
                }

                // The failure text replaces the testing status, and it may be overwritten again
                // below when the port is judged unusable.
                progress.StatusText = this.BuildMatchStatusText(candidate, error);
                // A cancellation inside the attempt arrives here as an ordinary failure and is
                // picked up at the top of the next iteration; on the last candidate the method
                // ends with the no-match result instead.
                if (this.IsPortUnavailableError(error, candidate.Port))
                {
                    failedPorts.Add(candidate.Port);
                    progress.StatusText = this.BuildMatchStatusText(candidate, $"串口 {candidate.Port} 异常，已跳过该串口后续检测。{error}");
                    LoggerFactory.GetLogger().InfoFormatAsync(
                        "ScaleAutoMatch-SkipUnavailablePort, Brand={0}, Type={1}, Port={2}, Message={3}",
                        candidate.Brand.ToString(),
                        candidate.DeviceType.ToString(),
                        candidate.Port,
                        error);
                }

                if (progressCallback != null)
                {
                    progressCallback(progress);
                }
            }

            // Reached when every candidate was skipped or failed.
            result.IsSuccess = false;
            result.Message = "未匹配到可称重设备，请在秤上放置物体后重试。".Localize("PeltaLin.ScaleManageModule");
            LoggerFactory.GetLogger().InfoAsync("ScaleAutoMatch-FinishedWithoutMatch");
            return result;
        }

        /// <summary>
        /// Adds a "[brand-type]" prefix. A blank status gives only the prefix, and a null candidate
        /// gives only the status.
        /// </summary>
        private string BuildMatchStatusText(ScaleAutoMatchCandidate candidate, string statusText)
        {
            var candidatePrefix = candidate == null
                ? string.Empty
                : $"[{candidate.BrandText}-{candidate.TypeText}]";
            if (string.IsNullOrWhiteSpace(statusText))
            {
                return candidatePrefix;
            }

            if (string.IsNullOrEmpty(candidatePrefix))
            {
                return statusText;
            }

            return $"{candidatePrefix} {statusText}";
        }

        /// <summary>
        /// Judges from the message text alone whether the port itself is unusable. When a port is
        /// given, the message must mention that port name or a port word, else the result is false.
        /// The message must then contain a denied, inaccessible, occupied or not-found phrase in
        /// English or Chinese. For example, "Access to the port 'COM3' is denied." contains "com3"
        /// and "is denied", so it returns true, while the connect-timeout text mentions the port
        /// but has no such phrase, so a timeout does not rule the port out.
        /// </summary>
        private bool IsPortUnavailableError(string message, string port)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return false;
            }

            // Lowercasing both sides makes the English checks case-insensitive; the Chinese
            // phrases are not affected.
            var normalizedMessage = message.ToLowerInvariant();
            var normalizedPort = string.IsNullOrWhiteSpace(port) ? string.Empty : port.ToLowerInvariant();
            if (!string.IsNullOrEmpty(normalizedPort)
                && !normalizedMessage.Contains(normalizedPort)
                && !normalizedMessage.Contains("端口")
                && !normalizedMessage.Contains("port"))
            {
                return false;
            }

            return (normalizedMessage.Contains("access to the port") && normalizedMessage.Contains("denied"))
                || normalizedMessage.Contains("is denied")
                || normalizedMessage.Contains("访问被拒绝")
                || normalizedMessage.Contains("拒绝访问")
                || normalizedMessage.Contains("无法访问")
                || normalizedMessage.Contains("cannot access")
                || normalizedMessage.Contains("被占用")
                || normalizedMessage.Contains("in use")
                || normalizedMessage.Contains("busy")
                || normalizedMessage.Contains("不存在")
                || normalizedMessage.Contains("does not exist");
        }

        /// <summary>
        /// Does nothing for null. The port and baud rate are stored together as one "port-baud"
        /// value, so COM3 with a baud rate of 0 is saved as "COM3-9600". An Other brand is first
        /// resolved to a concrete brand.
        /// </summary>
        public void ApplyMatchedSettings(ScaleAutoMatchCandidate candidate)
        {
            if (candidate == null)
            {
                return;
            }

            var preferredBrand = this.ResolvePreferredBrand(candidate.Brand, candidate.DeviceType);

            this.settingRepository.Set(SystemSettingKey.ElecScaleBrand, ((int)preferredBrand).ToString());
            this.settingRepository.Set(SystemSettingKey.ElecScaleType, ((int)candidate.DeviceType).ToString());
            var baudRate = candidate.BaudRate > 0 ? candidate.BaudRate : DefaultBaudRate;
            this.settingRepository.Set(SystemSettingKey.ElecScaleComBaudRate, $"{candidate.Port}-{baudRate}");
        }

        /// <summary>
        /// Returns the brand unchanged unless it is Other. Otherwise it scans the remaining brands
        /// in ascending integer order and returns the first whose model list contains the type, or
        /// Other if none does. Types that GetTypeItems drops never match here.
        /// </summary>
        private ElectronicScaleDeviceBrand ResolvePreferredBrand(ElectronicScaleDeviceBrand currentBrand, ElectronicScaleDeviceType deviceType)
        {
            if (currentBrand != ElectronicScaleDeviceBrand.Other)
            {
                return currentBrand;
            }

            var brandItems = this.GetBrandItems()
                .Where(o => o.Brand != ElectronicScaleDeviceBrand.Other)
                .OrderBy(o => (int)o.Brand)
                .ToList();
            foreach (var brandItem in brandItems)
            {
                var matchedType = this.GetTypeItems(brandItem.Value).Any(o => o.DeviceType == deviceType);
                if (matchedType)
                {
                    return brandItem.Brand;
                }
            }

            return currentBrand;
        }

        /// <summary>
        /// Display texts come from the picker lists. They fall back to the enum names when the
        /// brand or type is not listed there, for example one of the three types that GetTypeItems
        /// drops.
        /// </summary>
        private ScaleAutoMatchCandidate BuildSelectedCandidate(ScaleAutoMatchRequest request)
        {
            if (request == null || request.CurrentType <= ElectronicScaleDeviceType.UnKown || string.IsNullOrWhiteSpace(request.CurrentPort))
            {
                return null;
            }

            var brandItem = this.GetBrandItems().FirstOrDefault(o => o.Brand == request.CurrentBrand);
            var brandText = brandItem == null ? request.CurrentBrand.ToString() : brandItem.DisplayText;
            var typeItem = this.GetTypeItems(((int)request.CurrentBrand).ToString()).FirstOrDefault(o => o.DeviceType == request.CurrentType);
            var typeText = typeItem == null ? request.CurrentType.ToString() : typeItem.DisplayText;

            return new ScaleAutoMatchCandidate
            {
                Brand = request.CurrentBrand,
                BrandText = brandText,
                DeviceType = request.CurrentType,
                TypeText = typeText,
                Port = request.CurrentPort,
                BaudRate = this.GetRequestBaudRate(request)
            };
        }

        private int GetRequestBaudRate(ScaleAutoMatchRequest request)
        {
            if (request == null || request.CurrentBaudRate <= 0)
            {
                return DefaultBaudRate;
            }

            return request.CurrentBaudRate;
        }

        /// <summary>
        /// Candidates are grouped by type: every port is tried for one model before the next model.
        /// For example, types A and B with ports COM1 and COM3 give (A,COM1), (A,COM3), (B,COM1),
        /// (B,COM3).
        /// </summary>
        private List<ScaleAutoMatchCandidate> BuildCandidates(ScaleAutoMatchRequest request)
        {
            var result = new List<ScaleAutoMatchCandidate>();
            var exists = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var candidateBaudRate = this.GetRequestBaudRate(request);
            var ports = this.GetPorts().ToList();

            // No ports means no candidates, which Match reports as no usable serial port.
            if (ports == null || ports.Count == 0)
            {
                return result;
            }

            var allTypeCandidates = this.GetAllAutoMatchTypes();
            foreach (var typeCandidate in allTypeCandidates)
            {
                foreach (var port in ports)
                {
                    this.AddCandidate(result, exists, typeCandidate.Brand, typeCandidate.DeviceType, port, candidateBaudRate, typeCandidate.BrandText, typeCandidate.TypeText);
                }
            }

            return result;
        }

        /// <summary>
        /// Collects each distinct model across all brands except Other, taking brands in ascending
        /// integer order. A model listed under several brands is kept only under the first of them,
        /// and models listed only under Other are never auto-matched.
        /// </summary>
        private IList<ScaleMatchTypeCandidate> GetAllAutoMatchTypes()
        {
            var result = new List<ScaleMatchTypeCandidate>();
            var uniqueTypes = new HashSet<ElectronicScaleDeviceType>();

            foreach (var brand in this.GetBrandItems().Where(o => o.Brand != ElectronicScaleDeviceBrand.Other).OrderBy(o => (int)o.Brand).ToList())
            {
                var orderedTypeItems = this.GetTypeItems(brand.Value);
                if (brand.Brand == ElectronicScaleDeviceBrand.山上)
                {
                    // Within the 山上 brand, ELACALLSCAPERSERIAL4 goes first and the rest follow by
                    // enum integer rather than description order.
                    orderedTypeItems = orderedTypeItems
                        .OrderByDescending(o => o.DeviceType == ElectronicScaleDeviceType.ELACALLSCAPERSERIAL4)
                        .ThenBy(o => (int)o.DeviceType)
                        .ToList();
                }

                foreach (var type in orderedTypeItems)
                {
                    // Skips UnKown and lower values. Add returns false for a type already seen,
                    // which also collapses a model's repeated description items into one entry.
                    if (type.DeviceType <= ElectronicScaleDeviceType.UnKown
                        || !uniqueTypes.Add(type.DeviceType))
                    {
                        continue;
                    }

                    result.Add(new ScaleMatchTypeCandidate
                    {
                        Brand = brand.Brand,
                        BrandText = brand.DisplayText,
                        DeviceType = type.DeviceType,
                        TypeText = type.DisplayText
                    });
                }
            }

            // On a machine with this exact name, case-insensitive, the XK3190_BSerial entries move
            // to the front in their existing order; everywhere else the list is returned
            // unchanged.
            if (string.Equals(Environment.MachineName, "DEVBOX01", StringComparison.OrdinalIgnoreCase))
            {
                var xk3190Candidates = result.Where(o => o.DeviceType == ElectronicScaleDeviceType.XK3190_BSerial).ToList();
                if (xk3190Candidates.Count > 0)
                {
                    result = result.Where(o => o.DeviceType != ElectronicScaleDeviceType.XK3190_BSerial).ToList();
                    result.InsertRange(0, xk3190Candidates);
                }
            }

            return result;
        }

        /// <summary>
        /// Ignores unknown types and empty ports. The brand-integer, type-integer and port key
        /// rejects any pair already added, and ports compare case-insensitively because exists uses
        /// OrdinalIgnoreCase.
        /// </summary>
        private void AddCandidate(
            List<ScaleAutoMatchCandidate> result,
            HashSet<string> exists,
            ElectronicScaleDeviceBrand brand,
            ElectronicScaleDeviceType deviceType,
            string port,
            int baudRate,
            string brandText,
            string typeText)
        {
            if (deviceType <= ElectronicScaleDeviceType.UnKown || string.IsNullOrEmpty(port))
            {
                return;
            }

            var key = $"{(int)brand}-{(int)deviceType}-{port}";
            if (!exists.Add(key))
            {
                return;
            }

            result.Add(new ScaleAutoMatchCandidate
            {
                Brand = brand,
                DeviceType = deviceType,
                Port = port,
                BaudRate = baudRate,
                BrandText = brandText,
                TypeText = typeText
            });
        }

        /// <summary>
        /// Types that share one driver implementation map to a common key, which Match uses to
        /// avoid reconnecting the same implementation on a port. Every other type keys on its own
        /// enum name.
        /// </summary>
        private string GetImplementationTypeKey(ElectronicScaleDeviceType deviceType)
        {
            switch (deviceType)
            {
                case ElectronicScaleDeviceType.ELACALLSCAPERSERIAL4:
                case ElectronicScaleDeviceType.XK3190_BSerial:
                    return "AclasScaleElectronicScaleDevice";
                case ElectronicScaleDeviceType.SJBDZ_ESAJCALL:
                case ElectronicScaleDeviceType.精准电子秤:
                    return "DaHuaElectronicScaleDevice";
                case ElectronicScaleDeviceType.MT_XJ:
                case ElectronicScaleDeviceType.MT_XK300:
                case ElectronicScaleDeviceType.MTINLINESCALE:
                    return "MTElectronicScaleDevice";
                case ElectronicScaleDeviceType.HHXJ_WEDGE_MAT:
                case ElectronicScaleDeviceType.HHXJ_DD:
                    return "QiHuaElectronicScaleDevice";
                default:
                    return deviceType.ToString();
            }
        }

        /// <summary>
        /// Built-in types succeed at once. HHXJ_DD uses the HHXJ_WEDGE_MAT package, so either type
        /// marks both as loaded. The lock covers only the set lookup and the later insert, not the
        /// download itself.
        /// </summary>
        private bool EnsureSdk(ElectronicScaleDeviceType type, out string message)
        {
            message = string.Empty;
            if (BuiltInSdkTypes.Contains(type))
            {
                return true;
            }

            var sdkType = type == ElectronicScaleDeviceType.HHXJ_DD ? ElectronicScaleDeviceType.HHXJ_WEDGE_MAT : type;
            var sdkName = sdkType.ToString();
            lock (this.sdkLock)
            {
                if (this.loadedSdkNames.Contains(sdkName))
                {
                    return true;
                }
            }

            try
            {
                var progressMessage = string.Empty;
                var downloadService = InstanceFactory.Current.GetInstance<IDownloadServices>();
                if (downloadService == null)
                {
                    message = "下载服务不可用。".Localize("PeltaLin.ScaleManageModule");
                    return false;
                }

                // Downloads a gzip package named after the SDK and unpacks it into the electronic
                // scale SDK folder. The callback keeps only the latest progress message, which is
                // appended to the failure text.
                var downloaded = downloadService.DownloadGZipFileWithDecompress(
                    $"pospaltouch/{sdkName}.exe",
                    $"{sdkName}.GZip",
                    DeviceSDKHelper.ElectronicScaleDeviceSdkPath,
                    (step) =>
                    {
                        progressMessage = step.Message;
                    });
                if (!downloaded)
                {
                    message = "下载 SDK 失败。".Localize("PeltaLin.ScaleManageModule") + progressMessage;
                    return false;
                }

                // A name is recorded only after a successful download, so a failed package is
                // tried again by the next candidate or call.
                lock (this.sdkLock)
                {
                    this.loadedSdkNames.Add(sdkName);
                }

                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("ScaleAutoMatch-EnsureSdk", ex);
                return false;
            }
        }

        /// <summary>
        /// Creates the device, runs Connect on a pool thread, and polls until Connect finishes and
        /// the weight callback reports a positive value, or until the timeout or cancellation. It
        /// returns true only with a positive weight. The finally block always disposes the wait
        /// event and any created device.
        /// </summary>
        private bool TryConnectAndReadWeight(ScaleAutoMatchCandidate candidate, CancellationToken token, out decimal weight, out string message)
        {
            weight = 0M;
            message = string.Empty;
            IElectronicScale device = null;
            AutoResetEvent waitEvent = null;
            // The worker sets connectFinishedFlag to 1 when Connect returns or throws, and it is
            // read through Interlocked. connectTimedOut marks an exit caused by timeout or
            // cancellation, and the finally block uses it to choose how to dispose the device.
            var connectFinishedFlag = 0;
            var connectTimedOut = false;
            try
            {
                waitEvent = new AutoResetEvent(false);
                var currentWeight = 0M;
                var matched = false;
                var connectStartTick = Environment.TickCount;

                device = ElectronicScaleDeviceFactory.CreateElectronicScaleDevice(new ElectronicScaleDeviceSettings
                {
                    DeviceType = candidate.DeviceType,
                    ComPort = candidate.Port,
                    BaudRate = candidate.BaudRate
                });

                if (device == null)
                {
                    message = "未创建到通讯秤设备实例。".Localize("PeltaLin.ScaleManageModule");
                    return false;
                }

                var connectMessage = string.Empty;
                var connected = false;
                Exception connectException = null;
                // Running Connect on a pool thread lets this thread keep polling and give up on
                // timeout or cancellation even if Connect never returns.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        connected = device.Connect((result) =>
                        {
                            // Only a successful reading with a positive weight counts. Zero or
                            // negative readings keep the wait going, so an empty scale ends in the
                            // no-weight failure.
                            if (result != null && result.IsSuccess && result.Weight > 0)
                            {
                                currentWeight = result.Weight;
                                matched = true;
                                try
                                {
                                    // The callback can still fire after this method has returned
                                    // and disposed the event, which is why ObjectDisposedException
                                    // is caught.
                                    waitEvent.Set();
                                }
                                catch (ObjectDisposedException)
                                {
                                    // The wait has already ended and the event is released.
                                }
                            }
                        }, out connectMessage);
                    }
                    catch (Exception ex)
                    {
                        connectException = ex;
                    }
                    finally
                    {
                        Interlocked.Exchange(ref connectFinishedFlag, 1);
                    }
                });

                // Polls every 120 ms until the worker sets the flag. For example, a Connect that
                // takes 3.2 s is abandoned at about 3.0 s with the port timeout message.
                while (Interlocked.CompareExchange(ref connectFinishedFlag, 0, 0) == 0)
                {
                    if (token.IsCancellationRequested)
                    {
                        connectTimedOut = true;
                        message = "已取消自动匹配。".Localize("PeltaLin.ScaleManageModule");
                        return false;
                    }

                    if (Environment.TickCount - connectStartTick >= MatchTimeoutMs)
                    {
                        connectTimedOut = true;
                        message = $"串口 {candidate.Port} 连接超时。";
                        return false;
                    }

                    Thread.Sleep(120);
                }

                // An exception thrown by Connect is captured on the worker and reported here
                // rather than escaping the pool thread.
                if (connectException != null)
                {
                    message = connectException.Message;
                    LoggerFactory.GetLogger().ErrorAsync("ScaleAutoMatch-TryConnectAndReadWeight-Connect", connectException);
                    return false;
                }

                if (!connected)
                {
                    message = string.IsNullOrEmpty(connectMessage) ? "连接失败。".Localize("PeltaLin.ScaleManageModule") : connectMessage;
                    return false;
                }

                // The weight wait shares the same start tick, so after a 2.5 s connect only about
                // 0.5 s remains. WaitOne returns early when the callback sets the event.
                while (!matched)
                {
                    if (token.IsCancellationRequested)
                    {
                        connectTimedOut = true;
                        message = "已取消自动匹配。".Localize("PeltaLin.ScaleManageModule");
                        return false;
                    }

                    if (Environment.TickCount - connectStartTick >= MatchTimeoutMs)
                    {
                        connectTimedOut = true;
                        // Connect has already finished at this point, so the finally block still
                        // disposes the device synchronously despite the flag.
                        break;
                    }

                    waitEvent.WaitOne(120);
                }

                if (matched)
                {
                    weight = currentWeight;
                    message = "连接并读取重量成功。".Localize("PeltaLin.ScaleManageModule");
                    return true;
                }

                message = "连接成功但未读取到有效重量。".Localize("PeltaLin.ScaleManageModule");
                return false;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("ScaleAutoMatch-TryConnectAndReadWeight", ex);
                return false;
            }
            finally
            {
                // The event is disposed first, and any late callback lands in the
                // ObjectDisposedException catch above.
                if (waitEvent != null)
                {
                    waitEvent.Dispose();
                }

                if (device != null)
                {
                    // When Connect is still running after a timeout or cancellation, disposal
                    // moves to a pool thread so this method does not block on it. Otherwise the
                    // device is disposed inline and any error is only logged.
                    if (connectTimedOut && Interlocked.CompareExchange(ref connectFinishedFlag, 0, 0) == 0)
                    {
                        this.DisposeDeviceAsync(device, "ScaleAutoMatch-DisposeDevice-Async");
                    }
                    else
                    {
                        try
                        {
                            device.Dispose();
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().ErrorAsync("ScaleAutoMatch-DisposeDevice", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the device on a pool thread and logs any failure under the given tag, so the
        /// caller never waits for or sees the exception.
        /// </summary>
        private void DisposeDeviceAsync(IElectronicScale device, string logTag)
        {
            if (device == null)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    device.Dispose();
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(logTag, ex);
                }
            });
        }
    }
}
