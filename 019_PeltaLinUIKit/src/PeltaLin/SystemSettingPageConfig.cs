using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin
{
    /// <summary>
    /// Typed page config that creates its view model and page element on demand.
    /// </summary>
    public class SystemSettingPageConfig<TPage, TViewModel> : SystemSettingPageConfig
        where TViewModel : SettingPageViewModel, new()
        where TPage : FrameworkElement, ISettingPage, new()
        
    {
        /// <summary>
        /// 获取或设置页面数据
        /// </summary>
        public override SettingPageViewModel Datas
        {
            get
            {
                // With no stored view model, a fresh TViewModel is created and stored, so later
                // reads return the same instance.
                if (base.Datas != null) return base.Datas;

                return base.Datas = new TViewModel();
            }
            set
            {
                base.Datas = value;
            }
        }

        /// <summary>
        /// 获取或设置页面元素
        /// </summary>
        public override FrameworkElement Element
        {
            get
            {
                // The "as" cast means a stored element of another type is replaced by a new TPage
                // rather than throwing.
                var pageElement = base.Element as TPage;
                if (pageElement == null)
                {
                    base.Element = pageElement = new TPage();
                }
                // Init runs on every read of Element, not only on creation, so ISettingPage.Init
                // implementations must tolerate repeated calls.
                pageElement.Init(this);

                return pageElement;
            }
            set
            {
                base.Element = value;
            }
        }
    }

    /// <summary>
    /// Untyped page config; holds the page's groups and is what SystemSettingConfig stores and
    /// sorts.
    /// </summary>
    public class SystemSettingPageConfig
    {
        /// <summary>
        /// 获取或设置页面数据
        /// </summary>
        public virtual SettingPageViewModel Datas { get; set; }

        /// <summary>
        /// 获取或设置页面元素
        /// </summary>
        public virtual FrameworkElement Element { get; set; }

        /// <summary>
        /// 获取或设置页面标题
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 获取或设置页面名称
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// 获取选项是否为默认风格
        /// </summary>
        public bool IsDefaultStylePage { get; internal set; }

        /// <summary>
        /// 获取 SortNumber
        /// </summary>
        public int SortNumber { get; internal set; }

        /// <summary>
        /// 设置 SortNumber
        /// </summary>
        /// <param name="num">SortNumber</param>
        /// <returns>当前对象</returns>
        public SystemSettingPageConfig SetSort(int num)
        {
            // Returns this so sorting can be chained onto DefaultStylePage or AddPage.
            SortNumber = num;
            return this;
        }

        /// <summary>
        /// 添加/配置默认风格的系统设置组
        /// </summary>
        /// <param name="caption">组标题</param>
        /// <param name="displayCaption">是否显示组标题</param>
        /// <returns>系统设置组配置对象</returns>
        public SystemSettingGroupConfig DefaultStyleGroup(string caption, bool displayCaption = true)
        {
            // The caption also serves as the group name, so repeating a caption reuses the
            // existing group within this page.
            return DefaultStyleGroup(caption, caption, displayCaption);
        }

        /// <summary>
        /// 添加/配置默认风格的系统设置组
        /// </summary>
        /// <param name="caption">组标题</param>
        /// <param name="groupName">组名称，用于唯一标识组</param>
        /// <param name="displayCaption">是否显示组标题</param>
        /// <returns>系统设置组配置对象</returns>
        public SystemSettingGroupConfig DefaultStyleGroup(string caption, string groupName, bool displayCaption = true)
        {
            // Groups are looked up by name within this page only; the same name on different pages
            // gives separate groups.
            var groupConfig = this.groupConfigs.FirstOrDefault(o => o.GroupName == groupName);
            if (groupConfig == null)
            {
                // The display flag applies only when the group is created; for an existing group
                // displayCaption is ignored.
                var defaultViewModel = new SystemSettingGroupViewModel(caption, displayCaption);
                groupConfig = this.AddGroup<SettingGroupControl, SystemSettingGroupViewModel>(caption, groupName, defaultViewModel);
            }
            // Set on both the new and the reused path, so any returned group is marked default
            // style.
            groupConfig.IsDefaultStyleGroup = true;
            return groupConfig;
        }
        /// <summary>
        /// 添加系统设置页组，组名称等于组标题
        /// </summary>
        /// <typeparam name="TGroupControl">系统设置组类型</typeparam>
        /// <typeparam name="TViewModel">系统设置组数据类型</typeparam>
        /// <param name="caption">组标题</param>
        /// <param name="datas">组数据对象</param>
        /// <returns>系统设置组配置对象</returns>
        public SystemSettingGroupConfig AddGroup<TGroupControl, TViewModel>(string caption, TViewModel datas = null)
            where TGroupControl : FrameworkElement, ISettingGroup, new()
            where TViewModel : SettingGroupViewModel, new()
        {
            return AddGroup<TGroupControl, TViewModel>(caption, caption, datas);
        }

        /// <summary>
        /// 添加系统设置页组
        /// </summary>
        /// <typeparam name="TGroupControl">系统设置组类型</typeparam>
        /// <typeparam name="TViewModel">系统设置组数据类型</typeparam>
        /// <param name="caption">组标题</param>
        /// <param name="groupName">组名称，用于唯一标识组</param>
        /// <param name="datas">组数据对象</param>
        /// <returns>系统设置组配置对象</returns>
        public SystemSettingGroupConfig AddGroup<TGroupControl, TViewModel>(string caption, string groupName, TViewModel datas = null)
            where TGroupControl : FrameworkElement, ISettingGroup, new()
            where TViewModel : SettingGroupViewModel, new()
        {
            return AddGroup<TGroupControl, TViewModel>(caption, groupName, null, datas);
        }

        /// <summary>
        /// 添加系统设置页组，组名称等于组标题
        /// </summary>
        /// <typeparam name="TGroupControl">系统设置组类型</typeparam>
        /// <typeparam name="TViewModel">系统设置组数据类型</typeparam>
        /// <param name="caption">组标题</param>
        /// <param name="groupControl">组实例对象</param>
        /// <param name="datas">组数据对象</param>
        /// <returns>系统设置组配置对象</returns>
        public SystemSettingGroupConfig AddGroup<TGroupControl, TViewModel>(string caption, TGroupControl groupControl, TViewModel datas = null)
            where TGroupControl : FrameworkElement, ISettingGroup, new()
            where TViewModel : SettingGroupViewModel, new()
        {
            return AddGroup<TGroupControl, TViewModel>(caption, caption, groupControl, datas);
        }

        /// <summary>
        /// 添加系统设置页组
        /// </summary>
        /// <typeparam name="TGroupControl">系统设置组类型</typeparam>
        /// <typeparam name="TViewModel">系统设置组数据类型</typeparam>
        /// <param name="caption">组标题</param>
        /// <param name="groupName">组名称，用于唯一标识组</param>
        /// <param name="groupControl">组实例对象</param>
        /// <param name="datas">组数据对象</param>
        /// <returns>系统设置组配置对象</returns>
        public SystemSettingGroupConfig AddGroup<TGroupControl, TViewModel>(string caption, string groupName, TGroupControl groupControl, TViewModel datas = null)
            where TGroupControl : FrameworkElement, ISettingGroup, new()
            where TViewModel : SettingGroupViewModel, new()
        {
            // No duplicate check: a repeated group name adds a second group, which
            // DefaultStyleGroup will not find by name.
            var groupConfig = new SystemSettingGroupConfig<TGroupControl, TViewModel>();
            groupConfig.Caption = caption;
            groupConfig.GroupName = groupName;
            groupConfig.Datas = datas;
            groupConfig.Element = groupControl;

            groupConfigs.Add(groupConfig);
            // An empty view model caption is filled from the group caption; a caption already set
            // on the view model is kept.
            if (datas != null && string.IsNullOrEmpty(datas.Caption))
            {
                datas.Caption = caption;
            }
            if (datas != null)
            {
                // Reads this.Datas, which for a typed page with no stored view model creates and
                // stores one, so the group links to the object the page keeps.
                datas.PageDatas = this.Datas;
                // Only raises the page flag: once any group has a new function the page keeps it,
                // and a later group without one cannot clear it.
                if (this.Datas != null && !this.Datas.HasNewFunction )
                {
                    this.Datas.HasNewFunction = datas.HasNewFunction;
                }
            }

            return groupConfig;
        }

        /// <summary>
        /// 加载组
        /// </summary>
        /// <param name="callback">Callback</param>
        /// <returns>当前对象</returns>
        public SystemSettingPageConfig LoadGroups(Action<SystemSettingPageConfig> callback)
        {
            // Runs the callback immediately and synchronously, so groups are added before
            // LoadGroups returns.
            callback(this);
            return this;
        }

        /// <summary>
        /// 获取配置的组列表
        /// </summary>
        /// <returns>配置的组列表</returns>
        public IEnumerable<ISettingGroup> GetSettingGroups()
        {
            // Only groups whose element has already been read appear, since the typed config
            // records the instance in its Element getter; groups never rendered are skipped.
            return groupConfigs.Select(o => o.GetCurrentSettingGroup()).Where(o => o != null).ToList();
        }

        /// <summary>
        /// 获取配置的组列表
        /// </summary>
        /// <returns>配置的组列表</returns>
        public IEnumerable<SettingGroupViewModel> GetGroupDatas()
        {
            // For typed configs Datas is never null: a group without a stored view model
            // contributes the one its first read created and stored.
            return groupConfigs
                .Select(o => o.Datas)
                .Where(o => o != null)
                .ToList();
        }

        /// <summary>
        /// 清理配置的组列表
        /// </summary>
        public void ClearSettingGroups()
        {
            // Drops the configs only; view models already linked to the page keep their PageDatas
            // reference and the page's HasNewFunction flag is not reset.
            groupConfigs.Clear();
        }

        /// <summary>
        /// 当前配置的组列表
        /// </summary>
        internal readonly List<SystemSettingGroupConfig> groupConfigs = new List<SystemSettingGroupConfig>();
    }
}
