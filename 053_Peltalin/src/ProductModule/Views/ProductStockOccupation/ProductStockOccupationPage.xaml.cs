using DevExpress.XtraEditors;
using PeltaLin.Common;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Core;
using PeltaLin.UIKit.ViewBase;
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfDataGrid;
using Newtonsoft.Json;
using PeltaLin.ProductModule.ViewModels;
using System.Windows.Forms.Design;
using PeltaLin.POSExternalDeviceServiceFramework.RFIDModules.ProductStockOccupation;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.ProductModule.ViewModels.RFID;
using PeltaLin.Domain.Events;
using System.Drawing.Imaging;
using System.Windows.Interop;

namespace PeltaLin.ProductModule.Views.ProductStockOccupation
{
    public partial class ProductStockOccupationPage
    {
        /// <summary>
        /// Stock occupation page; the constructor only loads its markup, so whatever it displays
        /// comes from there.
        /// </summary>
        public ProductStockOccupationPage()
        {
            InitializeComponent();
        }
    }
}
