/*
 * Registers a logger and card-reader factories with the shared instance factory, then loads
 * plugins. It also answers host commands that read or write a card number. For each command it
 * deserializes a JSON device setting and gets a reader from CardDeviceFactory. It then calls the
 * reader and returns the result and the reader's error message joined by "&%".
 */
using System;
using System.Linq;
using System.Text;
using PeltaLin.Core.Hosting;
using PeltaLin.PluginManage;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ReadNumberCommand : IHostCommand, IHostInitializer
    {
        /// <summary>
        /// 加载所有读卡设备
        /// </summary>
        public void InitializeHost()
        {
            // The logger is mapped once with a null key. The card devices below are each mapped
            // under a distinct string key.
            InstanceFactory.Current.MapDelegate<Core.ILogger>(() => new Log4NetWrapper(), null, true);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new WinsCardDevice(), GetCardDeviceKey(CardDeviceType.None), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWIC_32CardDevice(), GetCardDeviceKey(CardDeviceType.MWIC32), false);
            // Several device types resolve to the same reader class. Only the key built from the
            // enum member differs between them.
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWIC_32CardDevice(), GetCardDeviceKey(CardDeviceType.MWIC64), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWIC_32CardDevice(), GetCardDeviceKey(CardDeviceType.MWICSmalllau), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWIC_32MTCardDevice(), GetCardDeviceKey(CardDeviceType.MWIC32MT), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWRF_32CardDevice(), GetCardDeviceKey(CardDeviceType.MWRF64), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWRF_32CardDevice(), GetCardDeviceKey(CardDeviceType.MWRF32), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new DCT6_ICCardDevice(), GetCardDeviceKey(CardDeviceType.DCT6_IC), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWIC_32CardDevice(), GetCardDeviceKey(CardDeviceType._14443A_SmallLau), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWIC_32CardDevice(), GetCardDeviceKey(CardDeviceType._14443A_Normal), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWIC_32CardDevice(), GetCardDeviceKey(CardDeviceType.SmallLauCard), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWIC_32MTCardDevice(), GetCardDeviceKey(CardDeviceType.MTSmallLauCard), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWRF_32CardDevice(), GetCardDeviceKey(CardDeviceType.RFSmallLauCard), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new MWRF_32CardDevice(), GetCardDeviceKey(CardDeviceType.RFNormalCard), false);
            InstanceFactory.Current.MapDelegate<ICardDevice>(() => new ZiXiCardDevice(), GetCardDeviceKey(CardDeviceType.ZiXiQRCode), false);


             // Plugins load only after all built-in mappings are in place.
             PluginManager.Current.LoadPlugins();
        }


        private string GetCardDeviceKey(CardDeviceType cardDeviceType)
        {
            // The key is the enum member name with a fixed prefix. For example,
            // CardDeviceType.MWIC32 gives "CardDeviceMWIC32".
            return "CardDevice" + cardDeviceType.ToString();
        }



        /// <summary>
        /// 处理命令并返回执行结果
        /// </summary>
        public string ProcessCommand(string method, string argument)
        {
            // The match is exact and case-sensitive, so "readnumber" falls through to the empty
            // result at the end. A null method throws here.
            if (method.Equals("ReadNumber"))
            {
                var deviceSetting = JsonHelper.ToObject<CardDeviceSetting>(argument);

                string errorMsg = "";
                StringBuilder _r_str = new StringBuilder();

                // The using block disposes the reader on both the early return and the normal
                // path.
                using (var reader = CardDeviceFactory.CreateCardDevice(deviceSetting))
                {
                    // With no reader, the result starts directly with "&%". The caller therefore
                    // sees an empty value part followed by the load-failure message.
                    if (reader == null)
                    {
                        errorMsg = "加载读卡器失败！";
                        _r_str.Append("&%");
                        _r_str.Append(errorMsg);
                        return _r_str.ToString();
                    }

                    // The reader fills errorMsg through the out parameter. That message is
                    // appended after the separator below.
                    _r_str.Append(reader.ReadNumber(out errorMsg, deviceSetting));
                }
                // The result format is value, then "&%", then message. For example, a read
                // returning "123" with an empty message gives "123&%".
                _r_str.Append("&%");
                _r_str.Append(errorMsg);

                return _r_str.ToString();
            }
            if (method.Equals("WriteNumber"))
            {
                var deviceSetting = JsonHelper.ToObject<WriteCardDeviceSetting>(argument);

                string errorMsg = "";
                StringBuilder _r_str = new StringBuilder();

                using (var reader = CardDeviceFactory.CreateCardDevice(deviceSetting as CardDeviceSetting))
                {
                    if (reader == null)
                    {
                        errorMsg = "加载读卡器失败！";
                        _r_str.Append("&%");
                        _r_str.Append(errorMsg);
                        return _r_str.ToString();
                    }
                    // This is set to 1 before the write, overriding any value that came from the
                    // JSON argument.
                    deviceSetting.ErrorCardIDReadType = 1;
                    // The boolean write result becomes "1" or "0". A successful write with an
                    // empty message therefore returns "1&%".
                    _r_str.Append(reader.WriteNumber(out errorMsg, deviceSetting, deviceSetting.CardNumber) ? "1" : "0"); 
                }
                _r_str.Append("&%");
                _r_str.Append(errorMsg);

                return _r_str.ToString();
            }
            // An unrecognized method returns an empty string with no "&%" separator.
            return "";
        }
    }
}
