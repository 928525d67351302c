/*
 * Builds the ButtonGroup style dictionary by merging the shared internal button-group XAML into it
 * and then loading its own XAML.
 */
namespace PeltaLin.Skin.Common.Styles
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class ButtonGroup : ResourceDictionary
    {
        public ButtonGroup()
        {
            // This is merged before InitializeComponent, so its keys are already in this
            // dictionary's merged set while the XAML body loads.
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/ButtonGroup.Internal.xaml") });
            InitializeComponent();
        }
    }
}
