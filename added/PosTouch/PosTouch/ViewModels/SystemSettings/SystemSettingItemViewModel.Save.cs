using System;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PosTouch.ViewModels.SystemSettings
{
    /// <summary>
    /// The look of a settings row's editor (the border above it and its width).
    /// </summary>
    public class SystemSettingItemStyle
    {
        public System.Windows.Thickness Border { get; set; }

        public int? Width { get; set; }
    }

    /// <summary>
    /// A settings row of a settings project (BaseSettings): the value chosen (SettingValue, the selected choice's
    /// value for a drop-down list) and what saving it writes (the project's save callback, run by
    /// SystemSettingPageViewModel.Save in one unit of work).
    /// </summary>
    public partial class SystemSettingItemViewModel
    {
        private Action<ISqliteUnitOfWork, SystemSettingItemViewModel> onSave;
        private object settingValue;

        /// <summary>
        /// The value of the row: the selected choice's value of a drop-down list, else what the row was given.
        /// </summary>
        public object SettingValue
        {
            get { return SettingType == SettingType.ComboBox && ItemSelected != null ? ItemSelected.Value : settingValue; }
            set
            {
                settingValue = value;
                NotifyPropertyChanged(o => o.SettingValue);
            }
        }

        public SystemSettingItemStyle Style { get; set; }

        /// <summary>
        /// Runs the row's save callback (nothing when it has none).
        /// </summary>
        public void Save(ISqliteUnitOfWork work)
        {
            if (onSave != null)
            {
                onSave(work, this);
            }
        }

        /// <summary>
        /// A drop-down row: the choices, the one selected, the callback that saves it and the one told of each new
        /// choice.
        /// </summary>
        public static SystemSettingItemViewModel CreateComboBox(string title, SourceItem selected, SourceItem[] source,
            Action<ISqliteUnitOfWork, SystemSettingItemViewModel> onSave)
        {
            return CreateComboBox(title, selected, source, onSave, null, null, null, null);
        }

        public static SystemSettingItemViewModel CreateComboBox(string title, SourceItem selected, SourceItem[] source,
            Action<ISqliteUnitOfWork, SystemSettingItemViewModel> onSave, object tag, Action<SystemSettingItemViewModel> onChanged,
            int? inputElementWidth, SystemSettingItemStyle style)
        {
            var item = new SystemSettingItemViewModel
            {
                Title = title,
                SettingType = SettingType.ComboBox,
                SourceItems = source,
                ItemSelected = selected,
                InputElementWidth = inputElementWidth,
                Style = style,
                onSave = onSave
            };
            item.settingValue = tag;
            if (onChanged != null)
            {
                item.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "ItemSelected")
                    {
                        onChanged(item);
                    }
                };
            }
            return item;
        }
    }
}
