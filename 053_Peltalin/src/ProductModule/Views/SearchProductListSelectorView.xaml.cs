/*
 * Provides a product search control whose ItemTemplate and ItemTemplateSelector dependency
 * properties both default to null. Pressing Enter in the keyword box writes its text to the
 * Keyword of the SearchProductSelector held as DataContext, and a button handler passes the same
 * box to ScreenKeyboard.Show.
 */
namespace PeltaLin.ProductModule.Views
{
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using PeltaLin.ProductModule.Views.Controls;
    using PeltaLin.UIKit.Controls;

    public partial class SearchProductListSelectorView: UserControl
    {
         
        public SearchProductListSelectorView()
        {
            InitializeComponent();
          
        }
              
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(SearchProductListSelectorView),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ItemTemplateSelectorProperty =
            DependencyProperty.Register("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(SearchProductListSelectorView),
            new FrameworkPropertyMetadata(null));

        public DataTemplateSelector ItemTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty);
            }
            set
            {
                SetValue(ItemTemplateSelectorProperty, value);
            }
        }

        public DataTemplate ItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(ItemTemplateProperty);
            }
            set
            {
                SetValue(ItemTemplateProperty, value);
            }
        }

        private void txtKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers a search, so typing alone leaves the model unchanged.
            if (e.Key == Key.Enter)
            {
                // A null or empty box returns early, so Keyword keeps its previous value rather
                // than being cleared.
                if (string.IsNullOrEmpty(this.txtKeyword.Text))
                {
                    return;
                }
                SearchProductSelector vModel = this.DataContext as SearchProductSelector;

                // The keyword reaches the model only through this assignment, since the
                // TextChanged handler below is empty.
                vModel.Keyword = this.txtKeyword.Text;
            }
        }
        private void txtKeyword_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private void tbtnKeyboard_Click(object sender, RoutedEventArgs e)
        {
            ScreenKeyboard.Show(this.txtKeyword);
        }
    }
}
