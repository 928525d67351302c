using System;
using System.Windows;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// Adds a pet type (opened by PetTypeWindow's add button over an AddPetTypeViewModel); a true dialog
    /// result tells the picker the type was added and its list is to be reloaded.
    /// </summary>
    public partial class AddPetTypeWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        public AddPetTypeWindow()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as AddPetTypeViewModel;
            if (vm == null)
            {
                return;
            }
            string msg;
            if (vm.AddPetType(out msg))
            {
                this.DialogResult = true;
                this.Close();
            }
            else if (!string.IsNullOrEmpty(msg))
            {
                this.Toast.Show(msg, TimeSpan.FromSeconds(3));
            }
        }
    }
}
