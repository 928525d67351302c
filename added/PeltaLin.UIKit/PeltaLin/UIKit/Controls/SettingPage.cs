/*
 * Builds a scrollable stack of group elements for one settings page. Init clears the panel each
 * time, makes the page data the DataContext, and adds the groups' elements by ascending
 * SortNumber. Save goes only to the page data.
 */
using System.Linq;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Default settings page: shows the elements of the page's groups one under the other, with
    /// the page data as DataContext; saving saves the page data.
    /// </summary>
    public class SettingPage : UserControl, ISettingPage
    {
        private readonly StackPanel _groupPanel = new StackPanel();

        public SettingPage()
        {
            Content = new ScrollViewer
            {
                Content = _groupPanel,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
        }

        public SystemSettingPageConfig PageConfig { get; private set; }

        public void Init(SystemSettingPageConfig pageConfig)
        {
            PageConfig = pageConfig;
            DataContext = pageConfig?.Datas;
            _groupPanel.Children.Clear();
            if (pageConfig == null)
            {
                return;
            }
            foreach (var groupConfig in pageConfig.groupConfigs.OrderBy(o => o.SortNumber))
            {
                var element = groupConfig.Element;
                // Null elements and elements already in another parent are skipped, because a WPF
                // element can have only one parent. Clearing first detaches the elements added by
                // an earlier Init, so they pass this check again.
                if (element != null && element.Parent == null)
                {
                    _groupPanel.Children.Add(element);
                }
            }
        }

        public bool IsValueChanged => PageConfig?.Datas?.IsValueChanged ?? false;

        public bool Save(out string msg)
        {
            msg = string.Empty;
            return PageConfig?.Datas == null || PageConfig.Datas.Save(out msg);
        }
    }
}
