/*
 * Code-behind for the add-pet-type user control. ViewBinding sets the DataContext only when given
 * a PetTypeAddViewModel, and any other object keeps the previous context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PosTouch.ViewModels.Pet;

namespace PosTouch.Views.ChildViews.Pet
{
    /// <summary>
    /// PetTypeAddView.xaml 的交互逻辑
    /// </summary>
    public partial class PetTypeAddView : UserControl,IWPFView
    {
        public PetTypeAddView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is PetTypeAddViewModel)
                this.DataContext = viewModel;
        }

    }
}
