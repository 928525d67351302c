/*
 * Builds the DataGrid style dictionary from three internal style files, merged in order, followed
 * by its own XAML.
 */
namespace PeltaLin.Skin.Common.Styles
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    
    
    public partial class DataGrid : ResourceDictionary
    {
        public DataGrid()
        {
            // On a duplicate key, Style3 overrides Style2 and Style2 overrides Style1, because WPF
            // searches later merged dictionaries first. Keys defined directly in this dictionary's
            // XAML still override all three.
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/DataGrid.Internal.Style1.xaml") });
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/DataGrid.Internal.Style2.xaml") });
            MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/PeltaLin.Skin.Common;component/Styles/DataGrid.Internal.Style3.xaml") });
            InitializeComponent();
        }
    }
}
