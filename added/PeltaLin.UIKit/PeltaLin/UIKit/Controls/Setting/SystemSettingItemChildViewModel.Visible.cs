namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// Whether the editor is shown on its line (an editor beside others on a row, e.g. the search mode
    /// of one search field, hides alone), and whether a line lays its editors out one under the other.
    /// </summary>
    public partial class SystemSettingItemChildViewModel
    {
        private bool _isVisible = true;
        private bool _isVertical;

        public bool IsVisible
        {
            get { return _isVisible; }
            set { RaiseNotifyPropertyChanged(ref _isVisible, value, nameof(IsVisible)); }
        }

        /// <summary>
        /// The editors of the line stand under its caption, one under the other (SetVertical).
        /// </summary>
        public bool IsVertical
        {
            get { return _isVertical; }
            set { RaiseNotifyPropertyChanged(ref _isVertical, value, nameof(IsVertical)); }
        }
    }
}
