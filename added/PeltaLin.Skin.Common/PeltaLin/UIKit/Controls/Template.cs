using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Anchor type of UIKit's ComponentResourceKeys (DefaultStyle, DefaultMessageBoxStyles) and the
    /// key of the title-bar-less WindowEx style. It sits in PeltaLin.Skin.Common, so WPF looks the keys
    /// up in this assembly's theme dictionary (Themes/Generic.xaml and the Styles it merges).
    /// </summary>
    public static class Template
    {
        public static ComponentResourceKey WindowEx_NoTitleBarStyle
        {
            get { return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.Template.WindowEx_NoTitleBarStyle"); }
        }
    }
}
