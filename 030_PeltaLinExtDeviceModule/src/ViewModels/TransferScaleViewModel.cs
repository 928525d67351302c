/*
 * Manages the settings screen for one network barcode scale. It edits the device's name, IP, port,
 * manufacturer and type, and builds a category tree pruned to categories that hold scale products.
 * From that tree it loads products, which the user ticks and gives hotkeys, and it can save the
 * settings, send PLU or hotkey data to the scale, download a device SDK, or export the ticked
 * products to a spreadsheet. The tree, the product grid and the category counts all work from
 * shared state: selectedCategorys, allProducts, DisplayProducts and CategoryNodes. InitData runs
 * deferred at Loaded priority, and the transfer commands need a saved ScaleDevice first. Hotkeys
 * live in a Unicode JSON file named after the device Uid in the app temp folder: SaveHotkeys
 * writes it, while LoadProduct and TransferHotkeyCommand read it.
 */
namespace PeltaLin.ExtDeviceModule.ViewModels
{
    using NPOI.SS.UserModel;
    using NPOI.XSSF.UserModel;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Extensions;
    using PeltaLin.POSExternalDeviceServiceFramework;
    using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
    using PeltaLin.UIKit;
    using PeltaLin.UIKit.Controls;
    using PosTouch;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Application = PeltaLin.UIKit.PeltalinApplication;
    using System.Windows.Forms;
    using System.Windows.Threading;

    /// <summary>
    /// Edits either a new scale (parameterless constructor) or an existing ScaleDeviceSetting, and
    /// exposes commands that report results through messageController.
    /// </summary>
    public class TransferScaleViewModel : Bindable
    {
        /// <summary>
        /// Nothing in this class assigns this field, so the creator must set it before any command
        /// or validation that calls Alert runs.
        /// </summary>
        internal IMessageController messageController;

        /// <summary>
        /// Uids of the ticked categories. Every product query in this class passes this list, and
        /// CategoryItemCheck and IsSelectAllCategoryAndProduct keep it in step with the tree.
        /// </summary>
        private List<long> selectedCategorys = new List<long>();

        #region 属性
        /// <summary>
        /// Used for a scale that has not been saved yet; ScaleDevice stays null until SaveCommand
        /// adds one.
        /// </summary>
        public TransferScaleViewModel()
        {
            this.IsAutoTransfer = true;
            // The IsBindCate setter runs Refresh at once, so one product reload happens here with
            // the still-empty category list, before InitData has built the tree.
            this.IsBindCate = true;
            // InitData is queued at Loaded priority so the category tree and lookup lists are
            // built once the view has loaded, not inside the constructor.
            Application.BeginInvoke(() =>
            {
                InitData();
            }, DispatcherPriority.Loaded);
        }
        /// <summary>
        /// Used to edit a stored scale; the mode flags, category list and handle are copied in now,
        /// and the combo-box values are copied later on the dispatcher.
        /// </summary>
        public TransferScaleViewModel(ScaleDeviceSetting setting, System.IntPtr _Apphandle)
        {
            this.ScaleDevice = setting;
            // Exactly one flag of each pair is set from the setting; the other keeps its default
            // false.
            if (setting.IsAutoTransfer)
            {
                this.IsAutoTransfer = true;
            }
            else
            {
                this.IsTransferByHand = true;
            }

            if (setting.IsBindProduct)
            {
                this.IsBindProduct = true;
            }
            else
            {
                // This runs the IsBindCate setter's Refresh before selectedCategorys is replaced
                // on the next line, so that reload still uses the empty initial list.
                this.IsBindCate = true;
            }
            // The saved category list becomes the working selection that later tree clicks add to
            // and remove from.
            this.selectedCategorys = setting.Categories;
            this.Apphandle = _Apphandle;

            // The order inside matters: SelectedManufacturer's setter resets DeviceTypes,
            // SelectedDeviceType and Port to defaults, so the saved type and port must be assigned
            // after it.
            Application.BeginInvoke(() =>
            {
                InitData();
                this.SelectedManufacturer = (int)setting.DeviceManufacturers;
                // For the Aclas manufacturer the device type is set to 1001 instead of the stored
                // DeviceType.
                if (setting.DeviceManufacturers == BarcodeScaleDeviceManufacturers.Aclas)
                {
                    this.SelectedDeviceType = 1001;
                }
                else
                {
                    this.SelectedDeviceType = (int)setting.DeviceType;
                }
                DeviceName = setting.DeviceName;
                IpAddress = setting.Ip;
                // The port is held as text for binding; SaveCommand parses it back to an int.
                Port = setting.Port.ToString();
                Remark = setting.Remark;
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Window handle that TransferScaleCommand copies onto ScaleDevice before the PLU download.
        /// </summary>
        public IntPtr Apphandle { get; set; }
        /// <summary>
        /// Null until the scale has been saved. The transfer commands refuse to run while it is
        /// null, and IsShowDelete is derived from it.
        /// </summary>
        private ScaleDeviceSetting ScaleDevice { get; set; }

        public string VersionInfo
        {
            get
            {
                // Formats the localized version label with the application version constant.
                return string.Format(LocalizeExtensions.Localize("版本号 V{0}"), PosTouch.SysHelperBase.APPVERSION);
            }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        private string deviceName;
        public string DeviceName
        {
            get
            {
                return this.deviceName;
            }
            set
            {
                this.deviceName = value;
                RaiseNotifyPropertyChanged("DeviceName");
            }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        private string ipAddress;
        public string IpAddress
        {
            get
            {
                return this.ipAddress;
            }
            set
            {
                this.ipAddress = value;
                RaiseNotifyPropertyChanged("IpAddress");
            }
        }

        /// <summary>
        /// 设备端口
        /// </summary>
        private string port;
        public string Port
        {
            get
            {
                return this.port;
            }
            set
            {
                this.port = value;
                RaiseNotifyPropertyChanged("Port");
            }
        }
        /// <summary>
        /// 设备备注
        /// </summary>
        private string remark;
        public string Remark
        {
            get
            {
                return this.remark;
            }
            set
            {
                this.remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        /// <summary>
        /// 是否自动传送
        /// </summary>
        private bool isAutoTransfer;
        public bool IsAutoTransfer
        {
            get
            {
                return this.isAutoTransfer;
            }
            set
            {
                this.isAutoTransfer = value;
                RaiseNotifyPropertyChanged("IsAutoTransfer");
            }
        }

        private bool isTransferByHand;
        /// <summary>
        /// 是否手动传送
        /// </summary>
        public bool IsTransferByHand
        {
            get
            {
                return this.isTransferByHand;
            }
            set
            {
                this.isTransferByHand = value;
                RaiseNotifyPropertyChanged("IsTransferByHand");
            }
        }
        private bool isBindCate;
        public bool IsBindCate
        {
            get
            {
                return this.isBindCate;
            }
            set
            {
                this.isBindCate = value;
                RaiseNotifyPropertyChanged("IsBindCate");

                // Choosing category binding resets the sort to ascending and reloads products, all
                // ticked. Refresh then flips ProductSortDirection to false, so the next toggle
                // sorts descending.
                if (value)
                {
                    this.ProductSortDirection = true;
                    this.Refresh(this.ProductSortDirection);
                }
            }
        }



        /// <summary>
        /// Unlike IsBindCate, setting this does not reload. Refresh tests isBindCate first, so if
        /// both flags were true, category mode would win.
        /// </summary>
        public bool IsBindProduct
        {
            get
            {
                return this.isBindProduct;
            }
            set
            {
                this.isBindProduct = value;
                RaiseNotifyPropertyChanged("IsBindProduct");
            }
        }

        private bool isBindProduct;

        public bool IsShowDelete
        {
            get
            {
                // True once a device exists; SaveCommand raises the change after adding a new
                // device so a delete control can appear.
                return ScaleDevice != null ? true : false;
            }
        }

        private bool IsTSDiscountPrice
        {
            get
            {
                // Re-read from user configuration on every access, and true only when the stored
                // value equals "1". It controls the discount-price flag sent with PLU data and the
                // extra help text.
                return ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.UseTouchSaleDiscountInBarcodeScale, "1");
            }
        }
        #region 商品数据初始化
        /// <summary>
        /// Builds the category tree and product list first, then fills the manufacturer and
        /// device-type lookups keyed by their enum values as ints.
        /// </summary>
        private void InitData()
        {
            InitCategroyAndProductData();

            //秤厂商
            List<KeyValuePair<BarcodeScaleDeviceManufacturers, string>> scaleManufacturer = EnumExtensions.GetDescriptions<BarcodeScaleDeviceManufacturers>().ToList();
            // Dictionary keyed by the manufacturer enum's int value; SelectedManufacturer holds
            // one of these keys.
            Dictionary<int, string> d = new Dictionary<int, string>();
            foreach (KeyValuePair<BarcodeScaleDeviceManufacturers, string> i in scaleManufacturer)
            {
                d.Add((int)i.Key, i.Value);
            }
            this.Manufacturers = d;

            //秤类型
            Dictionary<int, string> typesDic;
            {
                // The type list starts as the types described for manufacturer value 1, passed as
                // a string just as SelectedManufacturer's setter does, until a manufacturer is
                // chosen.
                var key = 1; //有多类型的秤厂商
                var deviceTypes = EnumExtensions.GetDescriptions<BarcodeScaleDeviceType>(key.ToString()).ToList();
                typesDic = new Dictionary<int, string>();
                foreach (KeyValuePair<BarcodeScaleDeviceType, string> t in deviceTypes)
                {
                    typesDic.Add((int)t.Key, t.Value);
                }

                this.DeviceTypes = typesDic;
            }
        }

        /// <summary>
        /// All categories as loaded, minus the invalid ones removed below.
        /// IsSelectAllCategoryAndProduct uses it to select every uid.
        /// </summary>
        List<Category> allCategories { get; set; }


        /// <summary>
        /// 初始化商品数据
        /// </summary>
        private void InitCategroyAndProductData()
        {
            ObservableCollection<CategoryNodeItem> categoryNodes = new ObservableCollection<CategoryNodeItem>();

            // The queries inside share one per-thread connection that is released when the block
            // ends.
            using (DBThreadConnection.GetThreadConnection())
            {
                this.allCategories = CategoryManager.GetAllCategories();
                IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                var validCates = productRepository.GetScaleValidCategories();
                Dictionary<long, bool> validCategoryDic = new Dictionary<long, bool>();
                GetCategoriesRel(allCategories, validCates, validCategoryDic);

                //剔除无效类别
                allCategories.RemoveAll(o => validCategoryDic.ContainsKey(o.uid) && !validCategoryDic[o.uid]);
                BuildTree(allCategories, categoryNodes);

                // The grid is reset to empty. With no saved categories it stays empty, and
                // allProducts keeps whatever an earlier Refresh loaded.
                DisplayProducts = new ObservableCollection<ProductItemViemModel>();


                if (this.selectedCategorys != null && this.selectedCategorys.Count > 0)
                {
                    foreach (var item in categoryNodes)
                    {
                        SetCategoryItemCheckState(item);
                    }
                    // Products are loaded for the saved categories only.
                    allProducts = productRepository.GetProductForBarcodeScaleDevice(this.selectedCategorys);
                    foreach (var item in allProducts)
                    {
                        DisplayProducts.Add(new ProductItemViemModel(item, this.ProductCheckChanged));
                    }

                    // In product-binding mode, ticks and hotkeys come from the saved hotkey file.
                    // In category mode, every product of the selected categories is ticked.
                    if (this.isBindProduct)
                    {
                        this.LoadProduct();
                    }
                    else
                    {
                        foreach (var p in this.DisplayProducts)
                        {
                            p.IsProductChecked = true;
                        }
                    }
                }
            }
            CategoryNodes = categoryNodes;
            // Counts are only filled in when allProducts is non-null; RefeshCategoryProductCount
            // returns early otherwise.
            RefeshCategoryProductCount(this.CategoryNodes, allProducts);
        }

        /// <summary>
        /// 商品资料下发传秤成功后，是否需要刷新ＰＬＵ缓存数据
        /// </summary>
        public bool IsRefreshDisplay
        {
            get
            {
                return this.isRefreshDisplay;
            }
            set
            {
                // A bound flag only; none of the commands in this class read it.
                this.isRefreshDisplay = value;
                RaiseNotifyPropertyChanged("IsRefreshDisplay");
            }
        }
        private bool isRefreshDisplay;

        /// <summary>
        /// Walks the tree depth-first from parentUid and records, for each category, whether it or
        /// any descendant is in validCates. It returns true when any category under parentUid is
        /// valid. Example: with A→B→C and validCates = {C}, C, B and A all become true; a sibling D
        /// of A with no valid descendant becomes false and is later removed.
        /// </summary>
        private bool GetCategoriesRel(List<Category> categories, List<long> validCates, Dictionary<long, bool> validCategoryDic, long parentUid = 0)
        {
            var items = categories.Where(o => o.parentId == parentUid);
            var del = false;
            foreach (var item in items)
            {
                // Defaults to false so every visited category gets an entry, even one with no
                // valid descendants.
                validCategoryDic[item.uid] = false;
                if (validCates.Contains(item.uid))
                {
                    validCategoryDic[item.uid] = true;
                    del = true;
                }
                // The recursion runs before the OR, so the whole subtree is always visited and
                // recorded, even when this category is already valid itself.
                validCategoryDic[item.uid] = GetCategoriesRel(categories, validCates, validCategoryDic, item.uid) || validCategoryDic[item.uid];
                del |= validCategoryDic[item.uid];
            }
            return del;
        }

        /// <summary>
        /// 设置类别选择状态
        /// </summary>
        /// <param name="item"></param>
        private void SetCategoryItemCheckState(CategoryNodeItem item)
        {
            if (item != null)
            {
                item.IsChecked = this.selectedCategorys.Contains(item.Uid);

                if (item.Children != null && item.Children.Count > 0)
                {
                    foreach (var toolItem in item.Children)
                    {
                        SetCategoryItemCheckState(toolItem);
                    }
                }
            }
        }
        /// <summary>
        /// Only a saved device has a hotkey file. For each stored entry that matches a displayed
        /// product uid, it restores the tick and the hotkey; products with no entry keep the state
        /// they were created with.
        /// </summary>
        private void LoadProduct()
        {
            if (this.ScaleDevice == null)
                return;

            // The same path pattern is used by TransferHotkeyCommand and SaveHotkeys, so all three
            // must stay in step.
            var file = Path.Combine(SysHelperBase.APPTEMPPATH, String.Format("{0}.hotkeyDatas", ScaleDevice.Uid));
            if (File.Exists(file))
            {
                // Read as Unicode to match the encoding SaveHotkeys writes.
                var Json = File.ReadAllText(file, Encoding.Unicode);

                var hotkeyItems = JsonHelper.ToObject<List<HotkeyItem>>(Json);
                if (hotkeyItems != null && hotkeyItems.Count > 0)
                {
                    foreach (var hotkey in hotkeyItems)
                    {
                        var item = DisplayProducts.FirstOrDefault(T => T.ProductForBarcodeScaleInfo.uid == hotkey.ProductUid);
                        if (item != null)
                        {
                            item.IsProductChecked = hotkey.IsTransfer;
                            // Key 0 is how SaveHotkeys stores "no hotkey", so it is turned back
                            // into null here.
                            if (hotkey.Key == 0)
                                item.HotKey = null;
                            else
                                item.HotKey = hotkey.Key;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 厂商列表
        /// </summary>
        private Dictionary<int, string> manufacturers;
        public Dictionary<int, string> Manufacturers
        {
            get
            {
                return this.manufacturers;
            }
            set
            {
                this.manufacturers = value;
                RaiseNotifyPropertyChanged("Manufacturers");
            }
        }

        /// <summary>
        /// 选中的厂商
        /// </summary>
        private int selectedManufacturer;
        /// <summary>
        /// Changing the manufacturer rebuilds the device-type list. When the new list is not empty,
        /// its first type is selected and the default port is applied; when it is empty, the
        /// previous types, selection and port are left as they were.
        /// </summary>
        public int SelectedManufacturer
        {
            get
            {
                return this.selectedManufacturer;
            }
            set
            {
                this.selectedManufacturer = value;
                var deviceTypes = EnumExtensions.GetDescriptions<BarcodeScaleDeviceType>(selectedManufacturer.ToString()).ToList();
                Dictionary<int, string> typesDic = new Dictionary<int, string>();
                if (deviceTypes != null && deviceTypes.Count > 0)
                {
                    foreach (var type in deviceTypes)
                    {
                        typesDic.Add((int)type.Key, type.Value);
                    }
                    DeviceTypes = typesDic;
                    SelectedDeviceType = (int)deviceTypes[0].Key;
                    SetDefaultPort();
                }
                // The change notification is raised only after the dependent type list, selection
                // and port have been updated.
                RaiseNotifyPropertyChanged("SelectedManufacturer");
            }
        }

        /// <summary>
        /// Gives the default port for each manufacturer value: 1→5002, 2→3001, 5 and 6→4001,
        /// 4→8080, 8→1688. Any other value clears the port, which SaveCommand then rejects unless
        /// the device type is 7001 or 8001.
        /// </summary>
        private void SetDefaultPort()
        {
            switch (this.SelectedManufacturer)
            {
                case 1:
                    this.Port = "5002"; break;
                case 2:
                    this.Port = "3001"; break;
                case 5:
                case 6:
                    this.Port = "4001"; break;
                case 4:
                    this.Port = "8080"; break;
                case 8:
                    this.Port = "1688"; break;
                default:
                    this.Port = String.Empty; break;
            }
        }

        /// <summary>
        /// 设备类型列表
        /// </summary>
        private Dictionary<int, string> deviceTypes;
        public Dictionary<int, string> DeviceTypes
        {
            get
            {
                return this.deviceTypes;
            }
            set
            {
                this.deviceTypes = value;
                RaiseNotifyPropertyChanged("DeviceTypes");
            }
        }

        /// <summary>
        /// 选中的设备类型
        /// </summary>
        private int selectedDeviceType;
        public int SelectedDeviceType
        {
            get
            {
                return this.selectedDeviceType;
            }
            set
            {
                this.selectedDeviceType = value;
                RaiseNotifyPropertyChanged("SelectedDeviceType");
            }
        }

        /// <summary>
        /// 秤类型
        /// </summary>
        private int selectedScaleType;
        /// <summary>
        /// Bound value only; the save and transfer logic uses SelectedDeviceType instead.
        /// </summary>
        public int SelectedScaleType
        {
            get
            {
                return this.selectedScaleType;
            }
            set
            {
                this.selectedScaleType = value;
                RaiseNotifyPropertyChanged("SelectedScaleType");
            }
        }

        /// <summary>
        /// Root nodes of the category tree; the children hang off each node's Children.
        /// </summary>
        public ObservableCollection<CategoryNodeItem> CategoryNodes
        {
            get
            {
                return this.categoryNodes;
            }
            set
            {
                this.categoryNodes = value;
                RaiseNotifyPropertyChanged("CategoryNodes");
            }
        }
        /// <summary>
        /// The rows shown in the product grid. Refresh and IsSelectAllCategoryAndProduct replace
        /// the whole collection instead of editing it.
        /// </summary>
        public ObservableCollection<ProductItemViemModel> DisplayProducts
        {
            get
            {
                return this.displayProducts;
            }
            set
            {
                this.displayProducts = value;
                RaiseNotifyPropertyChanged("DisplayProducts");
            }
        }

        private ObservableCollection<CategoryNodeItem> categoryNodes;
        private ObservableCollection<ProductItemViemModel> displayProducts;

        /// <summary>
        /// Recursively adds each category whose parentId equals pid, sorted by categoryOrder,
        /// either to the root collection (pid 0) or to the parent node's Children, then descends
        /// into it. Categories whose parent is absent are never reached.
        /// </summary>
        private void BuildTree(List<Category> categories, ObservableCollection<CategoryNodeItem> categoryNodeItems, CategoryNodeItem item = null, long pid = 0)
        {
            List<Category> items = categories.FindAll(o => o.parentId == pid);
            items.Sort(CompareByCategoryOrder);
            foreach (Category i in items)
            {
                var node = new CategoryNodeItem();
                node.ParentUid = pid;
                node.Uid = i.uid;
                node.CategoryName = i.name.ToString();

                // RefreshProduct takes a node and its new tick state, updates selectedCategorys
                // for that whole subtree and reloads the products.
                node.RefreshProduct = this.RefreshProduct;

                if (pid == 0)
                {
                    categoryNodeItems.Add(node);
                }
                else
                {
                    item.Children.Add(node);
                }
                BuildTree(categories, categoryNodeItems, node, i.uid);
            }
        }

        /// <summary>
        /// Ticks or unticks every displayed product at once, then recomputes each category's
        /// selected and total counts.
        /// </summary>
        public void AllCheckCommand(bool isChecked)
        {
            foreach (ProductItemViemModel item in this.DisplayProducts)
            {
                item.IsProductChecked = isChecked;
            }

            this.RefeshCategoryProductCount(this.CategoryNodes, allProducts);
        }

        /// <summary>
        /// 按plu编码排序
        /// </summary>
        public bool ProductSortDirection { get; set; }

        /// <summary>
        /// Applies the tree click to the selection, then reloads in ascending PLU order; Refresh
        /// leaves ProductSortDirection false afterwards.
        /// </summary>
        public void RefreshProduct(CategoryNodeItem nodeItem, bool isChecked)
        {
            CategoryItemCheck(nodeItem, isChecked);
            ProductSortDirection = true;
            this.Refresh(this.ProductSortDirection);
        }

        /// <summary>
        /// Adds or removes the node's uid without creating duplicates, then pushes the same state
        /// down to every descendant, both its IsChecked flag and its uid. Example: unticking A with
        /// children B and C removes A, B and C from selectedCategorys.
        /// </summary>
        private void CategoryItemCheck(CategoryNodeItem nodeItem, bool isChecked)
        {
            if (isChecked)
            {
                if (!selectedCategorys.Contains(nodeItem.Uid))
                {
                    selectedCategorys.Add(nodeItem.Uid);
                }
            }
            else
            {
                if (selectedCategorys.Contains(nodeItem.Uid))
                {
                    selectedCategorys.Remove(nodeItem.Uid);
                }
            }

            if (nodeItem.Children != null && nodeItem.Children.Count > 0)
            {
                foreach (var item in nodeItem.Children)
                {
                    item.IsChecked = isChecked;
                    CategoryItemCheck(item, isChecked);
                }
            }
        }

        /// <summary>
        /// Last product list loaded for selectedCategorys. The total counts read it, and it is not
        /// narrowed to the ticked products.
        /// </summary>
        private List<ProductForBarcodeScaleDto> allProducts { get; set; }
        /// <summary>
        /// 刷新商品数据
        /// </summary>
        public void Refresh(bool asc, bool isChangeOrder = true)
        {
            // Reloads products for the selected categories, sorts them by PLU, rebuilds the grid
            // for the current binding mode and recounts the categories, all behind a waiting
            // overlay. By default it then flips the sort direction.
            ObservableCollection<ProductItemViemModel> products = new ObservableCollection<ProductItemViemModel>();
            // The commands in this class treat LockForWPF's bool result as the outcome returned by
            // the delegate.
            WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在刷新商品数据，请稍后..."), () =>
            {
                IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                allProducts = productRepository.GetProductForBarcodeScaleDevice(selectedCategorys);
                if (allProducts != null)
                {
                    // PluCode is a string, so the default string comparer orders it: "10", "2",
                    // "9" sort ascending in that order, not numerically.
                    allProducts = asc ? allProducts.OrderBy(o => o.PluCode).ToList() : allProducts.OrderByDescending(o => o.PluCode).ToList();

                    // In category mode every product is shown ticked, and hotkeys are not carried
                    // over.
                    if (this.isBindCate)
                    {
                        foreach (var item in allProducts)
                        {
                            products.Add(new ProductItemViemModel(item, this.ProductCheckChanged) { IsProductChecked = true });
                        }
                    }
                    else if (this.isBindProduct)
                    {
                        // In product mode, ticks and hotkeys are copied from the previous grid row
                        // with the same uid, so they survive a category change; new products keep
                        // their defaults. If neither mode flag is set, the grid becomes empty.
                        foreach (var item in allProducts)
                        {
                            var productItem = new ProductItemViemModel(item, this.ProductCheckChanged);
                            ProductItemViemModel oldProductItem = this.DisplayProducts?.FirstOrDefault(T => T.ProductForBarcodeScaleInfo?.uid == productItem.ProductForBarcodeScaleInfo?.uid);
                            if (oldProductItem != null)
                            {
                                productItem.IsProductChecked = oldProductItem.IsProductChecked;
                                productItem.HotKey = oldProductItem.HotKey;
                            }

                            products.Add(productItem);
                        }
                    }
                    this.DisplayProducts = products;

                    this.RefeshCategoryProductCount(this.CategoryNodes, allProducts);
                }
                return true;
            }, 0);

            // Callers set ProductSortDirection to true before calling, so after one refresh it is
            // false. Passing isChangeOrder false keeps the direction.
            if (isChangeOrder)
            {
                ProductSortDirection = !ProductSortDirection;
            }
        }

        /// <summary>
        /// Does nothing until both the tree and a product list exist. The counts themselves are
        /// read from the allProducts and DisplayProducts fields.
        /// </summary>
        private void RefeshCategoryProductCount(IEnumerable<CategoryNodeItem> categoryNodes, IEnumerable<ProductForBarcodeScaleDto> products)
        {
            if (categoryNodes == null || products == null)
            {
                return;
            }
            SetCategoryProductCount(categoryNodes, products);
        }

        /// <summary>
        /// A ticked node gets totals that include all its descendants; an unticked node gets 0 for
        /// both counts. Its children are visited either way. Example: ticked parent P with 3
        /// products and ticked child C with 2, 1 of them ticked, gives P 5/1 (or more if P's own
        /// are ticked) and C 2/1.
        /// </summary>
        private void SetCategoryProductCount(IEnumerable<CategoryNodeItem> categoryNodes, IEnumerable<ProductForBarcodeScaleDto> products)
        {
            foreach (var item in categoryNodes)
            {
                if (item.IsChecked)
                {
                    var selectedCunt = GetCategorySelectedProductCount(item);
                    var allCount = GetCategoryAllProductCount(item);

                    item.SelectedProductCount = selectedCunt;
                    item.ProductCount = allCount;
                }
                else
                {
                    item.SelectedProductCount = 0;
                    item.ProductCount = 0;
                }

                SetCategoryProductCount(item.Children, products);
            }
        }

        /// <summary>
        /// 获取类别下商品数量
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private int GetCategoryAllProductCount(CategoryNodeItem node)
        {
            // Products directly in this category, or 0 when allProducts is null, plus the totals
            // of every descendant.
            int count = this.allProducts?.Count(o => o?.categoryUid == node.Uid) ?? 0;
            if (node.Children != null && node.Children.Count > 0)
            {
                foreach (var item in node.Children)
                {
                    count += GetCategoryAllProductCount(item);
                }
            }
            return count;
        }

        /// <summary>
        /// 根据选择类别，获取已选商品数量
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private int GetCategorySelectedProductCount(CategoryNodeItem node)
        {
            // Only rows whose tick is set count, summed over the node and its descendants.
            int count = DisplayProducts?.Count(o => o?.ProductForBarcodeScaleInfo?.categoryUid == node.Uid && o.IsProductChecked) ?? 0;
            if (node.Children != null && node.Children.Count > 0)
            {
                foreach (var item in node.Children)
                {
                    count += GetCategorySelectedProductCount(item);
                }
            }
            return count;
        }

        /// <summary>
        /// Handed to every product row so that a tick change recomputes the category counts.
        /// </summary>
        private void ProductCheckChanged(ProductItemViemModel product)
        {
            this.RefeshCategoryProductCount(this.CategoryNodes, allProducts);
        }

        private bool isSelectAllCategoryAndProduct;
        /// <summary>
        /// Ticking "select all" selects every remaining category, ticks the whole tree and reloads
        /// all their products as ticked, which drops earlier hotkeys. Unticking clears the
        /// selection and the tree and leaves the grid empty, and then every node's counts become 0.
        /// </summary>
        public bool IsSelectAllCategoryAndProduct
        {
            get
            {
                return this.isSelectAllCategoryAndProduct;
            }
            set
            {
                this.isSelectAllCategoryAndProduct = value;
                RaiseNotifyPropertyChanged("IsSelectAllCategoryAndProduct");

                WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在刷新商品数据，请稍后..."), () =>
                {
                    ObservableCollection<ProductItemViemModel> products = new ObservableCollection<ProductItemViemModel>();
                    if (isSelectAllCategoryAndProduct)
                    {
                        // Null allCategories yields null here, which is replaced by an empty list
                        // just below so later Contains and Add calls keep working.
                        this.selectedCategorys = this.allCategories?.Select(T => T.uid).ToList();
                        if (this.selectedCategorys == null)
                        {
                            this.selectedCategorys = new List<long>();
                        }
                        foreach (var categoryNode in this.categoryNodes)
                        {
                            SetCategoryItemCheckState(categoryNode);

                        }
                        IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                        allProducts = productRepository.GetProductForBarcodeScaleDevice(selectedCategorys);
                        foreach (var item in allProducts)
                        {
                            products.Add(new ProductItemViemModel(item, this.ProductCheckChanged) { IsProductChecked = true });
                        }
                    }
                    else
                    {
                        // The list is cleared in place, so any other holder of the same list
                        // instance sees it empty too.
                        this.selectedCategorys.Clear();
                        foreach (var categoryNode in this.categoryNodes)
                        {
                            SetCategoryItemCheckState(categoryNode);
                        }
                    }
                    this.DisplayProducts = products;
                    this.RefeshCategoryProductCount(this.CategoryNodes, allProducts);
                    return true;
                }, 0);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first node with the given uid, or null when none
        /// matches or the tree has not been built.
        /// </summary>
        private CategoryNodeItem GetCategoryNode(IEnumerable<CategoryNodeItem> categoryNodes, long uid)
        {
            if (this.CategoryNodes == null)
            {
                return null;
            }
            CategoryNodeItem result = null;
            foreach (var item in categoryNodes)
            {
                if (item.Uid == uid)
                {
                    result = item;
                    break;
                }
                else
                {
                    result = GetCategoryNode(item.Children, uid);
                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Null categories sort first, and a null categoryOrder counts as 0. Example: orders null
        /// and 1 compare as 0 against 1 and give -1.
        /// </summary>
        private static int CompareByCategoryOrder(Category x, Category y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return -1;
            }

            if (y == null)
                return 1;

            return (x.categoryOrder ?? 0L).CompareTo(y.categoryOrder ?? 0L);
        }

        /// <summary>
        /// Queries the repository again for the selected categories and the discount flag. In
        /// product mode with inChecked, only products ticked in the grid are kept; in category mode
        /// every product of the selected categories is returned.
        /// </summary>
        private List<ProductForBarcodeScaleDto> GetProductForBarcodeScaleDevice(bool inChecked = true, bool isTSDiscountPrice = false)
        {
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var products = productRepository.GetProductForBarcodeScaleDevice(this.selectedCategorys, null, isTSDiscountPrice);
            if (products != null && inChecked && this.isBindProduct)
            {
                products = products.Where(t => this.DisplayProducts.Any(o => o.ProductForBarcodeScaleInfo.uid == t.uid && o.IsProductChecked)).ToList();
            }
            return products;
        }

        /// <summary>
        /// 验证PLU
        /// </summary>
        /// <param name="products"></param>
        /// <param name="manufacturers"></param>
        /// <returns></returns>
        internal static bool VerifyPlu(IEnumerable<ProductForBarcodeScaleDto> products, BarcodeScaleDeviceManufacturers manufacturers)
        {
            // Finds PLU collisions before a save or download. If any exist, it shows one message
            // box listing each clash and its product names and returns false; otherwise it returns
            // true. For the AHT manufacturer, codes are first fitted to four characters.
            if (manufacturers == BarcodeScaleDeviceManufacturers.AHT)
            {
                //plu必须要4位
                var samePlu = products.GroupBy(o =>
                {
                    // Four-character codes stay as they are, longer ones keep their last four, and
                    // shorter ones are right-padded with '0'. Example: "12345"→"2345" collides
                    // with "92345", and "12"→"1200" collides with "1200".
                    return o.PluCode.Length >= 4 ? o.PluCode.Length <= 4 ? o.PluCode : o.PluCode.Substring(o.PluCode.Length - 4, 4) : o.PluCode.PadRight(4, '0');
                }).Where(o => o.Count() > 1);
                if (samePlu.Any())
                {
                    var info = LocalizeExtensions.Localize("PLU码重复（PLU超出称要求长度（4位）已自动截断），请检查！");
                    foreach (var item in samePlu)
                    {
                        var name = LocalizeExtensions.Localize("PLU码：");
                        var sameName = LocalizeExtensions.Localize("重复商品：");
                        info += $"{name}{item.Key} {sameName}{String.Join(",", item.Select(o => o.name))}";
                    }

                    AppMessageBox.Show(info, System.Windows.Forms.FormStartPosition.CenterScreen);
                    return false;
                }
            }
            else
            {
                // For every other manufacturer, only PLU codes that are exactly equal count as
                // duplicates.
                var samePlu2 = products.GroupBy(o => o.PluCode).Where(o => o.Count() > 1);
                if (samePlu2.Any())
                {
                    var info = LocalizeExtensions.Localize("PLU码重复，请检查！");
                    foreach (var item in samePlu2)
                    {
                        var name = LocalizeExtensions.Localize("PLU码：");
                        var sameName = LocalizeExtensions.Localize("重复商品：");
                        info += $"{name}{item.Key} {sameName}{String.Join(",", item.Select(o => o.name))}";
                    }

                    AppMessageBox.Show(info, System.Windows.Forms.FormStartPosition.CenterScreen);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 传输数据
        /// </summary>
        public IViewCommand TransferScaleCommand
        {
            get
            {
                // The getter builds a new command object on every read. The command sends the
                // currently selected products as PLUs to the saved scale after a PLU check and a
                // ping of the entered IP.
                ActionCommand cmd = new ActionCommand((obj) =>
                {
                    // PLU data can only go to a device that SaveCommand has stored.
                    if (this.ScaleDevice == null)
                    {
                        messageController.Alert(LocalizeExtensions.Localize("请先保存秤设置！"));
                        return;
                    }
                    if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在下发传秤，请稍后..."), () =>
                    {
                        // Resolves the driver for this device setting from the device service.
                        IBarcodeScaleDevice device = ObjectsContainer.GetObject<IBarcodeScaleDeviceServices>().GetDevice(this.ScaleDevice);
                        string errorMessage = string.Empty;
                        bool result = false;

                        // The discount flag is read from configuration at send time, so changing
                        // the setting affects the next transfer.
                        var products = GetProductForBarcodeScaleDevice(true, this.IsTSDiscountPrice);
                        // A PLU clash shows its own message box, and the delegate then returns
                        // false so the success alert below is skipped.
                        if (TransferScaleViewModel.VerifyPlu(products, this.ScaleDevice.DeviceManufacturers) == false) return result;

                        this.ScaleDevice.Apphandle = this.Apphandle;
                        bool networkStatus = false;
                        try
                        {
                            // The ping targets the IP typed into the form, which can differ from
                            // the saved ScaleDevice.Ip until SaveCommand runs.
                            Ping p = new Ping();
                            PingReply reply = p.Send(IpAddress);
                            networkStatus = reply.Status == IPStatus.Success;
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the ping is only logged; networkStatus stays
                            // false, so the offline message follows.
                            LoggerFactory.GetLogger().DebugAsync("TransferScaleViewModel-TransferScaleCommand（EX）：", ex);
                        }
                        if (networkStatus)
                        {
                            IProductUnitRepository unitRepository = ObjectsContainer.GetObject<IProductUnitRepository>();
                            // Base unit names are looked up in one call and written onto the
                            // products before download; products with no entry keep the unit name
                            // they already had.
                            Dictionary<long, string> productIdAndUnitName = unitRepository.GetAllBaseProductUnit(products.Select(T => T.uid));

                            foreach (ProductForBarcodeScaleDto product in products)
                            {
                                if (productIdAndUnitName.TryGetValue(product.uid, out string unitName))
                                {
                                    product.baseUnitName = unitName;
                                }
                            }
                            // On success, the transfer time and a completed state are saved on the
                            // device.
                            if (device.DownloadPLU(ScaleDevice, products, out errorMessage, true))
                            {
                                ScaleDevice.LastTransferPLUTime = DateTime.Now;
                                ScaleDevice.TransferState = LocalizeExtensions.Localize("PLU已完成下发！");
                                ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().UpdateDevice(ScaleDevice);
                                result = true;
                            }
                            else
                            {
                                // On failure, a default message is used when the driver gave none,
                                // and the failed state is saved on the device too.
                                if (string.IsNullOrEmpty(errorMessage))
                                {
                                    errorMessage = LocalizeExtensions.Localize("PLU下发失败,请重试！");
                                }
                                ScaleDevice.TransferState = LocalizeExtensions.Localize("PLU下发失败,请重试！");
                                ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().UpdateDevice(ScaleDevice);
                                result = false;
                            }
                        }
                        else
                        {
                            // When the scale is offline, nothing is sent and the device record is
                            // not updated.
                            errorMessage = "IP" + LocalizeExtensions.Localize("离线！", "Full", "离线！");
                            result = false;

                        }
                        if (result)
                        {
                            return true;
                        }
                        // Errors are alerted from inside the delegate; returning false keeps the
                        // outer success alert from showing.
                        messageController.Alert(errorMessage);
                        return false;
                    }, 0))
                    {
                        this.messageController.Alert(LocalizeExtensions.Localize("商品资料下发传秤成功！"));
                    }
                });
                return cmd;
            }
        }

        /// <summary>
        /// 下发热键数据命令
        /// </summary>
        public IViewCommand TransferHotkeyCommand
        {
            get
            {
                // Sends hotkeys from the saved hotkey file, not from the grid, so hotkey edits are
                // sent only after SaveCommand has written them.
                ActionCommand cmd = new ActionCommand((obj) =>
                {
                    if (this.ScaleDevice == null)
                    {
                        messageController.Alert(LocalizeExtensions.Localize("请先保存秤设置！"));
                        return;
                    }
                    if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在下发热键，请稍后..."), () =>
                    {
                        IBarcodeScaleDevice device = ObjectsContainer.GetObject<IBarcodeScaleDeviceServices>().GetDevice(this.ScaleDevice);
                        string errorMessage = string.Empty;
                        bool result = false;

                        string file = Path.Combine(SysHelperBase.APPTEMPPATH, String.Format("{0}.hotkeyDatas", ScaleDevice.Uid));

                        if (File.Exists(file))
                        {
                            var Json = File.ReadAllText(file, Encoding.Unicode);

                            // Only entries with a positive key are kept, so products that were
                            // saved only for their tick state are not sent.
                            var hotkeyItems = JsonHelper.ToObject<List<HotkeyItem>>(Json)?.Where(T => T.Key > 0);

                            if (TransferScaleViewModel.VerifyHotkeys(hotkeyItems) == false)
                                return result;

                            // When the file is missing or has no positive keys, result stays false
                            // and errorMessage stays empty, so the alert below gets an empty
                            // string.
                            if (hotkeyItems != null && hotkeyItems.Count() > 0)
                            {
                                IBarcodeScaleDeviceRepository deviceRepository = ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>();
                                // The hotkey layout is looked up by the device type of the saved
                                // setting.
                                var hotkeySetting = deviceRepository.GetHotkeySetting(ScaleDevice.DeviceType);
                                if (device.DownloadHotkey(ScaleDevice, hotkeySetting, hotkeyItems, out errorMessage))
                                {
                                    // Only a successful hotkey transfer updates the device record;
                                    // a failure leaves TransferState and the stored record
                                    // unchanged.
                                    ScaleDevice.LastTransferHotkeyTime = DateTime.Now;
                                    deviceRepository.UpdateDevice(ScaleDevice);
                                    result = true;
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(errorMessage))
                                    {
                                        errorMessage = LocalizeExtensions.Localize("热键下发失败,请重试！");
                                    }
                                    result = false;
                                }
                            }
                        }
                        if (result)
                        {
                            return true;
                        }
                        messageController.Alert(errorMessage);
                        return false;
                    }, 0))
                    {
                        this.messageController.Alert(LocalizeExtensions.Localize("热键下发成功！"));
                    }
                });
                return cmd;
            }
        }

        /// <summary>
        /// 保存命令
        /// </summary>
        public IViewCommand SaveCommand
        {
            get
            {
                // Validates the form, checks PLUs, then creates or updates the device record, with
                // its hotkey file, inside a waiting overlay.
                ActionCommand cmd = new ActionCommand((obj) =>
                {
                    Regex reg = new Regex(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
                    if (string.IsNullOrEmpty(this.IpAddress) || !reg.IsMatch(this.IpAddress))
                    {
                        this.messageController.Alert(LocalizeExtensions.Localize("请输入正确的IP地址！"));
                        return;
                    }

                    var port = 0;
                    // The port must parse to a positive int, except for device types 7001 and
                    // 8001. For those, a failed parse leaves port 0, and 0 is saved.
                    if ((!int.TryParse(this.Port, out port) || port <= 0) && SelectedDeviceType != 7001 && SelectedDeviceType != 8001)
                    {
                        this.messageController.Alert(LocalizeExtensions.Localize("请输入正确的端口号！"));
                        return;
                    }

                    if (this.SelectedDeviceType < 0)
                    {
                        this.messageController.Alert(LocalizeExtensions.Localize("请选择设备类型！"));
                        return;
                    }

                    // Remarks are capped at 200 characters; null or empty remarks pass.
                    if (!string.IsNullOrEmpty(Remark) && Remark.Length > 200)
                    {
                        messageController.Alert(LocalizeExtensions.Localize("备注信息长度不能超过200个字符！"));
                        return;
                    }

                    // The PLU check runs before the overlay and uses the manufacturer chosen in
                    // the form, not the saved one.
                    var products = this.GetProductForBarcodeScaleDevice(true);
                    if (TransferScaleViewModel.VerifyPlu(products, (BarcodeScaleDeviceManufacturers)this.selectedManufacturer) == false) return;

                    if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在保存秤设置，请稍后..."), () =>
                    {
                        // A new device gets a 32-character hex GUID as its Uid. Its hotkey file is
                        // written and validated before AddDevice, so a hotkey clash stops the save
                        // with no record added.
                        if (this.ScaleDevice == null)
                        {
                            ScaleDeviceSetting scaleSetting = new ScaleDeviceSetting()
                            {
                                DeviceName = this.DeviceName,
                                Categories = this.selectedCategorys,
                                DeviceType = (BarcodeScaleDeviceType)this.SelectedDeviceType,
                                Ip = this.IpAddress,
                                Port = port,
                                Remark = this.Remark,
                                IsAutoTransfer = this.IsAutoTransfer,
                                IsBindProduct = this.IsBindProduct,
                                Uid = Guid.NewGuid().ToString("N"),
                                Operate = Convert.ToInt32(EntityOperateType.Add)
                            };

                            if (SaveHotkeys(scaleSetting.Uid) == false)
                            {
                                return false;
                            }

                            ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().AddDevice(scaleSetting);
                            // From here on the transfer commands accept the device, and the delete
                            // control is refreshed through IsShowDelete.
                            ScaleDevice = scaleSetting;
                            RaiseNotifyPropertyChanged("IsShowDelete");
                        }
                        else
                        {
                            // The existing setting object is changed in place before the hotkey
                            // check. If the check fails, those in-memory values stay changed but
                            // UpdateDevice is not called.
                            this.ScaleDevice.DeviceName = this.DeviceName;
                            this.ScaleDevice.Categories = this.selectedCategorys;
                            this.ScaleDevice.DeviceType = (BarcodeScaleDeviceType)this.SelectedDeviceType;
                            this.ScaleDevice.Ip = this.IpAddress;
                            this.ScaleDevice.Port = port;
                            this.ScaleDevice.Remark = this.Remark;
                            this.ScaleDevice.IsAutoTransfer = this.IsAutoTransfer;
                            this.ScaleDevice.IsBindProduct = this.IsBindProduct;
                            this.ScaleDevice.Operate = Convert.ToInt32(EntityOperateType.Update);

                            if (SaveHotkeys(ScaleDevice.Uid) == false)
                            {
                                return false;
                            }

                            ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().UpdateDevice(this.ScaleDevice);
                        }
                        return true;
                    }, 0))
                    {
                        messageController.Alert(LocalizeExtensions.Localize("秤设置保存成功！"));
                    }
                });
                return cmd;
            }
        }


        public IViewCommand DownloadBarcodeScaleSDKCommand
        {
            get
            {
                // Downloads and unpacks the SDK executable for the chosen manufacturer into the
                // SDK folder, reporting the last progress message on failure.
                ActionCommand cmd = new ActionCommand((obj) =>
                {
                    if (this.SelectedManufacturer <= 0)
                    {
                        this.messageController.Alert(LocalizeExtensions.Localize("请选择条码秤厂商"));
                        return;
                    }

                    // For device type 5001, success is reported without downloading anything.
                    if (this.SelectedDeviceType == 5001)
                    {
                        messageController.Alert(LocalizeExtensions.Localize("下载条码秤SDK成功！"));
                        return;
                    }

                    // The name is the manufacturer enum member name plus "Common"; the remote file
                    // is that name with ".exe", and the local archive name adds ".GZip".
                    string exeName = Enum.GetName(typeof(BarcodeScaleDeviceManufacturers), this.SelectedManufacturer) + "Common";

                    if (string.IsNullOrEmpty(exeName))
                    {
                        messageController.Alert(LocalizeExtensions.Localize("未找到指定设备SDK！"));
                        return;
                    }

                    string msg = string.Empty;
                    if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在下载条码秤SDK，请稍后..."), () =>
                    {
                        return ObjectsContainer.GetObject<IDownloadServices>().DownloadGZipFileWithDecompress(string.Format("pospaltouch/{0}.exe", exeName), exeName + ".GZip", DeviceSDKHelper.BarcodeScaleDeviceSdkPath, (step) =>
                        {
                            // Each progress step overwrites msg, so a failure alert shows only the
                            // last step's message.
                            msg = step.Message;
                        });
                    }, 0))
                    {
                        messageController.Alert(LocalizeExtensions.Localize("下载条码秤SDK成功！"));
                    }
                    else
                    {
                        messageController.Alert(LocalizeExtensions.Localize("下载条码秤SDK失败，请检查！") + msg);
                    }
                });
                return cmd;
            }
        }

        /// <summary>
        /// Ignores key 0, groups the rest by key, and for any key used more than once shows one
        /// message box listing each key and its product names, then returns false.
        /// </summary>
        internal static bool VerifyHotkeys(IEnumerable<HotkeyItem> hotkeyItems)
        {
            var sameHotkeys = hotkeyItems.Where(o => o.Key != 0).GroupBy(o => o.Key).Where(o => o.Count() > 1);
            if (sameHotkeys.Any())
            {
                var InfoLocal = LocalizeExtensions.Localize("热键重复，请检查！");
                var keyLocal = LocalizeExtensions.Localize("热键：");
                var dupLocal = LocalizeExtensions.Localize("重复商品：");
                var info = InfoLocal;
                foreach (var item in sameHotkeys)
                {
                    info += $"{keyLocal}{item.Key} {dupLocal}{String.Join(",", item.Select(o => o.ProductName))}";

                }
                PosTouch.AppMessageBox.Show(info, System.Windows.Forms.FormStartPosition.CenterScreen);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the grid's hotkey state to the device's temp file after checking for duplicate
        /// keys. A row is saved if it is ticked or has a positive hotkey. Example: an unticked row
        /// with hotkey 5 is stored with IsTransfer false, so LoadProduct restores it unticked with
        /// key 5, and TransferHotkeyCommand still sends key 5.
        /// </summary>
        private bool SaveHotkeys(string deviceUid)
        {
            List<HotkeyItem> hotkeyItems = new List<HotkeyItem>();
            foreach (var item in DisplayProducts)
            {
                if (!item.IsProductChecked && (!item.HotKey.HasValue || item.HotKey <= 0))
                    continue;

                var p = item.ProductForBarcodeScaleInfo;
                hotkeyItems.Add(new HotkeyItem()
                {
                    ProductName = p.name,
                    Barcode = p.barcode,
                    Key = item.HotKey.HasValue ? item.HotKey.Value : 0,
                    PluCode = p.PluCode,
                    ProductUid = p.uid,
                    IsTransfer = item.IsProductChecked
                });
            }

            if (VerifyHotkeys(hotkeyItems) == false)
                return false;

            var Json = JsonHelper.ToJson(hotkeyItems);
            // Overwrites any earlier file in Unicode, matching how the readers decode it.
            File.WriteAllText(Path.Combine(SysHelperBase.APPTEMPPATH, String.Format("{0}.hotkeyDatas", deviceUid)), Json, Encoding.Unicode);

            return true;
        }

        /// <summary>
        /// 删除秤
        /// </summary>
        public bool DeleteScaleDevice()
        {
            // Returns the repository's result for the current ScaleDevice, which is null for a
            // scale that was never saved.
            return ObjectsContainer.GetObject<IBarcodeScaleDeviceRepository>().DeleteDevice(this.ScaleDevice);
        }

        public IViewCommand ShowHelpInfoCommand
        {
            get
            {
                ActionCommand cmd = new ActionCommand((obj) =>
                {
                    // Builds a bullet list of tips; the discount-price warnings are added only
                    // when that configuration is on.
                    var info = new StringBuilder();
                    info.AppendLine(LocalizeExtensions.Localize("● 收银机和条码秤需要在同一个网段才能通讯"));
                    info.AppendLine(LocalizeExtensions.Localize("● 如果是大华条码秤，plu将截取最后四位进行传秤（ 大华厂商规定plu不能大于4位）"));
                    
                    if (IsTSDiscountPrice)
                    {
                        //特价传秤提示文字
                        info.AppendLine(LocalizeExtensions.Localize("● 当前已开启“特价传秤”，特价活动商品将按特价下发\n 1.特价传秤开启后，条码秤格式必须为13位重量码 FFWWWWWNNNNNC ，否则会导致营业损失\n 2.特价活动有效期结束后，需及时传秤更新价格。否则会导致价签小计和收银小计不一致，引起客诉\n 3.如存在预包装商品，在传秤更新价格后，重新打印条码标签，否则可能会导致营业损失。"));
                    }

                    messageController.Alert(info.ToString());
                });
                return cmd;
            }
        }

        public IViewCommand AutoInitHotkeyCommand
        {
            get
            {
                // Numbers ticked rows 1, 2, 3… in grid order and clears unticked rows. Example:
                // ticked, unticked, ticked gives 1, null, 2. Nothing is written to the hotkey file
                // until SaveCommand runs.
                ActionCommand cmd = new ActionCommand((obj) =>
                {
                    if (this.DisplayProducts == null || this.DisplayProducts.Count == 0)
                    {
                        messageController.Alert(LocalizeExtensions.Localize("请先添加商品！"));
                        return;
                    }
                    int number = 1;
                    foreach (var item in this.DisplayProducts)
                    {
                        if (item.IsProductChecked)
                        {
                            item.HotKey = number++;
                        }
                        else
                        {
                            item.HotKey = null;
                        }
                    }

                });
                return cmd;
            }
        }

        public IViewCommand ExportCommand
        {
            get
            {
                ActionCommand cmd = new ActionCommand((obj) =>
                {
                    try
                    {
                        // Only a null grid is refused here; an empty grid goes on to produce a
                        // sheet with headers only.
                        if (this.DisplayProducts == null)
                        {
                            messageController.Alert(LocalizeExtensions.Localize("导出数据不存在，请确认！"));
                            return;
                        }
                        DataTable tblDatas = new DataTable("ExportDatas");
                        tblDatas.Columns.Add(LocalizeExtensions.Localize("热键"), Type.GetType("System.String"));
                        tblDatas.Columns.Add("PLU", Type.GetType("System.String"));
                        tblDatas.Columns.Add(LocalizeExtensions.Localize("品名"), Type.GetType("System.String"));
                        tblDatas.Columns.Add(LocalizeExtensions.Localize("单位"), Type.GetType("System.String"));
                        tblDatas.Columns.Add(LocalizeExtensions.Localize("单价"), Type.GetType("System.String"));
                        string msg = "";
                        // The rows are built inside the overlay. An exception there is logged, its
                        // message kept in msg, and the export stops with that message.
                        if (!WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在构建导出数据，请稍后..."), () =>
                        {
                            try
                            {
                                IProductUnitRepository unitRepository = ObjectsContainer.GetObject<IProductUnitRepository>();
                                Dictionary<long, string> productIdAndUnitName = unitRepository.GetAllBaseProductUnit(this.DisplayProducts.Select(T => T.ProductForBarcodeScaleInfo.uid));
                                foreach (ProductItemViemModel item in this.DisplayProducts)
                                {
                                    // A missing unit leaves unitName null, and the empty string is
                                    // written instead.
                                    productIdAndUnitName.TryGetValue(item.ProductForBarcodeScaleInfo.uid, out string unitName);

                                    // Only ticked rows are exported; a null hotkey becomes an
                                    // empty cell.
                                    if (item.IsProductChecked)
                                    {
                                        tblDatas.Rows.Add(item.HotKey, item.Plu, item.Name, unitName ?? "", item.ProductForBarcodeScaleInfo.sellPrice);
                                    }
                                }
                                return true;
                            }
                            catch (Exception ex)
                            {
                                msg = ex.Message;
                                LoggerFactory.GetLogger().Error(ex.Message, ex);
                                return false;
                            }
                        }, 0))
                        {
                            messageController.Alert(string.Format(LocalizeExtensions.Localize("导出数据构建失败，{0}，请确认！"), msg));
                            return;
                        }

                        using (MemoryStream ms = new MemoryStream())
                        {
                            IWorkbook workbook = null;

                            // Builds the workbook in memory first, so the file dialog is only
                            // shown once the content is ready.
                            workbook = new XSSFWorkbook();

                            ISheet sheet1;
                            sheet1 = workbook.CreateSheet();

                            IRow headerRow;
                            headerRow = sheet1.CreateRow(0);
                            foreach (DataColumn column in tblDatas.Columns)
                            {
                                // Row 0 holds the headers; DataColumn.Caption defaults to the
                                // column name, so these are the localized names added above.
                                headerRow.CreateCell(column.Ordinal).SetCellValue(column.Caption);
                            }

                            var rowIndex = 1;
                            foreach (DataRow row in tblDatas.Rows)
                            {
                                IRow dataRow;
                                dataRow = sheet1.CreateRow(rowIndex);
                                foreach (DataColumn column in tblDatas.Columns)
                                {
                                    // Every value is written as text, so prices and PLUs stay
                                    // exactly as they were formatted.
                                    dataRow.CreateCell(column.Ordinal).SetCellValue(row[column].ToString());
                                }
                                rowIndex++;
                            }
                            workbook.Write(ms);
                            ms.Flush();

                            SaveFileDialog sfd = new SaveFileDialog();
                            sfd.RestoreDirectory = true;
                            sfd.CheckPathExists = true;
                            sfd.Filter = LocalizeExtensions.Localize("文本文件(*.xls)|*.xls|文本文件(*.xlsx)|*.xlsx|All files (*.*)|*.*");
                            sfd.FileName = LocalizeExtensions.Localize("传秤数据");
                            // Cancelling the dialog ends the export without any message.
                            if (sfd.ShowDialog() == DialogResult.OK)
                            {
                                using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write))
                                {
                                    byte[] data = ms.ToArray();
                                    fs.Write(data, 0, data.Length);
                                    fs.Flush();
                                    data = null;

                                    this.messageController.Alert(LocalizeExtensions.Localize("导出成功！"));
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any error outside the row-building delegate, such as failing to open the
                        // target file, ends in this one generic alert.
                        messageController.Alert(LocalizeExtensions.Localize("导出数据错误，请重试！"));
                    }
                });
                return cmd;
            }
        }

        #endregion

    }
}
