/*
 * Adds host printing pages to the settings configuration carried by a SystemSettingLoadEventArgs.
 * Register passes the args to three registrars, and each one returns at once unless args.Function
 * equals its own text. A matching registrar creates a default-style page on args.SettingConfig.
 * Inside the page's LoadGroups callback it then adds ranked groups, giving each a localized title
 * plus the raw text. Group contents come from view models built from the args, the group, or both.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 主机设置注册
    /// </summary>
    internal class HostSettingConfigManager
    {
        /// <summary>
        /// Each registrar compares against a different fixed string, so for one event at most one
        /// adds a page, and none does for any other function.
        /// </summary>
        internal static void Register(SystemSettingLoadEventArgs args)
        {
            RegisterTicketPrintSetting(args);
            RegisterKitchenTicketSetting(args);
            RegisterLabelPrintSetting(args);
        }

        /// <summary>
        /// 小票打印设置
        /// </summary>
        /// <param name="args">事件参数</param>
        internal static void RegisterTicketPrintSetting(SystemSettingLoadEventArgs args)
        {
            if (args.Function != "主机小票打印设置")
                return;

            var firstPage = args.SettingConfig
                .DefaultStylePage("小票打印设置".Localize(), "小票打印设置")
                .SetSort(1);

            // SetSort values 1, 2 and 3 rank the connection, printing and list groups on this
            // page.
            firstPage.LoadGroups(page =>
            {
                page.DefaultStyleGroup("连接设置".Localize(), "连接设置", true).SetSort(1).LoadItems(group =>
                {
                    // The callback's only step is building this view model from the event args and
                    // the group.
                    var selectPrinterViewModel = new TicketPrintSettingGroupViewModel(args, group);
                });
                page.DefaultStyleGroup("打印相关".Localize(), "打印相关", true).SetSort(2).LoadItems(group =>
                {
                    // The true flag is specific to this page; the label page's parameter group
                    // uses a different type that takes only the group.
                    var switchesViewModel = new TicketPrintForParameterSettingGroupViewModel(group, true);
                });
                page.AddGroup<TicketPrintListSettingView, TicketPrintListSettingViewModel>("小票打印设置".Localize(), "小票打印设置", new TicketPrintListSettingViewModel(args)).SetSort(3);
            });
        }

        /// <summary>
        /// 厨打设置
        /// </summary>
        /// <param name="args">事件参数</param>
        internal static void RegisterKitchenTicketSetting(SystemSettingLoadEventArgs args)
        {
            if (args.Function != "主机厨打设置")
                return;

            var defaultPage = args.SettingConfig
                .DefaultStylePage("厨打设置".Localize(), "厨打设置");

            defaultPage.LoadGroups(page =>
            {
                // Unlike the other two pages, this one gets no SetSort call and holds a single
                // list group.
                page.AddGroup<KitchenPrintListSettingView, KitchenPrintListSettingViewModel>("厨打设置".Localize(),"厨打设置",new KitchenPrintListSettingViewModel(args)).SetSort(1);
            });
        }

        /// <summary>
        /// 标签价签设置
        /// </summary>
        /// <param name="args">事件参数</param>
        internal static void RegisterLabelPrintSetting(SystemSettingLoadEventArgs args)
        {
            if (args.Function != "主机标签打印设置")
                return;

            var firstPage = args.SettingConfig
                .DefaultStylePage("标签价签设置".Localize(), "标签价签设置")
                .SetSort(1);

            firstPage.LoadGroups(page =>
            {
                page.DefaultStyleGroup("连接设置".Localize(), "连接设置", true).SetSort(1).LoadItems(group =>
                {
                    var selectPrinterViewModel = new LabelPrintGroupViewModel(args, group);
                });
                page.DefaultStyleGroup("打印相关".Localize(), "打印相关", true).SetSort(2).LoadItems(group =>
                {
                    var switchesViewModel = new HostLabelPrintForParamSettingGroupViewModel(group);
                });
            });
        }
    }
}
