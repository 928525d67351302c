/*
 * The two pages build read-only WPF grids in code rather than XAML, and each binds to its own view
 * model. Column headers are localized against SeparablePageLayout.ModuleName. Both pages wrap
 * their content in SeparablePageLayout.WithCloseButton, which gives them the same fixed-size frame
 * with a back button that closes the window.
 */
using Peltalin.ProductSeparableModule.ViewModels;
using PeltaLin;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Peltalin.ProductSeparableModule
{
    /// <summary>
    /// 分割记录 page, written for ViewController.OpenQuerySeparableLogsView (held in no part): the
    /// last month's split records, each row opening its detail through ShowDetailCommand.
    /// </summary>
    public class SeparableLogsPage : WindowPage
    {
        public SeparableLogsPage(SeparableLogsViewModel model)
        {
            this.DataContext = model;
            // Columns are declared explicitly, so a row property appears only where a column names
            // it.
            var grid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, CanUserAddRows = false };
            grid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SeparableLogItems"));
            // Each column binds by name to a property of the row item in SeparableLogItems, so
            // renaming a row property leaves the column blank without any compile error.
            grid.Columns.Add(new DataGridTextColumn { Header = "商品".Localize(SeparablePageLayout.ModuleName), Binding = new Binding("productName") });
            grid.Columns.Add(new DataGridTextColumn { Header = "分割数量".Localize(SeparablePageLayout.ModuleName), Binding = new Binding("UseQuantity") });
            grid.Columns.Add(new DataGridTextColumn { Header = "单位".Localize(SeparablePageLayout.ModuleName), Binding = new Binding("BaseUnitName") });
            grid.Columns.Add(new DataGridTextColumn { Header = "收银员".Localize(SeparablePageLayout.ModuleName), Binding = new Binding("CashierString") });
            grid.Columns.Add(new DataGridTextColumn { Header = "时间".Localize(SeparablePageLayout.ModuleName), Binding = new Binding("SeperateDatatime") });
            // The detail button is built through a factory so that every row gets its own button.
            // Its Command binds against the row item, not the page model, so ShowDetailCommand
            // must be defined on each row view model.
            var detail = new FrameworkElementFactory(typeof(Button));
            detail.SetValue(ContentControl.ContentProperty, "详情".Localize(SeparablePageLayout.ModuleName));
            detail.SetBinding(Button.CommandProperty, new Binding("ShowDetailCommand"));
            grid.Columns.Add(new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = detail } });
            this.Content = SeparablePageLayout.WithCloseButton(grid, () => this.CloseWindow());
        }
    }

    /// <summary>
    /// 分割详情 page, written for ViewController.OpenQuerySeparableDetailLogsView (held in no part):
    /// the finished products one split produced.
    /// </summary>
    public class SeparableDetailLogsPage : WindowPage
    {
        public SeparableDetailLogsPage(SeparableDetailLogsViewModel model)
        {
            this.DataContext = model;
            var grid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, CanUserAddRows = false };
            grid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DetailItemViewModels"));
            grid.Columns.Add(new DataGridTextColumn { Header = "商品".Localize(SeparablePageLayout.ModuleName), Binding = new Binding("ProductName") });
            grid.Columns.Add(new DataGridTextColumn { Header = "数量".Localize(SeparablePageLayout.ModuleName), Binding = new Binding("Quantity") });
            grid.Columns.Add(new DataGridTextColumn { Header = "单位".Localize(SeparablePageLayout.ModuleName), Binding = new Binding("BaseUnitName") });
            // The title binds to TitleString on the page's model, which it reaches through the
            // inherited DataContext.
            var title = new TextBlock { Margin = new Thickness(10) };
            title.SetBinding(TextBlock.TextProperty, new Binding("TitleString"));
            var panel = new DockPanel();
            // The title is added first and docked at the top; the grid, added last, fills the
            // remaining space because LastChildFill defaults to true.
            DockPanel.SetDock(title, Dock.Top);
            panel.Children.Add(title);
            panel.Children.Add(grid);
            this.Content = SeparablePageLayout.WithCloseButton(panel, () => this.CloseWindow());
        }
    }

    internal static class SeparablePageLayout
    {
        internal const string ModuleName = "Peltalin.ProductSeparableModule";

        /// <summary>
        /// The back button is added before the body so that it docks at the bottom, and the body,
        /// as the last child, fills the rest of the 800 by 520 panel.
        /// </summary>
        internal static UIElement WithCloseButton(UIElement body, System.Action close)
        {
            var back = new Button { Content = "返回".Localize(SeparablePageLayout.ModuleName), Margin = new Thickness(8), MinWidth = 100, HorizontalAlignment = HorizontalAlignment.Right };
            // The click runs whatever close action the page passed in; both pages pass
            // CloseWindow.
            back.Click += (s, e) => close();
            var root = new DockPanel { Width = 800, Height = 520 };
            DockPanel.SetDock(back, Dock.Bottom);
            root.Children.Add(back);
            root.Children.Add(body);
            return root;
        }
    }
}
