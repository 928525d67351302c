/*
 * Holds one printer's configuration as loaded from a data row, including an optional cloud printer
 * setting parsed from JSON text. GetPrintSize resolves the paper size code and falls back to the
 * user option's kitchen template when the printer has no size of its own. Setting
 * DeviceStatusImage raises PropertyChanged on the UI thread, so bound status images refresh
 * whichever thread assigns them.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Threading;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Threading;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UserPrinter : INotifyPropertyChanged
    {
        /// <summary>
        /// Writing this public field directly bypasses the change notification that the
        /// DeviceStatusImage setter raises.
        /// </summary>
        public Image deviceStatusImage;
        public long UId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string ReserveAddress { get; set; }
        public int PrintType { get; set; }
        /// <summary>
        /// Null means the printer has no size of its own, which leaves GetPrintSize to consult the
        /// user option.
        /// </summary>
        public int? PrintSize { get; set; }

        /// <summary>
        /// 1为80 2为110
        /// </summary>
        /// <returns></returns>
        public int GetPrintSize()
        {
            // A printer-level size wins. Otherwise the user option repository is resolved from the
            // object container on each call, and the kitchen template width maps 80 to 1 and 110
            // to 2.
            if (PrintSize != null) return PrintSize.Value;
            var userOptionRep = ObjectsContainer.GetObject<IUserOptionRepository>();
            var userOption = userOptionRep.Get();
            if (userOption.SelectedKitchenPrinterTemplate == 80)
                return 1;
            else if (userOption.SelectedKitchenPrinterTemplate == 110)
                return 2;
            // Any other template width gives 0, since PrintSize is known to be null here.
            return PrintSize ?? 0;
        }
        /// <summary>
        /// 1为网口打印机，2为WIFI打印机，4为usb打印机 8 共用打印机 ,10支持USB的网络打印机
        /// </summary>
        public int DeviceType { get; set; }
        /// <summary>
        /// 来源于共用打印机（成员店铺打印机）当前打印机的Uid
        /// </summary>
        public long CrossStorePrintNameUId { get; set; }
        /// <summary>
        /// 来源于共用打印机（成员店铺打印机）的名称
        /// </summary>
        public string CrossStorePrintName { get; set; }
        /// <summary>
        /// 出品打印机来源于共用打印机（厨打打印机）的分厨UId，非出品打印机是菜品方案uid
        /// </summary>
        public int ToUserUId { get; set; }
        /// <summary>
        /// 成员店铺名称
        /// </summary>
        public string StoreCompany { get; set; }
        /// <summary>
        /// 展示共享打印机设置名称+店铺名称
        /// </summary>
        public string ShowCrossStorePrintText
        {
            get
            {
                // With a store company, the text is the shared printer name followed by the
                // company in parentheses; for example, "Bar" and "Shop A" give "Bar(Shop A)".
                // Otherwise the name appears alone.
                if (!string.IsNullOrEmpty(StoreCompany))
                {
                    return CrossStorePrintName + "(" + StoreCompany + ")";
                }
                else return CrossStorePrintName;
            }
        }

        /// <summary>
        ///  交接班打印 是否只打印食品原料成本
        /// </summary>
        public bool IsSendMaterialRecipe { get; set; }
        /// <summary>
        /// 出品打印机是否使用小票打印机打印
        /// </summary>
        public bool IsKitchenPrintUseTicketPrintDevice { get; set; }
        /// <summary>
        /// 出品打印机是否检测打印机状态 是的话  打印大票 需要等到检测的结果返回后再判断是否打印
        /// </summary>
        public string IsCheckPrinterState { get; set; }
        /// <summary>
        /// 打印机设备图片状态
        /// </summary>
        public Image DeviceStatusImage
        {
            get
            {
                return deviceStatusImage;
            }
            set
            {
                // The field is set before the notification is queued, so handlers read the new
                // image.
                deviceStatusImage = value;
                // Queued on the UI thread so that the event is raised there whichever thread sets
                // the image. At background priority it waits behind higher-priority UI work.
                ThreadManager.OnUiThread(() =>
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DeviceStatusImage"));
                }, dispatcherPriority: DispatcherPriority.Background);
            }
        }
        /// <summary>
        /// 打印机状态的事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region 分局打印机新加的字段，

        /// <summary>
        /// 分局打印机拉取区域
        /// </summary>  
        public string RestaurantArea { get; set; }
        /// <summary>
        /// 打印类型规则"[{'OrderType':1,'PrintType':1,'Visible':true},{'OrderType':2,'PrintType':1,'Visible':true},{'OrderType':3,'PrintType':1,'Visible':true}]"
        /// </summary>
        public string OrderPrintTypeRule { get; set; }
        /// <summary>
        /// 打印顺序
        /// </summary>
        public int PrintSort { get; set; }


        //是否使用代理
        public bool UseProxy
        {
            get;
            set;
        }

        /// <summary>
        /// 打印模式
        /// </summary>
        public PrintModeEnum PrintMode { get; set; }
        /// <summary>
        /// 驱动打印名
        /// </summary>
        public string DrivePrintName { get; set; }
        /// <summary>
        /// 云打印配置项
        /// </summary>
        public CloudPrint CloudPrint { get; set; }
        /// <summary>
        /// 作为渠道总打印机(只有一个能设置(PrintType == 2)，用于只打印总单（部分产品制作出品）)
        /// </summary>
        public bool IsKitchenTotalPrinter { get; set; }
        /// <summary>
        /// 分局打印类型规则不为空并且打印类型为网络打印机则端口规则为2 否则为1
        /// 1 9100
        /// 2 9200
        /// </summary>
        public string PortTypeRule { get; set; }
        /// <summary>
        /// 是否打印在同一产品时相同的标签分开打印
        /// </summary>
        public int? IsPrintDifTasteInSameProduct { get; set; }
        #endregion

        /// <summary>
        /// CloudPrint is rebuilt from the JSON text in the CloudPrint column, and PrintMode is read
        /// with NetworkPrint passed as its default. UseProxy, IsKitchenTotalPrinter and
        /// DeviceStatusImage are not read from the row, so they keep their defaults.
        /// </summary>
        internal static UserPrinter Create(DataRow row)
        {
            return new UserPrinter
            {
                UId = row.GetValue<long>("uid", 0),
                Name = row.GetValue<string>("name", null),
                PrintType = row.GetValue("printType", 0),
                RestaurantArea = row.GetValue<string>("restaurantArea", null),
                OrderPrintTypeRule = row.GetValue<string>("orderPrintTypeRule", null),
                PrintSize = row.GetNullableValue<int>("printSize"),
                PrintSort = row.GetValue("printSort", 0),
                Address = row.GetValue<string>("address", null),
                DeviceType = row.GetValue("deviceType", 0),
                CrossStorePrintNameUId = row.GetValue("CrossStorePrintNameUId", 0L),
                CrossStorePrintName = row.GetValue<string>("CrossStorePrintName", null),
                ToUserUId = row.GetValue("ToUserUId", 0),
                StoreCompany = row.GetValue<string>("StoreCompany", null),
                IsSendMaterialRecipe = row.GetValue("IsSendMaterialRecipe", false),
                ReserveAddress = row.GetValue<string>("reserveAddress", null),
                IsKitchenPrintUseTicketPrintDevice = row.GetValue("IsKitchenPrintUseTicketPrintDevice", false),
                IsCheckPrinterState = row.GetValue<string>("IsCheckPrinterState", null),
                PrintMode = row.GetValue("PrintMode", PrintModeEnum.NetworkPrint),
                DrivePrintName = row.GetValue<string>("DrivePrintName", null),
                CloudPrint = row.GetValue<string>("CloudPrint", null).ToObject<CloudPrint>(),
                PortTypeRule = row.GetValue<string>("portTypeRule", null),
                IsPrintDifTasteInSameProduct = row.GetNullableValue<int>("isPrintDifTasteInSameProduct"),
            };
        }
    }
}
