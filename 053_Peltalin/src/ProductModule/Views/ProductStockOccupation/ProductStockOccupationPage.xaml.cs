/*
 * Code-behind for the product stock occupation page; its constructor only builds the XAML-defined
 * content and adds no logic of its own.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using PeltaLin.ProductModule.ViewModels;
using System.Windows.Forms.Design;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.Domain.Events;
using System.Drawing.Imaging;
using System.Windows.Interop;

namespace PeltaLin.ProductModule.Views.ProductStockOccupation
{
    public partial class ProductStockOccupationPage
    {
        public ProductStockOccupationPage()
        {
            InitializeComponent();
        }
    }
}
