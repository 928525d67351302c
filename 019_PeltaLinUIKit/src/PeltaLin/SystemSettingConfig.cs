/*
 * Keeps the list of settings-page configurations and hands them out in display order.
 * DefaultStylePage looks a page up by name and, if none exists, registers a SettingPage backed by
 * a new SettingPageViewModel, then marks the result as default style. Every AddPage overload
 * funnels into the four-argument one, which builds a typed SystemSettingPageConfig, links a
 * supplied view model back to it and appends it. Only DefaultStylePage reuses an entry by name.
 * AddPage appends on every call.
 */
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin
{
    /// <summary>
    /// 系统设置的主配置
    /// </summary>
    public class SystemSettingConfig
    {
        /// <summary>
        /// 添加/配置默认风格的系统设置页
        /// </summary>
        /// <param name="caption">页面标题</param>
        /// <returns>系统设置页配置对象</returns>
        public SystemSettingPageConfig DefaultStylePage(string caption)
        {
            // The caption doubles as the page name, so two calls with the same caption return one
            // shared config.
            return DefaultStylePage(caption, caption);
        }

        /// <summary>
        /// 添加/配置默认风格的系统设置页
        /// </summary>
        /// <param name="caption">页面标题</param>
        /// <param name="pageName">页面名称，用于唯一标识页面</param>
        /// <returns>系统设置页配置对象</returns>
        public SystemSettingPageConfig DefaultStylePage(string caption, string pageName)
        {
            // The first entry with this name wins, even one registered earlier through AddPage
            // with other page or view-model types.
            var pageConfig = this.pageConfigs.FirstOrDefault(o => o.PageName == pageName);
            if (pageConfig == null)
            {
                var defaultViewModel = new SettingPageViewModel(caption);
                // No page instance is passed, so the typed config's Element getter creates the
                // SettingPage on first read.
                pageConfig = this.AddPage<SettingPage, SettingPageViewModel>(caption, pageName, defaultViewModel);
            }
            // The flag is set on a reused config too, whatever types it was registered with.
            pageConfig.IsDefaultStylePage = true;
            return pageConfig;
        }

        /// <summary>
        /// 添加系统设置页，页面名称等于页面标题
        /// </summary>
        /// <typeparam name="TPage">系统设置页类型</typeparam>
        /// <typeparam name="TViewModel">系统设置页数据类型</typeparam>
        /// <param name="caption">页面标题</param>
        /// <param name="datas">页面数据对象</param>
        /// <returns>系统设置页配置对象</returns>
        public SystemSettingPageConfig AddPage<TPage, TViewModel>(string caption, TViewModel datas = null)
            where TViewModel : SettingPageViewModel, new()
            where TPage : FrameworkElement, ISettingPage, new()
        {
            return AddPage<TPage, TViewModel>(caption, caption, datas);
        }

        /// <summary>
        /// 添加系统设置页
        /// </summary>
        /// <typeparam name="TPage">系统设置页类型</typeparam>
        /// <typeparam name="TViewModel">系统设置页数据类型</typeparam>
        /// <param name="caption">页面标题</param>
        /// <param name="pageName">页面名称，用于唯一标识页面</param>
        /// <param name="datas">页面数据对象</param>
        /// <returns>系统设置页配置对象</returns>
        public SystemSettingPageConfig AddPage<TPage, TViewModel>(string caption, string pageName, TViewModel datas = null)
            where TViewModel : SettingPageViewModel, new()
            where TPage : FrameworkElement, ISettingPage, new()
        {
            // A null element is fine here because the typed config's Element getter creates a
            // TPage on first read.
            return AddPage<TPage, TViewModel>(caption, pageName, null, datas);
        }

        /// <summary>
        /// 添加系统设置页，页面名称等于页面标题
        /// </summary>
        /// <typeparam name="TPage">系统设置页类型</typeparam>
        /// <typeparam name="TViewModel">系统设置页数据类型</typeparam>
        /// <param name="caption">页面标题</param>
        /// <param name="page">页面实例对象</param>
        /// <param name="datas">页面数据对象</param>
        /// <returns>系统设置页配置对象</returns>
        public SystemSettingPageConfig AddPage<TPage, TViewModel>(string caption, TPage page, TViewModel datas = null)
            where TViewModel : SettingPageViewModel, new()
            where TPage : FrameworkElement, ISettingPage, new()
        {
            return AddPage<TPage, TViewModel>(caption, caption, page, datas);
        }

        /// <summary>
        /// 添加系统设置页
        /// </summary>
        /// <typeparam name="TPage">系统设置页类型</typeparam>
        /// <typeparam name="TViewModel">系统设置页数据类型</typeparam>
        /// <param name="caption">页面标题</param>
        /// <param name="pageName">页面名称，用于唯一标识页面</param>
        /// <param name="page">页面实例对象</param>
        /// <param name="datas">页面数据对象</param>
        /// <returns>系统设置页配置对象</returns>
        public SystemSettingPageConfig AddPage<TPage, TViewModel>(string caption, string pageName, TPage page, TViewModel datas = null)
            where TViewModel : SettingPageViewModel, new()
            where TPage : FrameworkElement, ISettingPage, new()
        {
            var pageConfig = new SystemSettingPageConfig<TPage, TViewModel>();
            pageConfig.PageName = pageName;
            pageConfig.Caption = caption;
            // A null view model stays null here; the typed config's Datas getter creates a
            // TViewModel on first read.
            pageConfig.Datas = datas;
            pageConfig.Element = page;
            if (datas != null)
            {
                // Only a caller-supplied view model gets this back-link; one created later by the
                // Datas getter is not linked here.
                datas.PageConfig = pageConfig;
            }

            // The list keeps insertion order and does no name check, which is the tie-break
            // GetPageConfigs relies on.
            this.pageConfigs.Add(pageConfig);
            return pageConfig;
        }

        /// <summary>
        /// 获取所有的系统设置页配置对象
        /// </summary>
        /// <returns>所有的系统设置页配置对象</returns>
        public IEnumerable<SystemSettingPageConfig> GetPageConfigs()
        {
            // OrderBy is stable, so pages with equal SortNumber keep insertion order: pages A(0),
            // B(5), C(0) come back as A, C, B. ToList returns a snapshot, so later additions do
            // not show in it.
            return this.pageConfigs.OrderBy(o => o.SortNumber).ToList();
        }

        /// <summary>
        /// 保存系统设置页配置对象列表
        /// </summary>
        internal readonly List<SystemSettingPageConfig> pageConfigs = new List<SystemSettingPageConfig>();
    }
}
