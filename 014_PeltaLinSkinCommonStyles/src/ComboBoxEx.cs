/*
 * Builds the extended ComboBox style dictionary on top of the plain ComboBox internals, then loads
 * its own XAML.
 */
namespace PeltaLin.Skin.Common.Styles
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class ComboBoxEx : ResourceDictionary
    {
        public ComboBoxEx()
        {
            // The base ComboBox internals are merged first and the Ex internals second. WPF
            // searches merged dictionaries last-added first, so on a duplicate key the Ex entry
            // wins.
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/ComboBox.Internal.xaml") });
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/ComboBoxEx.Internal.xaml") });
            InitializeComponent();
        }
    }
}
