/*
 * Picks a WPF data template for a settings item by mapping the item's Type string to a fixed
 * resource key, then looking that key up from the container. Before the template is returned, it
 * also resolves the item's StyleKey into a Style and stores it on the item. The base selector's
 * result is used when the container is not a FrameworkElement, the item is not a
 * SystemSettingItemChildViewModel, or Type matches no known name.
 */
using PeltaLin.UIKit.Controls.Setting;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 模板选择器
    /// </summary>
    public class ItemChildSelector : DataTemplateSelector
    {
        /// <summary>
        /// 选择模板
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches upward from the container and then the application resources,
            // so every btp template must be reachable from where the item is shown.
            var ele = container as FrameworkElement;
            if (ele != null)
            {
                var data = item as SystemSettingItemChildViewModel;
                if (data != null)
                {
                    // The Style is set even when the template later falls back, and FindResource
                    // throws if StyleKey names no resource.
                    if (!string.IsNullOrEmpty(data.StyleKey))
                        data.Style = ele.FindResource(data.StyleKey) as Style;

                    string templateKey = string.Empty;
                    // Matching is exact and case-sensitive: "Switch" gives "btpSwitch", while
                    // "switch" or null leaves templateKey empty.
                    switch (data.Type)
                    {
                        case "ComboBox":
                            templateKey = "btpComboBox";
                            break;
                        case "Button":
                            templateKey = "btpButton";
                            break;
                        case "Switch":
                            templateKey = "btpSwitch";
                            break;
                        case "TextBox":
                            templateKey = "btpTextBox";
                            break;
                        case "PasswordBox":
                            templateKey = "btpPasswordBox";
                            break;
                        case "TextBlock":
                            templateKey = "btpTextBlock";
                            break;
                        case "NavigationButton":
                            templateKey = "btpNavigationButton";
                            break;
                        case "RadioButton":
                            templateKey = "btpRadioButton";
                            break;
                        case "CheckBox":
                            templateKey = "btpCheckBox";
                            break;
                        case "Row":
                            templateKey = "btpRow";
                            break;
                    }

                    if (!string.IsNullOrEmpty(templateKey))
                        return ele.FindResource(templateKey) as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
