/*
 * Code-behind for a pet detail user control. ViewBinding sets the DataContext only when given a
 * PetDetailViewModel; any other object leaves the existing DataContext unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch.Views.ChildViews.Pet
{
    /// <summary>
    /// PetDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class PetDetailView : UserControl, IWPFView
    {
        public PetDetailView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is ViewModels.Pet.PetDetailViewModel)
                this.DataContext = viewModel;
        }
    }
}
