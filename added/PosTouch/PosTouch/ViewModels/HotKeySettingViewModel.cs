using System;
using System.Linq.Expressions;
using PosTouch.Views;
using PeltaLin.ExtDeviceModule.ViewModels;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The hot key of one product on a barcode scale (HotkeySettingPage/HotkeySettingView): the ext-device
    /// module's hot key setting (030 HotKeySettingViewModel) as a view model of the till's pages.
    /// </summary>
    public class HotKeySettingViewModel : PeltaLin.ExtDeviceModule.ViewModels.HotKeySettingViewModel, IViewModel
    {
        public HotKeySettingViewModel(ProductItemViemModel item) : base(item)
        {
        }

        public IViewLocator ViewLocator { get; set; }

        public string GetPropertyName(Expression<Func<HotKeySettingViewModel, object>> propertySeletor)
        {
            return propertySeletor.GetPropertyNameByExpression();
        }
    }
}
