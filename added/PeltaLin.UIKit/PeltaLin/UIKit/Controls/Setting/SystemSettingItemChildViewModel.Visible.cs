namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// Whether the editor is shown on its line (an editor beside others on a row, e.g. the search mode
    /// of one search field, hides alone).
    /// </summary>
    public partial class SystemSettingItemChildViewModel
    {
        private bool _isVisible = true;

        public bool IsVisible
        {
            get { return _isVisible; }
            set { RaiseNotifyPropertyChanged(ref _isVisible, value, nameof(IsVisible)); }
        }
    }
}
