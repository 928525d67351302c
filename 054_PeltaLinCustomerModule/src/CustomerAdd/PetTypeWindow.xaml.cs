/*
 * Code-behind for a pet-type dialog. One button simply closes it, another closes it with a true
 * DialogResult, and a third opens an add-pet-type dialog owned by this window.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// Interaction logic for PetTypeWindow.xaml
    /// </summary>
    public partial class PetTypeWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        public PetTypeWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnAddPetType_Click(object sender, RoutedEventArgs e)
        {
            AddPetTypeViewModel vm = new AddPetTypeViewModel();
            AddPetTypeWindow window = new AddPetTypeWindow { DataContext = vm };
            window.SetOwner(this);
            // Pet types are reloaded only when the child dialog returns true and this window is
            // bound to an AddCustomerPetViewModel. Otherwise nothing is refreshed.
            if (window.ShowDialog() == true && (this.DataContext is AddCustomerPetViewModel))
            {
                (this.DataContext as AddCustomerPetViewModel).InitPetTypeData();
            }
        }
    }
}
