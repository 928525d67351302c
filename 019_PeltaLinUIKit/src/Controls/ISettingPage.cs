/*
 * Page-level setting handler with an Init taking a SystemSettingPageConfig and a PageConfig
 * getter.
 */
using System.Xml.Schema;
using System.Windows.Markup;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public interface ISettingPage : ISettingHandler
    {
        SystemSettingPageConfig PageConfig { get; }

        void Init(SystemSettingPageConfig pageConfig);
    }
}
