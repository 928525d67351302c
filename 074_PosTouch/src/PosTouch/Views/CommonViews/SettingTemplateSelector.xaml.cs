/*
 * Chooses how each system setting row is drawn by looking up a data template whose resource key
 * matches the setting's type, searched from the container's resource scope. Items that are not
 * setting view models get no template.
 */
using System.Windows;
using System.Windows.Controls;

using PosTouch.ViewModels.SystemSettings;

namespace PosTouch.Views.CommonViews
{
    public class SettingTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches upward from this element and then the application resources. A
            // missing key throws instead of returning null.
            FrameworkElement element = container as FrameworkElement;
            if (item is SystemSettingItemViewModel)
            {
                SystemSettingItemViewModel setting = item as SystemSettingItemViewModel;
                // Each SettingType maps to the resource of the same name, so MultiSelect loads
                // "MultiSelect". Any other value falls back to the CheckBox template.
                if (setting.SettingType == SettingType.CheckBox)
                    return element.FindResource("CheckBox") as DataTemplate;
                else if (setting.SettingType == SettingType.TextBox)
                    return element.FindResource("TextBox") as DataTemplate;
                else if (setting.SettingType == SettingType.NumberTextBox)
                    return element.FindResource("NumberTextBox") as DataTemplate;
                else if (setting.SettingType == SettingType.ComboBox)
                    return element.FindResource("ComboBox") as DataTemplate;
                else if (setting.SettingType == SettingType.MultiCheckBox)
                    return element.FindResource("MultiCheckBox") as DataTemplate;
                else if (setting.SettingType == SettingType.MultiSelect)
                    return element.FindResource("MultiSelect") as DataTemplate;
                else
                    return element.FindResource("CheckBox") as DataTemplate;
            }
            else
                return null;
        }
    }
}
