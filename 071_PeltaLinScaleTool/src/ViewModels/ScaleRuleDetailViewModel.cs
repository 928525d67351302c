/*
 * Backs the detail view of one scale rule. The constructor copies the scale's address, starts a
 * ping of the device and a check for the brand's device library, then loads the rule's products
 * into AllProducts. When the library is missing, a background thread downloads it while
 * DownloadStatus reports the outcome. RefreshCurrentGrid cuts Products from AllProducts whenever
 * the page index or page size changes. ReturnToMain hands control back through the callback given
 * at construction.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.ScaleTool.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.ScaleTool.ViewModels
{
    public class ScaleRuleDetailViewModel : Bindable
    {
        private Action ReturnAction;

        public ScaleRuleItemViewModel ItemViewModel { get; set; }

        private int downloadStatus;
        /// <summary>
        /// 0 下载中 1 下载完成 2 下载失败
        /// </summary>
        public int DownloadStatus
        {
            get { return downloadStatus; }
            set
            {
                downloadStatus = value;
                RaiseNotifyPropertyChanged("DownloadStatus");
            }
        }

        private bool devicePingSuccess;
        public bool DevicePingSuccess
        {
            get { return devicePingSuccess; }
            set
            {
                devicePingSuccess = value;
                RaiseNotifyPropertyChanged("DevicePingSuccess");
            }
        }

        BarcodeScaleDeviceManufacturers ScaleDeviceManufacturers { get; set; }

        /// <summary>
        /// Maps a page-size mode to rows per page; the same keys appear with labels in
        /// PageCurrCountModes.
        /// </summary>
        Dictionary<int, int> pageCurrCountModes = new Dictionary<int, int>()
        {
            {0,20},
            {1,50},
            {2,100}
        };

        public Dictionary<int, string> PageCurrCountModes { get; set; } = new Dictionary<int, string>();

        private int selectPageCountMode;
        public int SelectPageCountMode
        {
            get { return selectPageCountMode; }
            set
            {
                selectPageCountMode = value;
                RaiseNotifyPropertyChanged("SelectPageCountMode");

                // A new page size always goes back to page 1 before slicing, so start is 0 and the
                // slice stays in range.
                if (PageCurrCountModes.ContainsKey(selectPageCountMode))
                {
                    PageCurrCount = this.pageCurrCountModes[selectPageCountMode];
                    CurrModeIndex = 1;
                    RefreshCurrentGrid();
                }
            }
        }
        private int pageTotalSize;
        public int PageTotalSize
        {
            get { return pageTotalSize; }
            set
            {
                pageTotalSize = value;
                RaiseNotifyPropertyChanged("PageTotalSize");
            }
        }

        private int pageCurrCount;
        public int PageCurrCount
        {
            get { return pageCurrCount; }
            set
            {
                pageCurrCount = value;
                RaiseNotifyPropertyChanged("PageCurrCount");
            }
        }

        private int currModeIndex;

        public int CurrModeIndex
        {
            get { return currModeIndex; }
            set
            {
                currModeIndex = value;
                RaiseNotifyPropertyChanged("CurrModeIndex");
            }
        }

        public IViewCommand PageIndexChangedCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    CurrModeIndex = Convert.ToInt32(obj);
                    RefreshCurrentGrid();
                });
            }
        }
        public ScaleRuleDetailViewModel(ScaleRuleItemViewModel itemViewModel, Action returnAction)
        {
            this.ItemViewModel = itemViewModel;


            IsSaveState = true;
            ButtonDisplayText = "编辑";
            // The address must be copied before CheckDownloadStatus, which reads IpAddress for the
            // ping and ItemViewModel.brandName for the manufacturer.
            PortNumber = this.ItemViewModel.PortNumber;
            IpAddress = this.ItemViewModel.IpAddress;
            this.CheckDownloadStatus();

            this.ReturnAction = returnAction;
            foreach (var m in this.pageCurrCountModes)
            {
                PageCurrCountModes.Add(m.Key, m.Value + "条/页");
            }

            // These fields are set without notification: page 1 with the default mode 0, which
            // gives 20 rows. LoadData fills AllProducts but no page is cut here, so Products stays
            // unset until a page or page-size change calls RefreshCurrentGrid.
            currModeIndex = 1;
            this.pageCurrCount = this.pageCurrCountModes[selectPageCountMode];
            LoadData();
        }

        public string PortNumber { get; set; }
        public string IpAddress { get; set; }

        public List<ScaleProdcutViewModel> AllProducts { get; set; }
        public List<ScaleProdcutViewModel> Products { get; set; }

        public string ProductTotal { get; set; }

        public string ButtonDisplayText { get; set; }

        public bool IsSaveState { get; set; }

        public void ChangeSaveState()
        {
            // Leaving save state enables editing and relabels the button. Returning to it
            // re-raises IpAddress and PortNumber so that bound fields re-read their values.
            if (IsSaveState)
            {
                IsSaveState = false;
                this.RaiseNotifyPropertyChanged("IsSaveState");
                ButtonDisplayText = "保存";
                this.RaiseNotifyPropertyChanged("ButtonDisplayText");
            }
            else
            {
                IsSaveState = true;
                this.RaiseNotifyPropertyChanged("IsSaveState");
                ButtonDisplayText = "编辑";
                this.RaiseNotifyPropertyChanged("ButtonDisplayText");

                this.RaiseNotifyPropertyChanged("IpAddress");
                this.RaiseNotifyPropertyChanged("PortNumber");
            }
        }


        public void ReturnToMain()
        {
            // ItemViewModel is cleared before the owner's callback runs.
            this.ItemViewModel = null;
            this.ReturnAction.Invoke();
        }

        private void LoadData()
        {
            // Products are fetched by the rule's uid and entityType from the repository resolved
            // at call time.
            var products = InstanceFactory.Current.GetInstance<IScaleToolRepository>().GetScaleRuleProduct(this.ItemViewModel.uid, this.ItemViewModel.entityType);
            List<ScaleProdcutViewModel> models = new List<ScaleProdcutViewModel>();
            if (products != null && products.Any())
            {
                foreach (ScaleItemProduct item in products)
                {
                    // An isCounting value of 1 shows as counted and any other value as weighed.
                    // sellPrice uses "f2", so 3.5 becomes "3.50".
                    ScaleProdcutViewModel product = new ScaleProdcutViewModel()
                    {
                        ProductName = item.name,
                        Barcode = item.barcode,
                        UnitName = item.baseUnitName,
                        CatergoryName = item.categoryName,
                        PLUCode = item.pluCode,
                        CountType = item.isCounting == 1 ? "计数" : "计重",
                        SalePrice = item.sellPrice.ToString("f2")
                    };

                    models.Add(product);
                }
            }

            this.AllProducts = new List<ScaleProdcutViewModel>(models);
            this.PageTotalSize = AllProducts.Count;
            // The total label reuses PageTotalSize; for example, 12 products give 共12件商品.
            this.ProductTotal = string.Format("共{0}件商品", this.PageTotalSize);
            this.RaiseNotifyPropertyChanged("ProductTotal");
        }

        private void RefreshCurrentGrid()
        {
            // Precondition: CurrModeIndex must be at least 1 and start must not be past
            // AllProducts.Count, since GetRange rejects a negative index or a range beyond the
            // end. With 20 rows on page 2 and 30 products, start is 20 and 40 is not below 30, so
            // the else branch takes GetRange(20, 10).
            int start = PageCurrCount * (CurrModeIndex - 1);//当前页起始索引
            if ((start + PageCurrCount) < AllProducts.Count)
            {
                Products = AllProducts.GetRange(start, PageCurrCount);
            }
            else
            {
                Products = AllProducts.GetRange(start, AllProducts.Count - start);
            }

            int sector = 1;
            foreach (var product in Products)
            {
                product.RowNo = sector++;
            }

            RaiseNotifyPropertyChanged("Products");
        }

        private void CheckDownloadStatus()
        {

            // Accepts four dot-separated parts, each from 0 to 255 with no leading zero; only a
            // matching address is pinged.
            Regex rx = new Regex(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");

            if (!string.IsNullOrEmpty(IpAddress) && rx.IsMatch(IpAddress))
            {
                // The ping runs on a pool task so the constructor does not wait for it.
                // DevicePingSuccess is then set from that task.
                Task.Factory.StartNew(() =>
                {
                    DevicePingSuccess = new System.Net.NetworkInformation.Ping().Send(this.IpAddress).Status == System.Net.NetworkInformation.IPStatus.Success;
                });
            }

            // The manufacturer is found by comparing the brand name with each enum value's
            // description.
            var deviceManufactures = PeltaLin.Infrastructure.Extensions.EnumExtensions.GetDescriptions<BarcodeScaleDeviceManufacturers>().FirstOrDefault(T => T.Value == ItemViewModel.brandName);
            ScaleDeviceManufacturers = BarcodeScaleDeviceManufacturers.None;
            // A default pair means no description matched, so the manufacturer stays None.
            if (!deviceManufactures.Equals(default(KeyValuePair<BarcodeScaleDeviceManufacturers, string>)))
            {
                ScaleDeviceManufacturers = deviceManufactures.Key;
            }

            // The device is resolved by the name BarcodeScaleDevice followed by the enum member
            // name.
            var device = InstanceFactory.GetObject<IBarcodeScaleDevice>(string.Format("BarcodeScaleDevice{0}", this.ScaleDeviceManufacturers.ToString()), false);

            // A missing library sets status 0 and is fetched on a background thread that does not
            // keep the process alive. Otherwise the status is 1 at once.
            if (!device.HaveDllFile())
            {
                DownloadStatus = 0;
                Thread thread = new Thread(this.DownloadGZipFile) { IsBackground = true };
                thread.Start();
            }
            else
            {
                DownloadStatus = 1;
            }
        }

        private void DownloadGZipFile()
        {
            IDownloadServices _services = InstanceFactory.GetObject<IDownloadServices>();
            // The call receives a remote .exe path and a local .GZip name, both built from the
            // manufacturer name plus Common. It also receives the device SDK path and a progress
            // callback that does nothing.
            string downDllName = this.ScaleDeviceManufacturers.ToString() + "Common";
            var result = _services.DownloadGZipFileWithDecompress(string.Format("pospaltouch/{0}.exe", downDllName), downDllName + ".GZip", DeviceSDKHelper.BarcodeScaleDeviceSdkPath, (step) => { });
            // A true result sets status 1, and a false one sets 2.
            if (result)
            {
                DownloadStatus = 1;
            }
            else
            {
                DownloadStatus = 2;
            }
        }
    }
}
