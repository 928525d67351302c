/*
 * Opens a modal pet list window bound to a PetListViewModel, and gives the view model a reference
 * to the window only while the dialog is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PosTouch.ViewModels.Pet;

namespace PosTouch.Views.ChildViews.Pet
{
    /// <summary>
    /// PetListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PetListWindow : Window
    {
        public PetListWindow()
        {
            InitializeComponent();    
        }

        public static bool? ShowDialog(PetListViewModel petListViewModel)
        {
            try
            {
                var window = new PetListWindow();
                window.DataContext = petListViewModel;
                // The view model holds this reference during the dialog, and the finally block
                // clears it even if showing throws, so it never outlives this call.
                petListViewModel.petListWindow = window;
                return window.ShowDialogEx();
            }
            finally
            {
                petListViewModel.petListWindow = null;
            }
        }
    }
}
