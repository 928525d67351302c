/*
 * Area and table selection control. When loaded, it picks the table item template from the view
 * model's Entry. On every arrange, it resizes the area paging from the available height and
 * returns to page 1.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.ChineseFoodPage.AreaManager;
using System.Windows.Media.Animation;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Converters;
using PeltaLin;
using PeltaLin.Domain;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.AreaSelect
{
    /// <summary>
    /// Interaction logic for AreaTableSelectControl.xaml
    /// </summary>
    public partial class AreaTableSelectControl : System.Windows.Controls.UserControl
    {
        public AreaTableSelectControl()
        {
            InitializeComponent();
            this.Loaded += AreaTableSelectControl_Loaded;
        }

        /// <summary>
        /// Runs on Loaded and uses the DataContext present at that moment. CancelPreOrder selects
        /// PreOrderTableItemTemplate, and every other entry selects DefaultTableItemTemplate. A
        /// DataContext that is not an AreaTableSelectViewModel leaves the XAML template unchanged.
        /// </summary>
        void AreaTableSelectControl_Loaded(object sender, RoutedEventArgs e)
        {

            if (DataContext != null && DataContext is AreaTableSelectViewModel)
            {
                if ((DataContext as AreaTableSelectViewModel).Entry == AreaTableSelectEntry.CancelPreOrder)
                {
                    //取消预约，属于已经预约的
                    tables.ItemTemplate = (DataTemplate)this.Resources["PreOrderTableItemTemplate"];
                }
                else
                {
                    tables.ItemTemplate = (DataTemplate)this.Resources["DefaultTableItemTemplate"];
                }
            }
        }

        /// <summary>
        /// Example: height 400 gives (400-64)/64 = 5.25, truncated to 5 items per page. Height 100
        /// gives 0, so PageSize is kept, but CurrentPageNum still resets to 1. Heights of 64 or
        /// less skip both steps. Because this runs on every arrange pass, the page returns to 1
        /// whenever layout repeats.
        /// </summary>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            #region 修改开始位置时需要设计每页显示个数
            if ((this.DataContext as AreaTableSelectViewModel) != null)
            {
                AreaTableSelectViewModel viewModel = this.DataContext as AreaTableSelectViewModel;

                if (viewModel != null && finalSize.Height - 64 > 0)
                {
                    int pageItemCount = (int)((finalSize.Height - 64) / 64);
                    if (pageItemCount > 0)
                    {
                        viewModel.Areas.PageSize = pageItemCount;
                    }
                    viewModel.Areas.CurrentPageNum = 1;
                }
            }
            #endregion
            return base.ArrangeOverride(finalSize);
        }
    }
}
