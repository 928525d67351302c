/*
 * Hosts the message-notice settings page as an ISettingGroup. Init stores the group config and
 * binds its Datas as DataContext. Save hands off to MessageNoticeSettingViewModel.Save when Datas
 * is that type, and otherwise returns a localized failure message.
 */
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;
namespace PeltaLin.SystemModule.Views
{
    /// <summary>
    /// 消息通知设置
    /// </summary>
    public partial class NotificationSettings : UserControl, ISettingGroup
    {
        public NotificationSettings()
        {
            InitializeComponent();
        }
        public SystemSettingGroupConfig GroupConfig { get; set; }
        /// <summary>
        /// Only a settable flag here, and nothing in this class sets it.
        /// </summary>
        public bool IsValueChanged { get; set; }
        public void Init(SystemSettingGroupConfig groupConfig)
        {
            this.GroupConfig = groupConfig;
            this.DataContext = groupConfig.Datas;
        }

        public bool Save(out string msg)
        {
            msg = string.Empty;
            // Init must run first, because until then GroupConfig is null and reading Datas
            // throws.
            PeltaLin.SystemModule.ViewModels.MessageNoticeSettingViewModel settingVM = GroupConfig.Datas as PeltaLin.SystemModule.ViewModels.MessageNoticeSettingViewModel;
            if (settingVM != null)
            {
                return settingVM.Save(out msg);
            }
            else
            {
                msg = "未能保存消息通知设置！".Localize();
                return false;
            }
        }
    }
}
