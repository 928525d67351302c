namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// On/off switch.
    /// </summary>
    public class SettingSwitchItemViewModel : SettingItemViewModel<bool>
    {
        public SettingSwitchItemViewModel()
        {
            Type = "Switch";
        }
    }

    /// <summary>
    /// Check box with its own caption.
    /// </summary>
    public class SettingCheckBoxItemViewModel : SettingItemViewModel<bool>
    {
        public SettingCheckBoxItemViewModel()
        {
            Type = "CheckBox";
        }
    }

    /// <summary>
    /// Text input.
    /// </summary>
    public class SettingTextBoxItemViewModel : SettingItemViewModel<string>
    {
        public SettingTextBoxItemViewModel()
        {
            Type = "TextBox";
        }
    }

    /// <summary>
    /// Read-only text.
    /// </summary>
    public class SettingTextBlockItemViewModel : SettingItemViewModel<string>
    {
        public SettingTextBlockItemViewModel()
        {
            Type = "TextBlock";
        }
    }
}
