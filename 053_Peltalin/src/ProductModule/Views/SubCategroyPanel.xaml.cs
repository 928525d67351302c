/*
 * A sub-category panel whose code only loads its markup and, in design mode only, merges the
 * shared Generic.xaml control styles so the designer can render it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// SubCategroyPanel.xaml 的交互逻辑
    /// </summary>
    public partial class SubCategroyPanel : UserControl
    {
        #region construct

        public SubCategroyPanel()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/PeltaLin.ProductModule;component/Views/Controls/Generic.xaml") });
            }
        }

        #endregion
    }
}
