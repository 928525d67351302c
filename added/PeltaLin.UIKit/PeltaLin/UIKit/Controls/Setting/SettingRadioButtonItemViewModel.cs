using System.Linq;

namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// Radio button: turning it on turns off the radio buttons of the same GroupName on its line.
    /// </summary>
    public class SettingRadioButtonItemViewModel : SettingItemViewModel<bool>
    {
        public SettingRadioButtonItemViewModel()
        {
            Type = "RadioButton";
        }

        public string GroupName { get; set; }

        protected override void OnValueChanged(bool newValue, bool oldValue)
        {
            base.OnValueChanged(newValue, oldValue);
            if (!newValue || Parent == null)
            {
                return;
            }
            foreach (var other in Parent.Children.OfType<SettingRadioButtonItemViewModel>().ToList())
            {
                if (other != this && other.GroupName == GroupName)
                {
                    other.Value = false;
                }
            }
        }
    }
}
