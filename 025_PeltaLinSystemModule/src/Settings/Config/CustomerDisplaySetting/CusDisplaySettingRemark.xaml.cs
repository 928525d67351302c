/*
 * A code-behind StackPanel whose constructor loads its XAML layout through InitializeComponent and
 * adds no behaviour of its own.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.SystemModule.Settings.Config.CustomerDisplaySetting
{
    /// <summary>
    /// CusDisplaySettingRemark.xaml 的交互逻辑
    /// </summary>
    public partial class CusDisplaySettingRemark : StackPanel
    {
        public CusDisplaySettingRemark()
        {
            InitializeComponent();
        }
    }
}
