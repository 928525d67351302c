/*
 * Builds in code a header above a list of the group's items, all bound by property name to the
 * DataContext. The header holds the caption, which is hidden when DisplayCaption is false, and any
 * extra header content. Init makes the group config's data the DataContext and loads it, and
 * IsValueChanged and Save pass through to that data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Default settings group: header (caption and extra header content) over the group's items;
    /// initialising it loads the group's values.
    /// </summary>
    public class SettingGroupControl : UserControl, ISettingGroup
    {
        public SettingGroupControl()
        {
            var header = new DockPanel();
            var caption = new TextBlock();
            caption.SetBinding(TextBlock.TextProperty, new Binding(nameof(SettingGroupViewModel.Caption)));
            caption.SetBinding(VisibilityProperty, new Binding(nameof(SettingGroupViewModel.DisplayCaption))
            {
                Converter = new BooleanToVisibilityConverter()
            });
            var headerContent = new ContentControl();
            headerContent.SetBinding(ContentControl.ContentProperty, new Binding(nameof(SystemSettingGroupViewModel.HeaderContent)));
            header.Children.Add(caption);
            header.Children.Add(headerContent);

            var items = new ItemsControl();
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SystemSettingGroupViewModel.Items)));

            var panel = new StackPanel();
            panel.Children.Add(header);
            panel.Children.Add(items);
            Content = panel;
        }

        public SystemSettingGroupConfig GroupConfig { get; private set; }

        public void Init(SystemSettingGroupConfig groupConfig)
        {
            // A second Init with the same config does not reload, so edits not yet saved are kept.
            // A null DataContext lets Init run again.
            if (GroupConfig == groupConfig && DataContext != null)
            {
                return;
            }
            GroupConfig = groupConfig;
            var datas = groupConfig?.Datas;
            // Only data that is a SystemSettingGroupViewModel is loaded; any other group data is
            // shown as it is.
            DataContext = datas;
            (datas as SystemSettingGroupViewModel)?.Load();
        }

        public bool IsValueChanged => GroupConfig?.Datas?.IsValueChanged ?? false;

        public bool Save(out string msg)
        {
            msg = string.Empty;
            // Without data there is nothing to save, so Save reports success with an empty
            // message.
            return GroupConfig?.Datas == null || GroupConfig.Datas.Save(out msg);
        }
    }
}
