/*
 * Builds the ToggleButton style dictionary by merging its internal XAML and then loading its own
 * generated XAML.
 */
namespace PeltaLin.Skin.Common.Styles
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class ToggleButton : ResourceDictionary
    {
        public ToggleButton()
        {
            // This is added ahead of InitializeComponent, so the internal keys are already merged
            // when this dictionary's XAML loads.
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/ToggleButton.Internal.xaml") });
            InitializeComponent();
        }
    }
}
