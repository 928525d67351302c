using System.Windows;
using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// One editor on a settings line. Type names the editor kind ("Switch", "ComboBox", "TextBox",
    /// ...), which ItemChildSelector maps to a template; StyleKey names a style resource for it.
    /// </summary>
    public partial class SystemSettingItemChildViewModel : Bindable
    {
        private bool _isEnabled = true;
        private string _caption;
        private Style _style;

        public string Type { get; protected internal set; }

        public string StyleKey { get; set; }

        /// <summary>
        /// The name code refers to this editor by (e.g. the setting key it stores).
        /// </summary>
        public string Id { get; set; }

        public Style Style
        {
            get { return _style; }
            set { RaiseNotifyPropertyChanged(ref _style, value, nameof(Style)); }
        }

        public string Caption
        {
            get { return _caption; }
            set { RaiseNotifyPropertyChanged(ref _caption, value, nameof(Caption)); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { RaiseNotifyPropertyChanged(ref _isEnabled, value, nameof(IsEnabled)); }
        }

        /// <summary>
        /// The settings line (or row) holding this editor.
        /// </summary>
        public SystemSettingItemViewModel Parent { get; internal set; }

        /// <summary>
        /// Reads the current value.
        /// </summary>
        public virtual void Load()
        {
        }

        public virtual bool IsValueChanged => false;

        public virtual bool Save(out string msg)
        {
            msg = string.Empty;
            return true;
        }
    }
}
