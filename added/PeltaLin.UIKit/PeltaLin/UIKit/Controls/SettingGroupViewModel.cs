using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Data of one group of settings on a settings page.
    /// </summary>
    public class SettingGroupViewModel : Bindable, ISettingHandler
    {
        private string _caption;
        private bool _displayCaption = true;
        private bool _hasNewFunction;

        public string Caption
        {
            get { return _caption; }
            set { RaiseNotifyPropertyChanged(ref _caption, value, nameof(Caption)); }
        }

        /// <summary>
        /// Whether the group shows its caption as a header.
        /// </summary>
        public bool DisplayCaption
        {
            get { return _displayCaption; }
            set { RaiseNotifyPropertyChanged(ref _displayCaption, value, nameof(DisplayCaption)); }
        }

        public bool HasNewFunction
        {
            get { return _hasNewFunction; }
            set { RaiseNotifyPropertyChanged(ref _hasNewFunction, value, nameof(HasNewFunction)); }
        }

        /// <summary>
        /// The data of the page the group is on.
        /// </summary>
        public SettingPageViewModel PageDatas { get; set; }

        public virtual bool IsValueChanged => false;

        public virtual bool Save(out string msg)
        {
            msg = string.Empty;
            return true;
        }
    }
}
