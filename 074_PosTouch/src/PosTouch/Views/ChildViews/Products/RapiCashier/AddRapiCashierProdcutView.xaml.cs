/*
 * Code-behind for a WPF user control that receives its view model through ViewBinding and makes it
 * the DataContext, so the XAML bindings resolve against that model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Products;

namespace PosTouch.Views.ChildViews.Products.RapiCashier
{
    public partial class AddRapiCashierProdcutView : UserControl, IWPFView
    {
        AddRapiCashierProdcutViewModel tempViewModel;
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public AddRapiCashierProdcutView()
        {
            InitializeComponent();
        }

        public void ViewBinding(Object viewModel)
        {
            // A null or differently typed model is ignored, and the previous DataContext stays in
            // place.
            if (viewModel == null) return;

            if (viewModel is AddRapiCashierProdcutViewModel)
            {
                tempViewModel = viewModel as AddRapiCashierProdcutViewModel;
                this.DataContext = tempViewModel;
            }
        }
    }
}
