/*
 * Code-behind that binds a SelectDayViewModel as DataContext and, once loaded, gives it this
 * window's navigation service; Model must come from the constructor taking a view model.
 */
using PeltaLin.CustomerModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.Views
{
    /// <summary>
    /// SelectDayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectDayWindow : WindowPage
    {
        private SelectDayViewModel Model;

        public SelectDayWindow()
        {
            InitializeComponent();
        }

        public SelectDayWindow(SelectDayViewModel selectDayViewModel)
        {
            InitializeComponent();
            this.Model = selectDayViewModel;
            this.DataContext = Model;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            Model.navigationWindowService = NavigationWindowService;
        }
    }
}
