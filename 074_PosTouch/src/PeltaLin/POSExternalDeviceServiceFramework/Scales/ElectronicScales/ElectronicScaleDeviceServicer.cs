/*
 * IElectronicScale is disposable, takes settings through Initialize and reports results through
 * the callback passed to Connect. The share-host contract offers GetWeight and a change event
 * instead. Both return bool results with a message.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales
{
    public interface IElectronicScale : IDisposable
    {
        bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message);

        bool SetNetWeight(out string message);

        bool RestWeight(out string message);

        void Initialize(ElectronicScaleDeviceSettings deviceSettings);
    }

    public interface IElectronicScaleEnableShareHostServices
    {
        bool SetNetWeight(out string message);

        bool RestWeight(out string message);

        ElectronicScaleCallBackResult GetWeight();

        event EventHandler<ElectronicScaleCallBackEventArgs> ElectronicScaleCallBackResultChanged;
    }
}
