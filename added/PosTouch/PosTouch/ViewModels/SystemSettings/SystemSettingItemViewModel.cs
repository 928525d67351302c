using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.SystemSettings
{
    /// <summary>
    /// One row of a settings screen: its title, the kind of editor it shows (SettingType), the choices of a
    /// combo box or check box (SourceItems, ItemSelected), the text of a text or button row (SettingText) and
    /// the command a button row runs (ClickCommand). Used by SettingItemViewDataTemplateSelector,
    /// SettingTemplateSelector, SettingItemButtonView, SettingItemTextView and AppointmentSettingDisplayItem.
    /// </summary>
    public partial class SystemSettingItemViewModel : BaseWinFormViewModel<SystemSettingItemViewModel>
    {
        private string title;
        private string settingText;
        private SourceItem[] sourceItems;
        private SourceItem itemSelected;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                NotifyPropertyChanged(o => o.Title);
            }
        }

        public SettingType SettingType { get; set; }

        public string SettingText
        {
            get { return settingText; }
            set
            {
                settingText = value;
                NotifyPropertyChanged(o => o.SettingText);
            }
        }

        public SourceItem[] SourceItems
        {
            get { return sourceItems; }
            set
            {
                sourceItems = value;
                NotifyPropertyChanged(o => o.SourceItems);
            }
        }

        public SourceItem ItemSelected
        {
            get { return itemSelected; }
            set
            {
                itemSelected = value;
                NotifyPropertyChanged(o => o.ItemSelected);
            }
        }

        /// <summary>
        /// Width of the row's editor; null leaves it to the view.
        /// </summary>
        public int? InputElementWidth { get; set; }

        public IViewCommand ClickCommand { get; set; }
    }
}
