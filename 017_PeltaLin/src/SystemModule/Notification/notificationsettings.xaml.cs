/*
 * WPF settings-group control that shows and saves notification settings. Init must run first: it
 * stores the group config and makes its Datas the DataContext for bindings. Save casts that same
 * Datas to MessageNoticeSettingViewModel and hands off to its Save. Any other type returns false
 * with a localized message.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.Domain.Objects;
using System.Windows.Media.Animation;
using PeltaLin.Domain.Communications;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Validation;

namespace PeltaLin.SystemModule.Notification
{
    /// <summary>
    /// NotificationSettings.xaml 的交互逻辑
    /// </summary>
    public partial class NotificationSettings : UserControl,ISettingGroup
    {
        public NotificationSettings()
        {
            InitializeComponent();
          
        }
        public SystemSettingGroupConfig GroupConfig { get; set; }

        public bool IsValueChanged { get; set; }

        /// <summary>
        /// Datas is used both for binding here and by Save later, so it should be the
        /// MessageNoticeSettingViewModel instance.
        /// </summary>
        public void Init(SystemSettingGroupConfig groupConfig)
        {
            GroupConfig = groupConfig;
            this.DataContext = groupConfig.Datas;
        }

        

        /// <summary>
        /// This requires Init to have run first, since GroupConfig.Datas is read without a null
        /// check on GroupConfig.
        /// </summary>
        public bool Save(out string msg)
        {
            msg = string.Empty;
            var objer = GroupConfig.Datas as MessageNoticeSettingViewModel;
            if (objer != null)
            {
                return objer.Save(out msg);
            }
            msg = "未能保存消息通知设置！".Localize();
            return false;
        }
    }
}
