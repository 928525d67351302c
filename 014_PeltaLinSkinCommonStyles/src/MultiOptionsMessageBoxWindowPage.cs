/*
 * Builds the multi-option message box page dictionary by merging its internal XAML and then
 * loading its own generated XAML.
 */
namespace PeltaLin.Skin.Common.Styles
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class MultiOptionsMessageBoxWindowPage : ResourceDictionary
    {
        public MultiOptionsMessageBoxWindowPage()
        {
            // This is added ahead of InitializeComponent, so the internal keys are already merged
            // when this dictionary's XAML body is parsed.
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/MultiOptionsMessageBoxWindowPage.Internal.xaml") });
            InitializeComponent();
        }
    }
}
