using System;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule
{
    /// <summary>
    /// Loading items into a settings group view model that was taken from its group config
    /// (SystemSettingGroupConfig.DefaultStyleGroupViewModel), as the group config's LoadItems does.
    /// </summary>
    public static class SystemSettingGroupLinq
    {
        public static SystemSettingGroupViewModel LoadItems(this SystemSettingGroupViewModel group, Action<SystemSettingGroupViewModel> loader)
        {
            if (group != null && loader != null)
            {
                loader(group);
            }
            return group;
        }
    }
}
