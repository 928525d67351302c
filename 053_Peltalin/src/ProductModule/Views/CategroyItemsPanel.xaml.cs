/*
 * Shows the top-level category list. When the list's items change and no group is chosen yet, it
 * selects the first entry so a category starts out selected. The element that raises
 * cGridPanel_Loaded is stored in the CategoryPanel dependency property for bindings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// CategroyItemsPanel.xaml 的交互逻辑
    /// </summary>
    public partial class CategroyItemsPanel : UserControl
    {
        #region construct

        public CategroyItemsPanel()
        {
            InitializeComponent();
            // Only in design mode is the shared Generic.xaml dictionary merged here.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/PeltaLin.ProductModule;component/Views/Controls/Generic.xaml") });
            }

            pCategory.ItemsChanged += this.Category_ItemsChanged;
        }

        #endregion

        #region method

        private void cGridPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Stores the loaded element itself, whatever its type, which is why the property is
            // typed object.
            this.CategoryPanel = sender;
        }

        private void Category_ItemsChanged(object sender, EventArgs e)
        {
            var selector = this.DataContext as ProductCategorySelector;
            // Only the first item is looked at, because the break ends the loop after one pass. A
            // null first entry therefore leaves nothing selected.
            if (selector != null && selector.GroupNodeSelected == null && pCategory.DatasSource != null)
            {
                foreach (GroupNodeViewModel item in pCategory.DatasSource)
                {
                    if (item != null)
                    {
                        item.IsSelected = true;
                    }
                    break;
                }
            }
        }

        #endregion

        #region DependencyProperty

        public static readonly DependencyProperty CategoryPanelProperty = DependencyProperty.Register("CategoryPanel", typeof(object), typeof(CategroyItemsPanel), new PropertyMetadata(null));

        public object CategoryPanel
        {
            get
            {
                return (object)GetValue(CategoryPanelProperty);
            }
            set
            {
                SetValue(CategoryPanelProperty, value);
            }
        }

        #endregion
    }
}
