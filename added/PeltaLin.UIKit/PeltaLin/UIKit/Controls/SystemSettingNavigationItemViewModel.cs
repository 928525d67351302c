using System;
using System.Linq;
using System.Windows;
using PeltaLin.UIKit.Controls.Setting;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// A settings line that leads to a page of its own (AddNavigationItem): LoadGroups fills that
    /// page's groups, NavigationButton puts the button on the line that opens it. The page's groups
    /// are read with the line and saved with it (the page shows them, the outer page saves them).
    /// </summary>
    public class SystemSettingNavigationItemViewModel : SystemSettingItemViewModel
    {
        public SystemSettingNavigationItemViewModel(string caption, string pageName)
            : base(caption, pageName)
        {
            var datas = new SettingPageViewModel(caption);
            PageConfig = new SystemSettingPageConfig<SettingPage, SettingPageViewModel>
            {
                Caption = caption,
                PageName = pageName,
                Datas = datas,
                IsDefaultStylePage = true
            };
            datas.PageConfig = PageConfig;
        }

        /// <summary>
        /// The page this line leads to.
        /// </summary>
        public SystemSettingPageConfig PageConfig { get; }

        /// <summary>
        /// Adds the groups of the page now through loader.
        /// </summary>
        public SystemSettingNavigationItemViewModel LoadGroups(Action<SystemSettingPageConfig> loader)
        {
            PageConfig.LoadGroups(loader);
            return this;
        }

        /// <summary>
        /// Builds the children of this line now through loader.
        /// </summary>
        public SystemSettingNavigationItemViewModel LoadChildren(Action<SystemSettingNavigationItemViewModel> loader)
        {
            loader?.Invoke(this);
            return this;
        }

        /// <summary>
        /// The button on the line that opens the page.
        /// </summary>
        public SettingNavigationButtonItemViewModel NavigationButton(string caption)
        {
            var child = new SettingNavigationButtonItemViewModel(caption, OpenPage) { Parent = this };
            Children.Add(child);
            return child;
        }

        /// <summary>
        /// Shows the page in a dialog over the window of the settings.
        /// </summary>
        public void OpenPage()
        {
            var window = new Window
            {
                Title = PageConfig.Caption,
                Content = PageConfig.Element,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(o => o.IsActive)
            };
            window.ShowDialog();
            window.Content = null;
        }

        public override void Load()
        {
            base.Load();
            foreach (var group in PageConfig.GetGroupDatas().OfType<SystemSettingGroupViewModel>())
            {
                group.Load();
            }
        }

        public override bool IsValueChanged => base.IsValueChanged || PageConfig.Datas.IsValueChanged;

        public override bool Save(out string msg)
        {
            return base.Save(out msg) && PageConfig.Datas.Save(out msg);
        }
    }
}
