/*
 * Code-behind for the quick product list: it hands its view model to the DataContext and switches
 * the list's items panel between a plain wrap layout and a sortable one.
 */
using PeltaLin.WPFControls;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views {
    /// <summary>
    /// SpeedProductView.xaml
    /// </summary>
    public partial class SpeedProductView : UserControl, IWPFView {
        #region 排序

        public static readonly DependencyProperty EnableSortProperty =
            DependencyProperty.RegisterAttached("EnableSort", typeof(bool), typeof(SpeedProductView), new FrameworkPropertyMetadata(false));

        public SpeedProductView() {
            InitializeComponent();
            // Assigning through the CLR property runs the setter's panel swap, so the list starts
            // on a WrapPanel.
            EnableSort = false;
        }

        // 是否允许排序
        public bool EnableSort {
            get { return (bool)GetValue(EnableSortProperty); }
            set {
                SetValue(EnableSortProperty, value);

                // The panel swap lives only in this setter; setting EnableSortProperty through
                // SetValue, a style or a binding changes the value without replacing pList's
                // panel.
                if (value) {
                    pList.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(MoveSortablePanel)));
                } else {
                    pList.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            EnableSort = true;
        }

        #endregion

        #region IWPFView

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel) {
            this.DataContext = viewModel;
        }

        #endregion
    }
}
