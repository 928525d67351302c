/*
 * Bindable description of one system-setting entry for the editor bar: a SystemSettingKey, an
 * EqualsValue defaulting to "1", a DefaultValue defaulting to an empty string, and a Caption. Each
 * setter stores the value and raises a change notification under the property's own name, so
 * bindings refresh on every assignment, including one that assigns an unchanged value.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.ViewModels
{
    public class ShoppingcartEditorBarSettingItemViewModel:Bindable
    {
        private SystemSettingKey settingKey;
        public SystemSettingKey SettingKey
        {
            get { return settingKey; }
            set
            {
                settingKey = value;
                this.RaiseNotifyPropertyChanged("SettingKey");
            }
        }
        /// <summary>
        /// 相等的值
        /// </summary>
        private string equalsValue = "1";
        /// <summary>
        /// 相等的值
        /// </summary>
        public string EqualsValue
        {
            get { return equalsValue; }
            set
            {
                equalsValue = value;
                this.RaiseNotifyPropertyChanged("EqualsValue");
            }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        private string defaultVale = "";

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue
        {
            get { return defaultVale; }
            set
            {
                defaultVale = value;
                this.RaiseNotifyPropertyChanged("DefaultValue");
            }
        }

        private string caption;
        /// <summary>
        /// 展示名字
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                this.RaiseNotifyPropertyChanged("Caption");
            }
        }
    }
}
