/*
 * Holds the reading and settings types shared by the scale devices, and a host service that builds
 * one device from settings and connects it in its constructor. Each reading from the device
 * replaces the cached result and raises ElectronicScaleCallBackResultChanged on whatever thread
 * the device calls back on.
 */
using System;
using System.Diagnostics.Contracts;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales
{
    [Serializable]
    public class ElectronicScaleCallBackResult
    {
        public decimal Weight { get; set; }
        public bool IsNetWeight { get; set; }
        public decimal? NetWeight { get; set; }
        public bool IsStable { get; set; }
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }
    [Serializable]
    public class ElectronicScaleDeviceSettings
    {


        /// <summary>
        /// Defaults that apply when the values are not set: port COM2 at 9600 baud.
        /// </summary>
        public string ComPort { get; set; } = "COM2";


        public int BaudRate { get; set; } = 9600;

        public ElectronicScaleDeviceType DeviceType { get; set; }

        public ElectronicScaleDeviceBrand DeviceBrandfacturers { get; private set; }
    }

    public class ElectronicScaleEnableShareHostServices : IElectronicScaleEnableShareHostServices
    {
        IElectronicScale device;
        ElectronicScaleCallBackResult result;

        public ElectronicScaleEnableShareHostServices(ElectronicScaleDeviceSettings settings)
        {

            device = ElectronicScaleDeviceFactory.CreateElectronicScaleDevice(settings);


            string message;

            // GetWeight returns null until the device delivers its first reading through this
            // callback.
            device.Connect(state =>
            {
                result = state;
                ElectronicScaleCallBackResultChanged?.Invoke(this, new ElectronicScaleCallBackEventArgs() { Result = result });

            }, out message);

        }

        public event EventHandler<ElectronicScaleCallBackEventArgs> ElectronicScaleCallBackResultChanged;



        public ElectronicScaleCallBackResult GetWeight()
        {
            return result;
        }

        public bool RestWeight(out string message)
        {


            return device.RestWeight(out message);
        }

        public bool SetNetWeight(out string message)
        {
            return device.SetNetWeight(out message);
        }
    }

    public class ElectronicScaleCallBackEventArgs : EventArgs
    {
        public ElectronicScaleCallBackResult Result { get; set; }
    }

}
