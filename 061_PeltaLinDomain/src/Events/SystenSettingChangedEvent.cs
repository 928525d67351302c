/*
 * Announces which settings page, groups and items changed; all three are plain properties that
 * stay null until set.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class SystenSettingChangedEvent : BaseEvent<SystenSettingChangedEventArgs> { }

    public class SystenSettingChangedEventArgs
    {
        public string Page { get; set; }

        public IEnumerable<string> Groups { get; set; }

        public IEnumerable<string> Items { get; set; }
    }
}
