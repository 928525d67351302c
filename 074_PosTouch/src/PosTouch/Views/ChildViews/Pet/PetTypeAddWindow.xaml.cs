/*
 * Shows a modal window for adding a pet type, bound to the given PetTypeAddViewModel, and returns
 * the nullable result from ShowDialogEx.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PosTouch.ViewModels.Pet;

namespace PosTouch.Views.ChildViews.Pet
{
    /// <summary>
    /// PetTypeAddWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PetTypeAddWindow : Window
    {
        public PetTypeAddWindow()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(PetTypeAddViewModel petTypeAddViewModel)
        {
            try
            {
                var window = new PetTypeAddWindow();
                window.DataContext = petTypeAddViewModel;
                // The window reference stays on the view model only for the dialog's lifetime,
                // because finally resets it to null whether the dialog returns or throws.
                petTypeAddViewModel.petTypeAddWindow = window;
                return window.ShowDialogEx();
            }
            finally
            {
                petTypeAddViewModel.petTypeAddWindow = null;
            }
        }
    }
}
