/*
 * Wraps a dish search view model in a window, creating a new view model when the given one is
 * null. It hands the view model a close callback and binds the product panel to the view model's
 * product selector.
 */
using System;
using System.Windows;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.DishTableSearch
{
    public partial class DishTableSearchWindow : WindowEx
    {

        public DishTableSearchWindow() : this(new DishTableSearchViewModel())
        {
        }

        public DishTableSearchWindow(DishTableSearchViewModel viewModel)
        {
            this.InitializeComponent();
            this.ViewModel = viewModel ?? new DishTableSearchViewModel();
            // Gives the view model a way to close this window, without holding a reference to it.
            this.ViewModel.CloseAction = new Action(this.Close);
            this.DataContext = this.ViewModel;
            // The product panel binds to the selector sub-model instead of inheriting the window's
            // DataContext.
            this.productCenter.DataContext = this.ViewModel.ProductSelector;
        }

        public DishTableSearchViewModel ViewModel { get; private set; }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
