using System.Linq;
using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Data of one settings page: its caption and its groups (through PageConfig). Saving saves
    /// the groups in order and stops at the first that fails.
    /// </summary>
    public class SettingPageViewModel : Bindable, ISettingHandler
    {
        private string _caption;
        private bool _hasNewFunction;

        public SettingPageViewModel()
        {
        }

        public SettingPageViewModel(string caption)
        {
            _caption = caption;
        }

        public string Caption
        {
            get { return _caption; }
            set { RaiseNotifyPropertyChanged(ref _caption, value, nameof(Caption)); }
        }

        /// <summary>
        /// True when a group of the page holds a newly added function (shown as a mark).
        /// </summary>
        public bool HasNewFunction
        {
            get { return _hasNewFunction; }
            set { RaiseNotifyPropertyChanged(ref _hasNewFunction, value, nameof(HasNewFunction)); }
        }

        /// <summary>
        /// The configuration of the page this data belongs to.
        /// </summary>
        public SystemSettingPageConfig PageConfig { get; set; }

        public virtual bool IsValueChanged
        {
            get { return PageConfig != null && PageConfig.GetGroupDatas().Any(o => o.IsValueChanged); }
        }

        public virtual bool Save(out string msg)
        {
            msg = string.Empty;
            if (PageConfig == null)
            {
                return true;
            }
            foreach (var group in PageConfig.GetGroupDatas())
            {
                if (!group.Save(out msg))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
