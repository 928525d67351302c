using System;
using System.Linq.Expressions;
using PosTouch.Views;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The barcode scale transfer of the till's settings (TransferScaleSettingsPage and its device and product
    /// views): the ext-device module's scale transfer (030 TransferScaleViewModel: devices, category tree,
    /// products, hot keys, PLU download) as a view model of the till's pages.
    /// </summary>
    public class TransferScaleViewModel : PeltaLin.ExtDeviceModule.ViewModels.TransferScaleViewModel, IViewModel
    {
        public TransferScaleViewModel()
        {
        }

        public TransferScaleViewModel(ScaleDeviceSetting setting, IntPtr appHandle) : base(setting, appHandle)
        {
        }

        public IViewLocator ViewLocator { get; set; }

        public string GetPropertyName(Expression<Func<TransferScaleViewModel, object>> propertySeletor)
        {
            return propertySeletor.GetPropertyNameByExpression();
        }
    }
}
