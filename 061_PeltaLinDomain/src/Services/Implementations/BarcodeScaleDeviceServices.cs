/*
 * Manages barcode scale devices through objects fetched from ObjectsContainer. GetKey builds the
 * container key that GetDevice uses to find a device driver, and AutoTransferToDevices uses that
 * lookup to send product data to each listed scale. AutoFormatHotkey lays a scale's products out
 * over its hotkey pages. Backup writes the device settings and each device's hotkey data file into
 * two binary files in the Templates folder, and Restore reads them back. A nested binder limits
 * which types those files may contain.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using System.Windows.Forms.VisualStyles;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Keeps no fields; every repository and driver is fetched from ObjectsContainer inside each
    /// call, so instances carry no state between calls.
    /// </summary>
    public class BarcodeScaleDeviceServices : IBarcodeScaleDeviceServices
    {
        /// <summary>
        /// Uses the enum member's name, so a manufacturer member named X becomes the key
        /// BarcodeScaleDeviceX through the string overload.
        /// </summary>
        public string GetKey(BarcodeScaleDeviceManufacturers manufacturers)
        {
            return GetKey(manufacturers.ToString());
        }
       public string GetKey(string deviceId)
        {
            return string.Format("BarcodeScaleDevice{0}", deviceId);
        }
        public IBarcodeScaleDevice GetDevice(ScaleDeviceSetting device)
        {
            var manufacturers = device.DeviceManufacturers;
            // The driver is chosen by manufacturer alone, so every scale from one manufacturer
            // resolves through the same key.
            var key = GetKey(device.DeviceManufacturers);
            return ObjectsContainer.GetObject<IBarcodeScaleDevice>(key);
        }

        /// <summary>
        /// Fills KeyPage pages with products in repository order, one per key location. With 5 key
        /// locations, 3 pages and 12 products, pages 0 and 1 get keys 1 to 5 and page 2 gets keys 1
        /// and 2.
        /// </summary>
        public IEnumerable<HotkeyItem> AutoFormatHotkey(ScaleDeviceSetting device)
        {
            var scalDeviceHotkeySettingRepository = ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>();
            var scaleDeviceHotkeySetting = scalDeviceHotkeySettingRepository.GetHotkeySetting(device.DeviceType);
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var products = productRepository.GetProductForBarcodeScaleDevice(device.Categories);
            var list = new List<HotkeyItem>();
            var keysLocation = scaleDeviceHotkeySetting.GetKeysLocation();
            // The number of key locations on the scale's layout sets how many buttons one page
            // holds.
            var maxButtonCountAPage = keysLocation.Count();
            var produtSortIndex = 0;
            for (var i = 0; i < scaleDeviceHotkeySetting.KeyPage; i++)
            {
                for (var j = 0; j < maxButtonCountAPage; j++)
                {
                    if (produtSortIndex < products.Count)
                    {
                        var product = products[produtSortIndex];
                        // Key is 1-based within its page, ButtonPageIndex is the 0-based page, and
                        // ButtonId is the product's position over all pages, so the last item in
                        // the example above has ButtonId 11.
                        list.Add(new HotkeyItem
                        {
                            Key = j + 1,
                            ButtonPageIndex = i,
                            ButtonId = produtSortIndex,
                            Barcode = product.barcode,
                            PluCode = product.PluCode,
                            ProductName = product.name,
                        });

                        produtSortIndex++;
                    }
                    else
                    {
                        // This leaves only the inner loop; later pages break at once, so the list
                        // ends at the last product. Products beyond KeyPage times keys per page
                        // are left out.
                        break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Each device is handled on its own, and its failures are collected. With no devices it
        /// returns true and an empty msg. If any device failed, it returns false with a fixed
        /// failure message. Otherwise it returns true, and msg holds whatever the last DownloadPLU
        /// call set.
        /// </summary>
        public bool AutoTransferToDevices(out string msg)
        {
            var repository = ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>();
            var devices = repository.GetDevices(true).ToList();
            msg = "";
            if (devices.Count == 0)
                return true;
            var GetTransferFailForBarcodeScaleso = new List<ScaleDeviceSetting>();
            for (int i = 0; i < devices.Count; i++)
            {
                var device = devices[i];
                // TransferState changes only the in-memory object; only successful devices are
                // written back through UpdateDevice.
                device.TransferState = "doing";
                try
                {
                    IBarcodeScaleDeviceServices scaleDeviceSerice = ObjectsContainer.GetObject<IBarcodeScaleDeviceServices>();
                    IBarcodeScaleDevice PC = scaleDeviceSerice.GetDevice(device);
                    IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();

                    // The member-price flag is on only when the user config value equals "1", and
                    // it is passed into the product query.
                    bool DiscountMemberPrice = userConfigRepository.EqualsValue(UserConfigKeys.TSDiscountPrice, "1");
                    var productReponsetory = ObjectsContainer.GetObject<IProductRepository>();
                    var products = productReponsetory.GetProductForBarcodeScaleDevice(device.Categories, null, DiscountMemberPrice); //该处获取需要下发到条码秤中的商品信息
                    var productUnitRepository = ObjectsContainer.GetObject<IProductUnitRepository>();
                    var dict = productUnitRepository.GetAllBaseProductUnit(products.Select(T => T.uid));
                    //接受数据库的商品后，填充商品的产品单位名称信息；
                    string unitName;
                    // Products with no base unit in the dictionary keep their existing
                    // baseUnitName.
                    foreach (var product in products)
                    {
                        if (dict.TryGetValue(product.uid, out unitName))
                            product.baseUnitName = unitName;
                    }
                    // Outside the Fresh industry version the download is tried directly. In Fresh,
                    // the scale's IP must first answer a ping, or the device is marked failed
                    // without a download attempt.
                    if (PosClientContext.IndustryVersion != IndustryVersion.Fresh)
                    {
                        if (!PC.DownloadPLU(device, products, out msg, true))
                        {
                            device.TransferState = "failure";
                            GetTransferFailForBarcodeScaleso.Add(device);
                        }
                        else
                        {
                            device.LastTransferPLUTime = DateTime.Now;
                            device.TransferState = "success";
                            repository.UpdateDevice(device);
                        }
                    }
                    else
                    {
                        Ping ping = new Ping();
                        // An exception from Ping.Send, such as one for an invalid address, reaches
                        // the catch below and marks the device failed.
                        if (ping.Send(device.Ip).Status == IPStatus.Success)
                        {
                            if (!PC.DownloadPLU(device, products, out msg, true))
                            {
                                device.TransferState = "failure";
                                GetTransferFailForBarcodeScaleso.Add(device);
                            }
                            else
                            {
                                device.LastTransferPLUTime = DateTime.Now;
                                device.TransferState = "success";
                                repository.UpdateDevice(device);
                            }
                        }
                        else
                        {
                            device.TransferState = "failure";
                            GetTransferFailForBarcodeScaleso.Add(device);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop moves on, so one faulty scale does not
                    // stop the transfer to the others.
                    LoggerFactory.GetLogger().ErrorAsync("BarcodeScaleDeviceServices-AutoTransferToDevices（EX）：", ex);
                    device.TransferState = "failure";
                    GetTransferFailForBarcodeScaleso.Add(device);
                }
            }
            if (GetTransferFailForBarcodeScaleso.Count > 0)
            {
                msg = "下发传秤时，存在设备失败！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves all devices from GetDevices(false) to one file, then saves the hotkey data file of
        /// each device that has one to a second file.
        /// </summary>
        public void Backup()
        {
            var repository = ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>();
            var devices = repository.GetDevices(false);

            var tmp = Environment.GetFolderPath(Environment.SpecialFolder.Templates) + @"\pospaltouchBarcodeScaleDevice.tmp";
            var serializer = new BinaryFormatter();
            // FileMode.Create replaces any earlier backup at this path.
            using (var fileStream = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                serializer.Serialize(fileStream, devices);
                fileStream.Close();
            }
            var path = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\", "Temp");
            // If the Temp folder next to the executable is missing, only the device file is
            // written.
            if (!Directory.Exists(path)) return;
            var deDict = new Dictionary<string, string>();
            foreach (var item in devices)
            {
                var filepath = Path.Combine(path, string.Format("{0}.hotkeyDatas", item.Uid));
                if (File.Exists(filepath))
                {
                    // The hotkey text is read as UTF-16 (Encoding.Unicode), the same encoding
                    // Restore uses to write it back.
                    deDict[item.Uid] = File.ReadAllText(filepath, Encoding.Unicode);
                }
            }
            // The hotkey backup file is written only when at least one device had a hotkey data
            // file.
            if (deDict.Count <= 0) return;
            tmp = Environment.GetFolderPath(Environment.SpecialFolder.Templates) + @"\pospaltouchBarcodeScaleHotKey.tmp";
            serializer = new BinaryFormatter();
            using (var fileStream = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                serializer.Serialize(fileStream, deDict);
                fileStream.Close();
            }
        }

        /// <summary>
        /// Restores the devices first and the hotkey files second. Each part runs only if its
        /// backup file exists.
        /// </summary>
        public void Restore()
        {
            var tmp = Environment.GetFolderPath(Environment.SpecialFolder.Templates) + @"\pospaltouchBarcodeScaleDevice.tmp";
            if (File.Exists(tmp))
            {
                // The binder rejects any type outside its allowed set, so deserializing a file
                // that holds other types throws SerializationException.
                var deserializer = new BinaryFormatter { Binder = new BackupSerializationBinder() };
                using (var fileStream = new FileStream(tmp, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // If the file holds something other than a device list, the cast gives null
                    // and the repository is left untouched.
                    var devices = deserializer.Deserialize(fileStream)
                        as List<ScaleDeviceSetting>;
                    fileStream.Close();
                    if (devices != null)
                    {
                        var repository = ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>();

                        // All existing devices are deleted before the saved ones are added, so a
                        // restore replaces the device list rather than merging into it.
                        repository.DeleteAllDevice();
                        foreach (var item in devices)
                        {
                            repository.AddDevice(item);
                        }
                    }
                }
            }
            tmp = Environment.GetFolderPath(Environment.SpecialFolder.Templates) + @"\pospaltouchBarcodeScaleHotKey.tmp";
            if (File.Exists(tmp))
            {
                var deserializer = new BinaryFormatter { Binder = new BackupSerializationBinder() };
                using (var fileStream = new FileStream(tmp, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var deDict = deserializer.Deserialize(fileStream)
                        as Dictionary<string, string>;
                    fileStream.Close();
                    if (deDict == null || deDict.Count <= 0) return;
                    var path = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\", "Temp");
                    // The Temp folder is created when missing, unlike in Backup, which skips the
                    // hotkey step in that case.
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                    foreach (var item in deDict)
                    {
                        var filepath = Path.Combine(path, string.Format("{0}.hotkeyDatas", item.Key));
                        // Each entry is written back as Temp\{Uid}.hotkeyDatas, and any existing
                        // file of that name is overwritten.
                        File.WriteAllText(filepath, item.Value, Encoding.Unicode);
                    }
                }
            }
        }

        /// <summary>
        /// Admits only primitives, enums, a few system value types, and types from the PeltaLin,
        /// generic-collection, ObjectModel and System.Drawing namespaces; anything else throws
        /// SerializationException.
        /// </summary>
        private sealed class BackupSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Nullable&lt;&gt; is listed as an open definition because IsAllowed checks the
            /// arguments of a generic type first and then compares its definition.
            /// </summary>
            private static readonly Type[] AllowedSystemTypes =
            {
                typeof(string), typeof(DateTime), typeof(decimal), typeof(Guid), typeof(TimeSpan), typeof(Nullable<>)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError false, a name that cannot be resolved gives null and is
                // rejected by the same exception as a disallowed type.
                var type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName), false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException(string.Format("Type {0} is not allowed in the backup file.", typeName));
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so string[] passes and an array of
                // delegates does not.
                if (type.IsArray) return IsAllowed(type.GetElementType());
                // This runs before the namespace check, so delegate types are rejected even when
                // they come from an allowed namespace.
                if (typeof(Delegate).IsAssignableFrom(type)) return false;
                if (type.IsPrimitive || type.IsEnum) return true;
                if (type.IsGenericType)
                {
                    // For List<ScaleDeviceSetting>, the argument passes through the PeltaLin
                    // namespace check and the definition List<> passes through
                    // System.Collections.Generic. For Dictionary<string, string>, both arguments
                    // match the system type list.
                    if (type.GetGenericArguments().Any(t => !IsAllowed(t))) return false;
                    type = type.GetGenericTypeDefinition();
                }
                if (AllowedSystemTypes.Contains(type)) return true;
                // A type with no namespace becomes an empty string here and matches none of the
                // allowed namespaces.
                var ns = type.Namespace ?? "";
                return ns.StartsWith("PeltaLin.") || ns == "System.Collections.Generic"
                    || ns == "System.Collections.ObjectModel" || ns == "System.Drawing";
            }
        }
    }
}
