using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 系统设置配置集合
    /// </summary>
    public class SystemSettingConfig
    {
        public static SystemSettingConfig Instance { get; set; } = new SystemSettingConfig();
        internal readonly List<SystemSettingPageConfig> pageConfigs = new List<SystemSettingPageConfig>();

        public SystemSettingPageConfig Page(string caption)
        {
            var config = pageConfigs.FirstOrDefault(o => o.Caption == caption);
            // A page is rebuilt when it is missing, has no element, or its element has no view
            // model; a missing page is appended, otherwise the existing entry gets the new element
            // and keeps its groups.
            if (config == null || config.Element == null || config.Element.DataContext == null)
            {
                var view = new SystemSettingPage();
                var vm = new SystemSettingPageViewModel();
                view.DataContext = vm;
                // The new element always gets a SystemSettingPageViewModel as its DataContext, so
                // GetViewModel on this config never returns null.
                if (config == null)
                    config = AddPage(caption, view);
                else
                    config.Element = view;
            }
            return config;
        }
        /// <summary>
        /// 添加一个页面配置
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="element">类型是 SettingPage ，数据类型是 SettingPageViewModel</param>
        /// <returns></returns>
        public SystemSettingPageConfig AddPage(string caption, FrameworkElement element)
        {
            var config = new SystemSettingPageConfig();
            config.Caption = caption;
            config.Element = element;
            // Captions are not checked for duplicates; adding the same caption twice keeps both
            // entries, and lookups by caption see only the first.
            pageConfigs.Add(config);
            return config;
        }
    }

    /// <summary>
    /// 页面配置
    /// </summary>
    public class SystemSettingPageConfig
    {
        internal readonly List<SystemSettingGroupConfig> groupConfigs = new List<SystemSettingGroupConfig>();

        /// <summary>
        /// 设置界面元素
        /// <para>类型是 SettingPage ，数据类型是 SettingPageViewModel</para>
        /// </summary>
        public FrameworkElement Element { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; set; }

        public SystemSettingPageViewModel GetViewModel()
        {
            // Returns null when there is no element, no DataContext, or a DataContext of another
            // type.
            return this.Element?.DataContext as SystemSettingPageViewModel;
        }

        public SystemSettingGroupConfig AddGroup(string caption, FrameworkElement element)
        {
            var config = new SystemSettingGroupConfig();
            config.Caption = caption;
            config.Element = element;
            groupConfigs.Add(config);
            return config;
        }
    }

    public class SystemSettingGroupConfig
    {
        /// <summary>
        /// 设置界面元素
        /// <para>类型是 SettingGroup ，数据类型是 SettingGroupViewModel</para>
        /// </summary>
        public FrameworkElement Element { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; set; }
    }

    /// <summary>
    /// 系统设置页面VM
    /// </summary>
    public class SystemSettingPageViewModel : SettingPageViewModel, ISettingHandler
    {
        public List<SettingGroupViewModel> Groups { get; private set; } = new List<SettingGroupViewModel>();

        public override bool Save(out string msg)
        {
            // Groups are saved in list order and saving stops at the first failure, so later
            // groups are left unsaved and msg holds that group's message.
            foreach (var group in Groups)
            {
                if (!group.Save(out msg))
                {
                    return false;
                }
            }
            // An empty group list counts as success with an empty message.
            msg = string.Empty;
            return true;
        }

        public SettingGroupViewModel FindGroup(string caption)
        {
            return Groups.FirstOrDefault(o => o.Caption == caption);
        }
    }

    //保存动作
    public delegate bool SaveAction(object obj, out string msg);
}
