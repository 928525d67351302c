/*
 * Group-level setting handler with an Init taking a SystemSettingGroupConfig and a GroupConfig
 * getter.
 */
using System.Xml.Schema;
using System.Windows;
using System.Windows.Markup;

namespace PeltaLin.UIKit.Controls
{
    public interface ISettingGroup : ISettingHandler
    {
        SystemSettingGroupConfig GroupConfig { get; }

        void Init(SystemSettingGroupConfig groupConfig);
    }
}
