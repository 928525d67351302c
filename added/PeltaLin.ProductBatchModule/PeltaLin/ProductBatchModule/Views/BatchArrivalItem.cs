using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PeltaLin.ProductBatchModule.Views
{
    /// <summary>
    /// One row of ProductBatchArrival (its ItemTemplate; held in no part): a BatchArrivalItemViewModel
    /// in the page's header columns, with the received and gift quantities editable while the
    /// page's IsEnabled is set.
    /// </summary>
    public class BatchArrivalItem : UserControl
    {
        private static readonly double[] widths = { 120, 80, 70, 85, 70, 80, 80, 80 };

        public BatchArrivalItem()
        {
            var grid = new Grid { Height = 35 };
            foreach (var width in widths)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width) });
            }
            Add(grid, 0, Text("BatchNo", null));
            Add(grid, 1, Input("Quantity"));
            Add(grid, 2, Input("GiftQuantity"));
            Add(grid, 3, Text("ProductionDate", "yyyy-MM-dd"));
            Add(grid, 4, Text("ExpiryDate", "yyyy-MM-dd"));
            Add(grid, 5, Text("UpdateStock", null));
            Add(grid, 6, Text("OrgGiftQuantity", null));
            this.Content = new Border { BorderThickness = new Thickness(0, 0, 0, 1), BorderBrush = System.Windows.Media.Brushes.Gainsboro, Child = grid };
        }

        private static void Add(Grid grid, int column, UIElement element)
        {
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        private static TextBlock Text(string path, string format)
        {
            var text = new TextBlock { Margin = new Thickness(5, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            text.SetBinding(TextBlock.TextProperty, new Binding(path) { StringFormat = format });
            return text;
        }

        private static TextBox Input(string path)
        {
            var box = new TextBox { Margin = new Thickness(5, 4, 5, 4), VerticalContentAlignment = VerticalAlignment.Center };
            box.SetBinding(TextBox.TextProperty, new Binding(path) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // Editable only when the page allows editing the arrival (ProductBatchArrivalViewModel.IsEnabled).
            box.SetBinding(UIElement.IsEnabledProperty, new Binding("DataContext.IsEnabled") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ItemsControl), 1) });
            return box;
        }
    }
}
