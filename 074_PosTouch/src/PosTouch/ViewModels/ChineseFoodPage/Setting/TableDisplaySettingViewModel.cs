/*
 * Builds the eight table-display options shown on a settings page, checks each one against a
 * comma-separated uid string read from the system settings repository, and writes the checked uids
 * back when Confirm is called. The constructor reads the stored string once, and each item's
 * IsSelected is resolved from its own uid. After that, Confirm reads only the items' current
 * IsSelected values, so edits bound to the items are what change the saved string.
 * TableStatusSettingItem is a JSON-mapped pair of a table status and a display flag, and the other
 * two classes here do not use it.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PosTouch.ViewModels.ChineseFoodPage.Setting
{
    public class TableDisplaySettingViewModel : Bindable
    {
        private ObservableCollection<TableDisplaySettingItemViewModel> tableDisplaySettingItems;

        /// <summary>
        /// The second argument "1,2" is the fallback passed to GetValue; the resulting string is
        /// then matched once per option uid.
        /// </summary>
        public TableDisplaySettingViewModel()
        {
            //1,2
            string tableDisplaySettings = ObjectsContainer.GetObject<ISystemSettingRepository>()
                .GetValue(SystemSettingKey.TableDisplaySetting, "1,2");

            // Options are added with uids 1 to 8 in ascending order, and Confirm joins the
            // selected uids in this same order.
            List<TableDisplaySettingItemViewModel> itemViewModels = new List<TableDisplaySettingItemViewModel>();
            itemViewModels.Add(new TableDisplaySettingItemViewModel(1, "开台时间".Localize())
            {
                IsSelected = IsSelected(tableDisplaySettings, 1)
            });
            itemViewModels.Add(new TableDisplaySettingItemViewModel(2, "用餐人数".Localize())
            {
                IsSelected = IsSelected(tableDisplaySettings, 2)
            });
            itemViewModels.Add(new TableDisplaySettingItemViewModel(3, "上菜数量".Localize())
            {
                IsSelected = IsSelected(tableDisplaySettings, 3)
            });
            itemViewModels.Add(new TableDisplaySettingItemViewModel(4, "收取预定金提示".Localize())
            {
                IsSelected = IsSelected(tableDisplaySettings, 4)
            });
            itemViewModels.Add(new TableDisplaySettingItemViewModel(5, "整单备注提示".Localize())
            {
                IsSelected = IsSelected(tableDisplaySettings, 5)
            });
            itemViewModels.Add(new TableDisplaySettingItemViewModel(6, "开台员工".Localize())
            {
                IsSelected = IsSelected(tableDisplaySettings, 6)
            });
            itemViewModels.Add(new TableDisplaySettingItemViewModel(7, "会员等级".Localize())
            {
                IsSelected = IsSelected(tableDisplaySettings, 7)
            });
            itemViewModels.Add(new TableDisplaySettingItemViewModel(8, "整单导购".Localize())
            {
                IsSelected = IsSelected(tableDisplaySettings, 8)
            });

            // The collection is replaced through the property setter, so bound views receive a
            // change notification.
            TableDisplaySettingItems = new ObservableCollection<TableDisplaySettingItemViewModel>(itemViewModels);
        }

        public ObservableCollection<TableDisplaySettingItemViewModel> TableDisplaySettingItems
        {
            get => tableDisplaySettingItems;
            set
            {
                tableDisplaySettingItems = value;

                RaiseNotifyPropertyChanged(nameof(TableDisplaySettingItems));
            }
        }

        /// <summary>
        /// Joins the uids of the checked items with commas. For example, checking options 1, 3 and
        /// 8 saves "1,3,8".
        /// </summary>
        public void Confirm()
        {
            ISystemSettingRepository repo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (TableDisplaySettingItems.Any(T => T.IsSelected))
            {
                repo.Set(
                    SystemSettingKey.TableDisplaySetting,
                    string.Join(",", TableDisplaySettingItems.Where(T => T.IsSelected).Select(t => t.Uid)), "");
            }
            else
            {
                // With nothing checked, "0" is stored instead of an empty string, so this method
                // never writes an empty value.
                repo.Set(SystemSettingKey.TableDisplaySetting, "0", "");
            }
        }

        /// <summary>
        /// The uid is converted to a string because the formatter matches it as text within the
        /// stored setting.
        /// </summary>
        private static bool IsSelected(string tableDisplaySettings, int uid)
        {
            return TableDisplayContentFormatter.IsSelected(tableDisplaySettings, uid.ToString());
        }
    }

    public class TableDisplaySettingItemViewModel : Bindable
    {
        public TableDisplaySettingItemViewModel(int uid, string name)
        {
            Uid = uid;
            Name = name;
        }

        public int Uid { get; set; }

        public string Name { get; set; }

        private bool isSelected;

        /// <summary>
        /// The setter raises a notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }
    }

    public class TableStatusSettingItem
    {
        [JsonProperty("status")]
        public TableStatusType Status { get; set; }

        [JsonProperty("isDisplay")]
        public bool IsDisplay { get; set; }
    }
}
