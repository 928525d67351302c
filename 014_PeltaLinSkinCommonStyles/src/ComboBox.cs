/*
 * Builds the ComboBox style dictionary by merging the internal ComboBox XAML first and then
 * loading its own generated XAML.
 */
namespace PeltaLin.Skin.Common.Styles
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class ComboBox : ResourceDictionary
    {
        public ComboBox()
        {
            // Adding this ahead of InitializeComponent makes the internal keys reachable while
            // this dictionary's own XAML is parsed.
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/ComboBox.Internal.xaml") });
            InitializeComponent();
        }
    }
}
