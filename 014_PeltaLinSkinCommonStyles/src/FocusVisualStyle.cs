/*
 * Builds the FocusVisualStyle dictionary only from its generated XAML initializer; no dictionaries
 * are merged in code.
 */
namespace PeltaLin.Skin.Common.Styles
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class FocusVisualStyle : ResourceDictionary
    {
        public FocusVisualStyle()
        {
            InitializeComponent();
        }
    }
}
