/*
 * Lets the user choose which order source platforms this device accepts orders from. Init reads
 * the locally saved choices and a default tick state, asks the server which other devices have
 * each source switched on, and builds the platform list from the industry version and display
 * flags. Each PlatformItem calls back into the view model while it is being ticked, so the user is
 * warned about other devices. Confirm sends every platform's state to the server and stores the
 * same list locally only when the server accepts it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.ProductOrder;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.WebOrderModule.ProductOrder.Setting.PlatformSetting.ViewModels
{
    /// <summary>
    /// One selectable platform row; PropertyName is the order source key used for lookup, saving
    /// and matching.
    /// </summary>
    [Serializable]
    public class PlatformItem : Bindable
    {
        string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaiseNotifyPropertyChanged(nameof(Name));
            }
        }

        bool isChecked;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // The check only runs when a box goes from unticked to ticked and a handler is
                // set; unticking, or setting the same value again, never prompts.
                if (isChecked != value && value && OnChecking != null)
                {
                    var deviceNames = OnChecking(PropertyName);
                    if (deviceNames != null)
                    {
                        // The prompt appears when any listed device differs from this device's id.
                        // If the user does not confirm, the setter returns before storing, so the
                        // value stays false and no change notification is raised.
                        if (deviceNames.Any(t => t != PosClientContext.DeviceId) && InstanceFactory.Current.GetInstance<IMessageController>().OKCancel(
                            string.Format("提示：其他设备（{0}）已经开启了{1}平台接单，如果重复开启，可能导致网单打印小票问题，请确认。", string.Join(",", deviceNames), this.Name).Localize(), null, "仍要开启", null)
                            != MessageBoxResult.OK)
                        {
                            return;
                        }
                    }
                }
                isChecked = value;
                RaiseNotifyPropertyChanged(nameof(IsChecked));
            }
        }

        public string PropertyName { get; set; }

        /// <summary>
        /// An empty source, or one whose upper-cased text contains ZIYIN, counts as the SELF
        /// platform; any other source must equal PropertyName exactly, case included. For example,
        /// "MEITUAN_WAIMAI" matches only the item with that PropertyName.
        /// </summary>
        public bool CheckPlatform(string orderSource)
        {
            if (string.IsNullOrEmpty(orderSource) || orderSource.ToUpper().Contains("ZIYIN"))
            {
                return PropertyName == "SELF";
            }
            return orderSource == PropertyName;
        }

        /// <summary>
        /// Snapshot in the serializable form that SubmitAction writes to settings and Init reads
        /// back.
        /// </summary>
        public PlatformItemData Get()
        {
            return new PlatformItemData() { IsChecked = this.IsChecked, Name = this.Name, PropertyName = this.PropertyName };
        }

        /// <summary>
        /// 改变勾选状态前的处理器，用于处理平台勾选状态
        /// </summary>
        public Func<string, IEnumerable<string>> OnChecking { get; set; }
    }
    public class PlatformSettingViewModel : Bindable
    {

        /// <summary>
        /// Set by the owning window after construction; Close does nothing while it is null.
        /// </summary>
        public WindowEx PlatformSettingWindow;


        #region 属性
        bool _defaultChecked = false;

        ObservableCollection<PlatformItem> platforms;
        public ObservableCollection<PlatformItem> Platforms
        {
            get
            {
                return platforms;
            }
            set
            {
                platforms = value;
                RaiseNotifyPropertyChanged(nameof(Platforms));
            }
        }
        private ISystemSettingRepository _systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
        private IMessageController _messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        /// <summary>
        /// Choices saved locally at the last successful confirm, looked up by PropertyName.
        /// </summary>
        private IEnumerable<PlatformItemData> webOrderPlatformSettings;

        /// <summary>
        /// Maps an order source to the other devices that have it switched on; Init fills it and
        /// the tick check reads it.
        /// </summary>
        private Dictionary<string, List<string>> platformDeviceMap;
        #endregion

        public PlatformSettingViewModel()
        {
            Platforms = new ObservableCollection<PlatformItem>();
            Init();
        }

        /// <summary>
        /// 新增平台
        /// </summary>
        /// <param name="name"></param>
        /// <param name="propertyName"></param>
        private void AddPlatform(string name, string propertyName)
        {
            // A platform with no saved entry falls back to the default tick state.
            var setting = webOrderPlatformSettings?.FirstOrDefault(T => T.PropertyName == propertyName);
            // Object initializer members are assigned in the order written, so IsChecked is
            // restored before OnChecking is attached and the restore never triggers the
            // other-device prompt.
            var newItem = new PlatformItem()
            {
                Name = name.Localize(),
                IsChecked = setting?.IsChecked ?? _defaultChecked,
                PropertyName = propertyName,
                OnChecking = CheckOtherDevicesEnabled
            };
            Platforms.Add(newItem);
        }

        /// <summary>
        /// 检查平台开启状态，如果是Enabled返回对应设备号，否则返回空
        /// </summary>
        /// <param name="orderSource"></param>
        /// <returns></returns>
        IEnumerable<string> CheckOtherDevicesEnabled(string orderSource)
        {
            // Returns an empty list, never null, when the source is unknown, has no devices or has
            // only blank names; otherwise it returns the non-blank device names.
            List<string> deviceNames = new List<string>();
            if (platformDeviceMap == null || !platformDeviceMap.ContainsKey(orderSource))
            {
                return deviceNames;
            }
            var devices = platformDeviceMap[orderSource];
            if (devices == null || devices.Count == 0)
            {
                return deviceNames;
            }
            var names = devices.Where(d => !string.IsNullOrEmpty(d)).ToList();
            if (names.Any())
            {
                deviceNames = names;
            }
            return deviceNames;
        }

        /// <summary>
        /// 网单平台
        /// </summary>
        public void Init()
        {
            // Default tick state for platforms without a saved choice; the fallback is "0" when
            // PosClientContextWelvebex is enabled and "1" otherwise.
            _defaultChecked = _systemSettingRepository.GetValue(SystemSettingKey.WebOrderPanelAlertIsSelected, PosClientContextWelvebex.Enabled ? "0" : "1") == "1";
            // The display flags are read before the switch query and are used whether or not that
            // query succeeds.
            var productOrderServices = ObjectsContainer.GetObject<IProductOrderServices>();
            var displaySetting = productOrderServices.GetPlatformDisplaySetting();
            // A missing or unreadable saved value becomes an empty list, so every platform then
            // takes the default tick state.
            webOrderPlatformSettings = _systemSettingRepository.GetValue(SystemSettingKey.WebOrderPlatformSetting, "").ToObjectOrDefault<IEnumerable<PlatformItemData>>() ?? new List<PlatformItemData>();
            platformDeviceMap = new Dictionary<string, List<string>>();
            var switchList = new List<OrderSourceSwitchResultItem>();
            var msg = string.Empty;
            // The switch query runs inside LockForWPF with a message. When that returns true the
            // device map is built; otherwise an alert is shown and the map stays empty, so no tick
            // will prompt.
            if (PosTouch.WaitingWorkerThread.LockForWPF("正在获取平台配置信息".Localize(), () =>
            {
                return productOrderServices.QueryAllOrderSourceSwitch(ref switchList, ref msg);
            }))
            {
                if (switchList != null && switchList.Any())
                {
                    foreach (var item in switchList)
                    {
                        // Entries carrying this device's own name are skipped, so a device never
                        // warns about itself.
                        if (item.clientDeviceNo == PosClientContext.DeviceName) continue;
                        // Only open entries with a source are kept, and device numbers are
                        // de-duplicated. Example: two open MEITUAN_WAIMAI entries from device A
                        // and a closed one from device B give MEITUAN_WAIMAI mapped to [A].
                        if (item.isOpen == 1 && !string.IsNullOrEmpty(item.orderSource))
                        {
                            if (!platformDeviceMap.ContainsKey(item.orderSource))
                            {
                                platformDeviceMap[item.orderSource] = new List<string>();
                            }
                            if (!string.IsNullOrEmpty(item.clientDeviceNo) && !platformDeviceMap[item.orderSource].Contains(item.clientDeviceNo))
                            {
                                platformDeviceMap[item.orderSource].Add(item.clientDeviceNo);
                            }
                        }
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    _messageController.Alert(msg);
                }
                else
                {
                    _messageController.Alert("获取平台配置信息失败".Localize());
                }
            }
            var isShowMeiTuan = displaySetting.IsShowMeiTuan;
            var isShowEle = displaySetting.IsShowEle;
            var isShowEleBe = displaySetting.IsShowEleBe;
            var isShowObbeVan = displaySetting.IsShowObbeVan;
            var isShowObbeVanXSD = displaySetting.IsShowObbeVanXSD;
            var isShowJD = displaySetting.IsShowJD;
            // Clearing first lets a repeated Init rebuild the list instead of appending
            // duplicates.
            this.Platforms.Clear();
            // isWaimaiVersion covers both listed versions while isCommonVersion covers only 专用版.
            var isWaimaiVersion = PosClientContext.IndustryVersion == IndustryVersion.焦作 || PosClientContext.IndustryVersion == IndustryVersion.专用版;
            var isCommonVersion = PosClientContext.IndustryVersion == IndustryVersion.专用版;

            // SELF is always added first; the list order is the display order and also the order
            // sent on confirm.
            AddPlatform("自营", "SELF");
            // On the waimai versions the MEITUAN_WAIMAI and ELEME_WAIMAI entries depend on their
            // display flags; on every other version they are always added.
            if (isWaimaiVersion)
            {
                if (isShowMeiTuan)
                {
                    AddPlatform("美团", "MEITUAN_WAIMAI");
                }
            }
            else
            {
                AddPlatform("美团", "MEITUAN_WAIMAI");
            }
            if (isWaimaiVersion)
            {
                if (isShowEle)
                {
                    AddPlatform("饿了么", "ELEME_WAIMAI");
                }
            }
            else
            {
                AddPlatform("饿了么", "ELEME_WAIMAI");
            }
            // ELEBE_WAIMAI is shown for 专用版 whatever its flag says, and on other versions only
            // when isShowEleBe is set.
            if (isCommonVersion)
            {
                AddPlatform("饿百零售", "ELEBE_WAIMAI");
            }
            else if (isShowEleBe)
            {
                AddPlatform("饿百零售", "ELEBE_WAIMAI");
            }
            if (isShowObbeVan)
            {
                AddPlatform("抖音（随心团）", "OBBEVAN_WAIMAI");
            }
            if (isShowObbeVanXSD)
            {
                AddPlatform("抖音小时达", "OBBEVAN_HOUR");
            }
            if (isShowJD)
            {
                AddPlatform("京东", "JDDJ_MIAOSONG");
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    this.Close();
                });
            }
        }

        void Close()
        {
            if (PlatformSettingWindow != null)
            {
                // DialogResult is set to false on every close through this method, including after
                // a successful save.
                PlatformSettingWindow.DialogResult = false;
                PlatformSettingWindow.Close();
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(SubmitAction);
            }
        }

        void SubmitAction(object obj)
        {
            var productOrderServices = InstanceFactory.Current.GetInstance<IProductOrderServices>();
            // An empty platform list sends nothing and shows an alert instead.
            if (Platforms != null && Platforms.Any())
            {
                // Every platform is sent, on or off, with isOpen 1 for ticked and 0 for unticked.
                SaveProductOrderSourceSwitchRequestModel requestModel = new SaveProductOrderSourceSwitchRequestModel()
                {
                    switchList = Platforms.Select(p => new OrderSourceSwitchItem()
                    {
                        orderSource = p.PropertyName,
                        isOpen = p.IsChecked ? 1 : 0
                    }).ToList()
                };
                var msg = string.Empty;
                if (WaitingWorkerThread.LockForWPF("正在保存平台设置信息".Localize(), () =>
                {
                    return productOrderServices.SaveProductOrderSourceSwitch(requestModel, ref msg);
                }))
                {
                    // Local settings are written only after the server accepts the switches, so a
                    // failed save leaves the previous local choices for the next Init.
                    _systemSettingRepository.Set(SystemSettingKey.WebOrderPlatformSetting, Platforms.Select(T => T.Get()).ToJson());
                    _messageController.Alert("保存平台设置成功！".Localize());
                    this.Close();
                }
                else
                {
                    // The server's message is preferred; a generic failure text is used when none
                    // came back.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        _messageController.Alert(msg);
                    }
                    else
                    {
                        _messageController.Alert("保存平台设置失败".Localize());
                    }
                }
            }
            else
            {
                _messageController.Alert("平台数据异常！".Localize());
            }
        }
    }
}
