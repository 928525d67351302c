/*
 * Backs a settings screen that chooses which table-status filters are shown, storing the choices
 * as a JSON list under the TableStatusSettings system setting. Stored lists are read either into
 * editable item view models (through the constructor) or as plain setting items (through
 * GetTableStatusSettings). Both paths pass through NormalizeSettings, so a returned list holds
 * each known status exactly once. Unreadable or empty data falls back to defaults in which every
 * status is shown except ToBePaid. The All entry cannot be edited: its stored flag is ignored on
 * load and replaced by the default on save.
 */
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PosTouch.ViewModels.ChineseFoodPage.Setting
{
    public class TableStatusSettingViewModel : Bindable
    {
        private ObservableCollection<TableStatusSettingItemViewModel> items;

        public TableStatusSettingViewModel()
        {
            LoadDatas();
        }

        /// <summary>
        /// Invalid JSON is swallowed and treated like a missing setting, which leads to the
        /// defaults.
        /// </summary>
        private void LoadDatas()
        {
            var json = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.TableStatusSettings, string.Empty);
            List<TableStatusSettingItem> settingItems = null;
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    settingItems = JsonConvert.DeserializeObject<List<TableStatusSettingItem>>(json);
                }
                catch
                {
                    settingItems = null;
                }
            }

            var viewModels = NormalizeSettings(settingItems)
                .Select(CreateViewModelItem)
                .Where(item => item != null)
                .ToList();

            Items = new ObservableCollection<TableStatusSettingItemViewModel>(viewModels);
        }

        /// <summary>
        /// Defaults list statuses in GetAllStatuses order, with All first.
        /// </summary>
        private static List<TableStatusSettingItem> GetDefaultSettings()
        {
            var defaultSettings = new List<TableStatusSettingItem>();
            foreach (var status in GetAllStatuses())
            {
                defaultSettings.Add(CreateSettingItem(status, GetDefaultDisplayValue(status)));
            }
            return defaultSettings;
        }

        /// <summary>
        /// The single list of known statuses: it limits which stored entries survive normalization
        /// and which are appended when missing. A new array is built on each call.
        /// </summary>
        private static TableStatusType[] GetAllStatuses()
        {
            return new[]
            {
                TableStatusType.All,
                TableStatusType.Idle,
                TableStatusType.Opened,
                TableStatusType.Ordered,
                TableStatusType.PreSettled,
                TableStatusType.ToBePaid,
                TableStatusType.ToBeCleared,
                TableStatusType.SelfService
            };
        }

        private static TableStatusSettingItemViewModel CreateViewModelItem(TableStatusSettingItem settingItem)
        {
            if (settingItem == null)
            {
                return null;
            }

            // The stored flag is checked again here, so All is shown even if the JSON says
            // otherwise.
            return new TableStatusSettingItemViewModel(settingItem.Status, GetStatusCaption(settingItem.Status), CanEditStatus(settingItem.Status))
            {
                IsDisplay = GetStoredDisplayValue(settingItem)
            };
        }

        private static TableStatusSettingItem CreateSettingItem(TableStatusType status, bool isDisplay)
        {
            return new TableStatusSettingItem
            {
                Status = status,
                IsDisplay = isDisplay
            };
        }

        /// <summary>
        /// Keeps the stored order, dropping unknown statuses and later duplicates so the first
        /// entry for a status wins, then appends each missing status with its default. Example:
        /// stored [Idle false, Idle true, Opened true] gives Idle false, Opened true, then All
        /// true, Ordered true, PreSettled true, ToBePaid false, ToBeCleared true, SelfService true.
        /// </summary>
        private static List<TableStatusSettingItem> NormalizeSettings(List<TableStatusSettingItem> settingItems)
        {
            var sourceItems = settingItems ?? new List<TableStatusSettingItem>();
            // An empty stored list yields the defaults, not an empty screen.
            if (sourceItems.Count == 0)
            {
                return GetDefaultSettings();
            }

            var normalizedItems = new List<TableStatusSettingItem>();
            foreach (var sourceItem in sourceItems)
            {
                if (!GetAllStatuses().Contains(sourceItem.Status))
                {
                    continue;
                }

                if (normalizedItems.Any(item => item.Status == sourceItem.Status))
                {
                    continue;
                }

                normalizedItems.Add(CreateSettingItem(sourceItem.Status, GetStoredDisplayValue(sourceItem)));
            }

            foreach (var status in GetAllStatuses())
            {
                if (normalizedItems.Any(item => item.Status == status))
                {
                    continue;
                }

                normalizedItems.Add(CreateSettingItem(status, GetDefaultDisplayValue(status)));
            }

            return normalizedItems;
        }

        private static bool GetStoredDisplayValue(TableStatusSettingItem settingItem)
        {
            if (settingItem == null)
            {
                return false;
            }

            // Only editable statuses keep their stored flag; All always gets its default, which is
            // true.
            return CanEditStatus(settingItem.Status) ? settingItem.IsDisplay : GetDefaultDisplayValue(settingItem.Status);
        }

        private static bool GetDefaultDisplayValue(TableStatusType status)
        {
            // ToBePaid is the only status hidden by default.
            return status != TableStatusType.ToBePaid;
        }

        private static bool CanEditStatus(TableStatusType status)
        {
            // All is the only status the user cannot toggle.
            return status != TableStatusType.All;
        }

        /// <summary>
        /// Unknown values get an empty caption.
        /// </summary>
        public static string GetStatusCaption(TableStatusType status)
        {
            switch (status)
            {
                case TableStatusType.All:
                    return "全部".Localize();
                case TableStatusType.Idle:
                    return "空闲".Localize();
                case TableStatusType.Opened:
                    return "已开台".Localize();
                case TableStatusType.Ordered:
                    return "已落单".Localize();
                case TableStatusType.PreSettled:
                    return "已预结".Localize();
                case TableStatusType.ToBePaid:
                    return "待付款".Localize();
                case TableStatusType.ToBeCleared:
                    return "待清台".Localize();
                case TableStatusType.SelfService:
                    return "自助单".Localize();
                default:
                    return string.Empty;
            }
        }

        public ObservableCollection<TableStatusSettingItemViewModel> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaiseNotifyPropertyChanged("Items");
            }
        }

        public void Confirm()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Items are written in their current order, and a non-editable item's flag is replaced
            // by its default, so the stored JSON never hides All.
            var json = JsonConvert.SerializeObject(Items.Select(item => new TableStatusSettingItem
            {
                Status = item.Status,
                IsDisplay = item.CanEdit ? item.IsDisplay : GetDefaultDisplayValue(item.Status)
            }).ToList());

            systemSettingRepository.Set(SystemSettingKey.TableStatusSettings, json, "");
        }

        /// <summary>
        /// Returns the defaults for an empty setting, invalid JSON, a null or empty list, or any
        /// exception thrown while normalizing, since NormalizeSettings runs inside the try.
        /// </summary>
        public static List<TableStatusSettingItem> GetTableStatusSettings()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var json = systemSettingRepository.GetValue(SystemSettingKey.TableStatusSettings, string.Empty);

            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    var settings = JsonConvert.DeserializeObject<List<TableStatusSettingItem>>(json);
                    if (settings != null && settings.Count > 0)
                    {
                        return NormalizeSettings(settings);
                    }
                }
                catch
                {
                }
            }

            return GetDefaultSettings();
        }

        /// <summary>
        /// Opened, Ordered and ToBePaid all map to TableInStatus.Ordered, so this value alone
        /// cannot tell those three apart; unrecognised values map to AllStatus, the same as All.
        /// </summary>
        public static PeltaLin.Domain.Objects.TableInStatus ConvertToTableInStatus(TableStatusType statusType)
        {
            switch (statusType)
            {
                case TableStatusType.All:
                    return PeltaLin.Domain.Objects.TableInStatus.AllStatus;
                case TableStatusType.Idle:
                    return PeltaLin.Domain.Objects.TableInStatus.Normal;
                case TableStatusType.Opened:
                    return PeltaLin.Domain.Objects.TableInStatus.Ordered;
                case TableStatusType.Ordered:
                    return PeltaLin.Domain.Objects.TableInStatus.Ordered;
                case TableStatusType.PreSettled:
                    return PeltaLin.Domain.Objects.TableInStatus.PreOrderTicketPrinted;
                case TableStatusType.ToBePaid:
                    return PeltaLin.Domain.Objects.TableInStatus.Ordered;
                case TableStatusType.ToBeCleared:
                    return PeltaLin.Domain.Objects.TableInStatus.ToBeCleared;
                case TableStatusType.SelfService:
                    return PeltaLin.Domain.Objects.TableInStatus.SelfOrder;
                default:
                    return PeltaLin.Domain.Objects.TableInStatus.AllStatus;
            }
        }

        public static bool IsSelfServiceStatus(TableStatusType statusType)
        {
            return statusType == TableStatusType.SelfService;
        }
    }

    /// <summary>
    /// One row of the settings list. Status and Caption are set by the constructor, CanEdit cannot
    /// change afterwards, and IsDisplay raises a notification on every assignment, even when the
    /// value is unchanged.
    /// </summary>
    public class TableStatusSettingItemViewModel : Bindable
    {
        /// <summary>
        /// Starts as true until the loader assigns the normalized stored value.
        /// </summary>
        private bool isDisplay = true;

        public TableStatusSettingItemViewModel(TableStatusType status, string caption, bool canEdit)
        {
            Status = status;
            Caption = caption;
            CanEdit = canEdit;
        }

        public TableStatusType Status { get; set; }

        public string Caption { get; set; }

        public bool CanEdit { get; private set; }

        public bool IsDisplay
        {
            get { return isDisplay; }
            set
            {
                isDisplay = value;
                RaiseNotifyPropertyChanged("IsDisplay");
            }
        }
    }
}
