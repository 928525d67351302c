/*
 * Drives one production run: the user picks a finished product, enters its quantity, adjusts
 * raw-material quantities by hand or from a scale, and submits. ProductionProductViewModel owns
 * the state. It rebuilds Materials whenever SelectedProduct is assigned and, for standard
 * production type 0, recomputes material quantities from the finished quantity. Focus flags on the
 * main product and on each material decide which item a scale reading goes to. Submit validates,
 * fetches buy prices, builds a request, sends it through IProduceServices, then optionally prints
 * a price tag. ProductionProductEntryViewModel and ProductionProductMaterialViewModel wrap the
 * finished-product config and each material item for binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;

namespace PeltaLin.ProductModule.ViewModels.ProductionProduct
{
    public class ProductionProductViewModel : Bindable
    {
        private ProductionProductEntryViewModel selectedProduct;
        private decimal quantity;
        private bool isSubmitting;
        private bool isGetWeight;
        private bool isMainFocusItem;
        private bool isPrintPriceTag;
        /// <summary>
        /// Generated once per instance, so every Submit from the same view model sends the same
        /// uid.
        /// </summary>
        private readonly long produceUid;
        private readonly IProductionProductRepository productionRepository;
        private readonly ISystemSettingRepository systemSettingRepository;
        /// <summary>
        /// Read only in the constructor. Unlike the weight and price-tag flags, it has no setter
        /// and is never saved back.
        /// </summary>
        private readonly bool isKeyboardEnabled;

        public ProductionProductViewModel(ProductionProductEntryViewModel product)
        {
            produceUid = UIdGenerator.CreateNew();
            productionRepository = new ProductionProductRepository();
            systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // The keyboard defaults to enabled when the setting is absent (default "1"). Weighing
            // and price-tag printing default to off, because their default "" never equals "1".
            isKeyboardEnabled = systemSettingRepository.GetValue(SystemSettingKey.RecipeMakeEnableVirtualKeyboard, "1") == "1";
            isGetWeight = systemSettingRepository.GetValue(SystemSettingKey.ProductProductionIsGetWeight, "") == "1";
            isPrintPriceTag = systemSettingRepository.GetValue(SystemSettingKey.ProductProductionIsPrintPriceTag, "") == "1";
            Materials = new ObservableCollection<ProductionProductMaterialViewModel>();

            // Assigning through the property rather than the field runs BuildMaterials, so
            // Materials must already exist at this point.
            SelectedProduct = product;
        }

        public ObservableCollection<ProductionProductMaterialViewModel> Materials { get; private set; }

        public ProductionProductEntryViewModel SelectedProduct
        {
            get { return selectedProduct; }
            // Every assignment, even of the same entry, clears Materials, resets Quantity to 0 and
            // rebuilds the list from the new config.
            set
            {
                selectedProduct = value;
                BuildMaterials();
                RaiseNotifyPropertyChanged("SelectedProduct");
                RaiseNotifyPropertyChanged("CurrentWeightProductName");
                RaiseNotifyPropertyChanged("IsShowCurrentWeightProductName");
            }
        }

        public decimal Quantity
        {
            get { return quantity; }
            // Setting the finished quantity rescales standard-type materials; for example,
            // ItemQuantity 0.5 with Quantity 4 gives that material 2. Custom-type materials keep
            // their entered values.
            set
            {
                quantity = value;
                RefreshStandardQuantities();
                RaiseNotifyPropertyChanged("Quantity");
            }
        }

        public bool IsSubmitting
        {
            get { return isSubmitting; }
            // Only Submit changes this. It is true from just before the login check until Submit
            // returns.
            private set
            {
                isSubmitting = value;
                RaiseNotifyPropertyChanged("IsSubmitting");
            }
        }

        public bool IsGetWeight
        {
            get { return isGetWeight; }
            set
            {
                // Returning on an unchanged value avoids rewriting the setting and raising
                // notifications needlessly.
                if (isGetWeight == value)
                {
                    return;
                }

                isGetWeight = value;
                RaiseNotifyPropertyChanged("IsGetWeight");
                RaiseNotifyPropertyChanged("CurrentWeightProductName");
                RaiseNotifyPropertyChanged("IsShowCurrentWeightProductName");
                try
                {
                    // The new value is persisted as "1" or "0". A save failure is only logged, so
                    // the in-memory flag stays changed for this session.
                    systemSettingRepository.Set(SystemSettingKey.ProductProductionIsGetWeight, value ? "1" : "0", "新版生产制作是否启用读秤（客户端本地设置，不需要同步云端系统设置）");
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("保存新版生产制作读秤设置失败", ex);
                }
            }
        }

        public bool IsKeyboardEnabled
        {
            get { return isKeyboardEnabled; }
        }

        public bool IsPrintPriceTag
        {
            get { return isPrintPriceTag; }
            set
            {
                if (isPrintPriceTag == value)
                {
                    return;
                }

                // Same pattern as IsGetWeight: the value changes in memory first and is then
                // persisted; save failures are logged and swallowed.
                isPrintPriceTag = value;
                RaiseNotifyPropertyChanged("IsPrintPriceTag");
                try
                {
                    systemSettingRepository.Set(SystemSettingKey.ProductProductionIsPrintPriceTag, value ? "1" : "0", "新版生产制作打印标价签");
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("保存新版生产制作标价签设置失败", ex);
                }
            }
        }

        public bool IsMainFocusItem
        {
            get { return isMainFocusItem; }
            set
            {
                isMainFocusItem = value;
                // Focusing the main product clears focus from every material, so a scale reading
                // goes to the finished product. Setting false leaves material focus untouched.
                if (value)
                {
                    foreach (var item in Materials)
                    {
                        item.IsFocusItem = false;
                    }
                }

                RaiseNotifyPropertyChanged("IsMainFocusItem");
                RaiseNotifyPropertyChanged("CurrentWeightProductName");
                RaiseNotifyPropertyChanged("IsShowCurrentWeightProductName");
            }
        }

        /// <summary>
        /// Names the item a scale reading would go to. It is empty whenever weighing is off. It is
        /// the main product when that has focus and is weighed. Otherwise it is the first focused
        /// material that is weighed, else empty.
        /// </summary>
        public string CurrentWeightProductName
        {
            get
            {
                if (!IsGetWeight)
                {
                    return string.Empty;
                }

                if (IsMainFocusItem && SelectedProduct != null && SelectedProduct.IsWeightProduct)
                {
                    return SelectedProduct.Name;
                }

                var focusedMaterial = Materials.FirstOrDefault(o => o.IsFocusItem);
                if (focusedMaterial != null && focusedMaterial.IsWeightProduct)
                {
                    return focusedMaterial.Name;
                }

                return string.Empty;
            }
        }

        public bool IsShowCurrentWeightProductName
        {
            get { return !string.IsNullOrWhiteSpace(CurrentWeightProductName); }
        }

        /// <summary>
        /// True only for custom production (type 1) whose config allows modifying item products.
        /// AddMaterial checks this first, which also guarantees SelectedProduct is not null there.
        /// </summary>
        public bool CanModifyMaterials
        {
            get
            {
                return SelectedProduct != null
                    && SelectedProduct.Config.ProductionType == 1
                    && SelectedProduct.Config.IsModifyItemProduct == 1;
            }
        }

        /// <summary>
        /// Routes a scale reading to the focused target, converted to that item's configured unit.
        /// Readings of zero or below, and any reading while weighing is off, are ignored.
        /// </summary>
        public void ApplyWeight(decimal weight)
        {
            if (!IsGetWeight || weight <= 0)
            {
                return;
            }

            if (IsMainFocusItem && SelectedProduct != null && SelectedProduct.IsWeightProduct)
            {
                Quantity = GetConfiguredUnitQuantity(weight, SelectedProduct.BaseUnitName, SelectedProduct.UnitExchangeQuantity);
                return;
            }

            // Unlike CurrentWeightProductName, this also requires CanEdit, so a focused read-only
            // standard-type material is never overwritten by the scale.
            var focusedMaterial = Materials.FirstOrDefault(o => o.IsFocusItem && o.CanEdit);
            if (focusedMaterial != null && focusedMaterial.IsWeightProduct)
            {
                focusedMaterial.Quantity = GetConfiguredUnitQuantity(weight, focusedMaterial.BaseUnitName, focusedMaterial.UnitExchangeQuantity);
            }
        }

        /// <summary>
        /// Focuses exactly the given instance, matched by reference, and unfocuses the rest.
        /// Passing null or an unlisted object leaves no material focused.
        /// </summary>
        public void SetMaterialFocus(ProductionProductMaterialViewModel material)
        {
            IsMainFocusItem = false;
            foreach (var item in Materials)
            {
                item.IsFocusItem = ReferenceEquals(item, material);
            }
            RaiseNotifyPropertyChanged("CurrentWeightProductName");
            RaiseNotifyPropertyChanged("IsShowCurrentWeightProductName");
        }

        /// <summary>
        /// Only unfocuses the given material; every other focus flag, including the main product's,
        /// is left as it is.
        /// </summary>
        public void ClearMaterialFocus(ProductionProductMaterialViewModel material)
        {
            if (material != null)
            {
                material.IsFocusItem = false;
            }
            RaiseNotifyPropertyChanged("CurrentWeightProductName");
            RaiseNotifyPropertyChanged("IsShowCurrentWeightProductName");
        }

        /// <summary>
        /// Returns true when the service accepted the run; message is then empty or carries a
        /// price-tag print warning. Checks run in this order: product and quantity, negative
        /// materials, finished unit, missing items, at least one used material, their units, login,
        /// then buy prices. Each failure returns false with its own localized message.
        /// </summary>
        public bool Submit(out string message)
        {
            message = string.Empty;
            // Recomputed first so standard-type quantities match the current Quantity before they
            // are validated and sent.
            RefreshStandardQuantities();

            if (SelectedProduct == null || Quantity <= 0)
            {
                message = "请选择制作商品并填写大于0的成品数量。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (Materials.Any(o => o.Quantity < 0))
            {
                message = "原料实际用量不能小于0。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (!SelectedProduct.IsUnitValid)
            {
                message = "制作商品单位尚未同步，请手动同步后重试。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (SelectedProduct.Config.HasMissingItemProducts)
            {
                message = "部分生产原料商品尚未同步，请手动同步后重试。".Localize("PeltaLin.ProductModule");
                return false;
            }

            // Only materials with a positive quantity are sent. Zero rows are dropped, so a list
            // of all zeros fails here.
            var usedMaterials = Materials.Where(o => o.Quantity > 0).ToList();
            if (usedMaterials.Count == 0)
            {
                message = "请至少填写一种本次使用的原料数量。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (usedMaterials.Any(o => !o.IsUnitValid))
            {
                message = "部分生产原料单位尚未同步，请手动同步后重试。".Localize("PeltaLin.ProductModule");
                return false;
            }

            // Set before the login check, so the finally below resets it on every later path,
            // including the early returns.
            IsSubmitting = true;
            try
            {
                if (SecurityContext.Account == null || Cashier.Current == null)
                {
                    message = "当前账号或收银员信息无效，请重新登录后再试。".Localize("PeltaLin.ProductModule");
                    return false;
                }

                // Prices are fetched only for used materials. A used product with no entry in the
                // result is rejected before anything is sent.
                var buyPrices = productionRepository.GetProductBaseBuyPrices(usedMaterials.Select(o => o.Product.uId));
                if (usedMaterials.Any(o => !buyPrices.ContainsKey(o.Product.uId)))
                {
                    message = "部分生产原料商品已变更，请同步商品后重试。".Localize("PeltaLin.ProductModule");
                    return false;
                }

                // finishedBaseQuantity converts the entered quantity to the base unit; for
                // example, Quantity 2 with UnitExchangeQuantity 500 sends 1000. Substandard
                // quantity is 0, guide and producer are null, and the cashier is the current one.
                var request = new ProductionProductProduceRequestModel
                {
                    Account = SecurityContext.Account.Account,
                    Password = SecurityContext.Account.Password,
                    uid = produceUid,
                    finishedProductUid = SelectedProduct.Product.uId,
                    produceTime = DateTime.Now,
                    finishedProductUnitUid = SelectedProduct.Config.UnitInfo.UnitUid,
                    finishedQuantity = Quantity,
                    finishedBaseQuantity = Quantity * SelectedProduct.UnitExchangeQuantity,
                    finishedBaseProductUnitUid = SelectedProduct.BaseUnitUid,
                    costAccountingType = SelectedProduct.Config.CostAccountingType,
                    substandardQuantity = 0,
                    remark = null,
                    produceStaff = new ProductionProductProduceStaff
                    {
                        cashierUid = Cashier.Current.UId,
                        guiderUid = null,
                        producerUid = null,
                        operationStaffType = 1
                    },
                    materials = usedMaterials.Select(o =>
                    {
                        // Same base conversion per material: quantity 3 with exchange 0.5 gives
                        // base 1.5.
                        var baseQuantity = o.Quantity * o.UnitExchangeQuantity;
                        // The ContainsKey check above guarantees this lookup succeeds. The total
                        // below is baseQuantity × buyPrice rounded to 2 places away from zero; for
                        // example, 1.5 × 3.333 = 4.9995 becomes 5.00.
                        var buyPrice = buyPrices[o.Product.uId];
                        return new ProductionProductMaterialRequest
                        {
                            productUid = o.Product.uId,
                            productUnitUid = o.Config.UnitInfo.UnitUid,
                            quantity = o.Quantity,
                            baseQuantity = baseQuantity,
                            baseProductUnitUid = o.BaseUnitUid,
                            buyPrice = buyPrice,
                            totalBuyPrice = Math.Round(baseQuantity * buyPrice, 2, MidpointRounding.AwayFromZero),
                            joinBuyPriceCalculate = 1
                        };
                    }).ToList()
                };

                var service = InstanceFactory.Current.GetInstance<IProduceServices>();
                var serviceMessage = string.Empty;
                // The service call runs inside LockForWPF with a waiting text. When that returns
                // false, the service's own message is passed back unchanged.
                if (!WaitingWorkerThread.LockForWPF("正在提交生产制作数据，请稍后...".Localize("PeltaLin.ProductModule"), () => service.SubmitProductionProduct(request, out serviceMessage)))
                {
                    message = serviceMessage;
                    return false;
                }

                // Printing happens only after a successful submit. A print failure does not undo
                // the submit, so Submit still returns true with a warning in message.
                if (IsPrintPriceTag)
                {
                    string printMessage;
                    if (!TryPrintPriceTag(out printMessage))
                    {
                        message = "生产制作成功，但标价签打印失败。".Localize("PeltaLin.ProductModule") + Environment.NewLine + printMessage;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception while building the request, calling the service or printing is
                // logged and reported as a generic failure.
                message = "生产制作提交失败，请稍后重试。".Localize("PeltaLin.ProductModule");
                LoggerFactory.GetLogger().ErrorAsync("新版生产制作提交处理异常", ex);
                return false;
            }
            finally
            {
                IsSubmitting = false;
            }
        }

        /// <summary>
        /// Checks run in order: the configuration permits it, the product exists and is not
        /// disabled (enable -1), it is not the finished product, its type is allowed, and it is not
        /// already listed.
        /// </summary>
        public bool AddMaterial(Product product, out string message)
        {
            message = string.Empty;
            if (!CanModifyMaterials)
            {
                message = "当前生产配置不允许添加原料。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (product == null || product.enable == -1)
            {
                message = "未找到可用的原料商品。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (product.uId == SelectedProduct.Product.uId)
            {
                message = "制作商品不能同时作为本次原料。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (product.noStock == 1 || product.isCaseProduct == 1 || product.attribute9 == "1" || product.attribute9 == "3")
            {
                message = "该商品类型不能作为生产原料。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (Materials.Any(o => o.Product.uId == product.uId))
            {
                message = "该原料已在列表中。".Localize("PeltaLin.ProductModule");
                return false;
            }

            // The new item uses the base unit as both unit and base unit with exchange 1, so its
            // quantity is already in base units.
            var unit = product.baseUnit;
            var hasValidUnit = unit != null && unit.UId > 0 && !string.IsNullOrWhiteSpace(unit.Name);
            // Passing canEdit true with no ItemQuantity starts the row at quantity 0, editable and
            // writable by the scale.
            Materials.Add(new ProductionProductMaterialViewModel(new ProductionProductItem
            {
                Product = product,
                UnitInfo = new ProductionProductUnitInfo
                {
                    UnitUid = hasValidUnit ? (long?)unit.UId : null,
                    BaseUnitUid = hasValidUnit ? (long?)unit.UId : null,
                    UnitName = hasValidUnit ? unit.Name : string.Empty,
                    BaseUnitName = hasValidUnit ? unit.Name : string.Empty,
                    ExchangeQuantity = 1,
                    IsValid = true
                }
            }, true));
            return true;
        }

        private void BuildMaterials()
        {
            Materials.Clear();
            // Resetting Quantity here runs RefreshStandardQuantities on the now-empty list, so it
            // touches no material. New rows take their starting quantity from their own
            // constructor.
            Quantity = 0;
            if (SelectedProduct == null)
            {
                return;
            }

            // Items with no Product are skipped. For custom production (type 1), rows are editable
            // and start at their configured ItemQuantity. For other types, rows are read-only and
            // start at 0.
            foreach (var item in SelectedProduct.Config.Items)
            {
                if (item.Product == null)
                {
                    continue;
                }

                Materials.Add(new ProductionProductMaterialViewModel(item, SelectedProduct.Config.ProductionType == 1));
            }

            RaiseNotifyPropertyChanged("CanModifyMaterials");
            RaiseNotifyPropertyChanged("CurrentWeightProductName");
            RaiseNotifyPropertyChanged("IsShowCurrentWeightProductName");
        }

        /// <summary>
        /// Applies only to standard production (type 0). Each material with a per-unit ItemQuantity
        /// gets ItemQuantity × Quantity; materials without one keep their value.
        /// </summary>
        private void RefreshStandardQuantities()
        {
            if (SelectedProduct == null || SelectedProduct.Config.ProductionType != 0)
            {
                return;
            }

            foreach (var material in Materials)
            {
                if (material.Config.ItemQuantity.HasValue)
                {
                    material.SetCalculatedQuantity(material.Config.ItemQuantity.Value * Quantity);
                }
            }
        }

        /// <summary>
        /// Converts a raw scale weight to the item's base unit via ConversionHelper, then to the
        /// configured unit by dividing by the exchange quantity; for example, base 3 with exchange
        /// 1.5 gives 2. A missing UnitInfo yields exchange 0, which returns 0 instead of dividing
        /// by zero.
        /// </summary>
        private static decimal GetConfiguredUnitQuantity(decimal weight, string baseUnitName, decimal exchangeQuantity)
        {
            var baseQuantity = ConversionHelper.GetConversionQty(weight, baseUnitName);
            if (exchangeQuantity <= 0)
            {
                return 0;
            }

            return baseQuantity / exchangeQuantity;
        }

        /// <summary>
        /// Queues one price tag for the finished product with the current Quantity. The product
        /// must exist and have a non-blank barcode.
        /// </summary>
        private bool TryPrintPriceTag(out string message)
        {
            message = string.Empty;
            var product = SelectedProduct == null ? null : SelectedProduct.Product;
            if (product == null)
            {
                message = "未找到需要打印标价签的商品。".Localize("PeltaLin.ProductModule");
                return false;
            }

            if (string.IsNullOrWhiteSpace(product.barcode))
            {
                message = "商品条码不能为空！".Localize("PeltaLin.ProductModule");
                return false;
            }

            PosTouch._Common.Printer.Template.ProductLabelPrinterTempModel localizationParams = null;
            var success = false;
            try
            {
                localizationParams = new PosTouch._Common.Printer.Template.ProductLabelPrinterTempModel
                {
                    Barcode = product.barcode,
                    CustomerPrice = product.customerPrice,
                    Qty = Quantity,
                    ProductName = product.name,
                    TimeOfPrint = DateTime.Now,
                    Unit = SelectedProduct.UnitName,
                    SellPrice = product.sellPrice,
                    StoreName = SecurityContext.Account == null ? string.Empty : SecurityContext.Account.Company,
                    P = product
                };

                var olvPrintheader = new PosTouch._Common.Printer.Template.ProductLabelPrintParams
                {
                    PrintType = PrintTypeEnum.PRINT
                };
                // The queued tag is rendered while PrintType is PRINT. The header is then switched
                // to PREVIEW, so the preview text comes from a separate render of the same model.
                var tagList = new List<string>
                {
                    new PosTouch._Common.Printer.Template.ProductLabelPrinterTemp(localizationParams, olvPrintheader).GetPrintContext()
                };
                var textList = new List<string>();
                var previewData = new List<Dictionary<string, Image>>();
                // Preview text and images are added only when the label preview setting is "1";
                // otherwise both lists reach the printer empty.
                if (systemSettingRepository.EqualsValue(SystemSettingKey.ProductLabelIsPrintPreview, "1", ""))
                {
                    olvPrintheader.PrintType = PrintTypeEnum.PREVIEW;
                    textList.Add(new PosTouch._Common.Printer.Template.ProductLabelPrinterTemp(localizationParams, olvPrintheader).GetPrintContext());
                    previewData.Add(localizationParams.OutResult);
                }

                AppPrinter.getAppPrinter().AddTagItem(tagList, textList, string.Empty, previewData);
                success = true;
                return true;
            }
            catch (Exception ex)
            {
                message = "标价签打印失败，请检查打印设置。".Localize("PeltaLin.ProductModule");
                LoggerFactory.GetLogger().ErrorAsync("新版生产制作固定标价签打印失败", ex);
                return false;
            }
            finally
            {
                // On failure, the preview images rendered into OutResult are disposed and the
                // dictionary is cleared. On success they are left alone, since previewData passed
                // to AddTagItem holds that same dictionary.
                if (!success && localizationParams != null && localizationParams.OutResult != null)
                {
                    foreach (var image in localizationParams.OutResult.Values)
                    {
                        if (image != null)
                        {
                            image.Dispose();
                        }
                    }
                    localizationParams.OutResult.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Read-only binding wrapper over a finished-product config. When UnitInfo is null, unit names
    /// fall back to empty, the base uid to null and the exchange to 0, and IsUnitValid is false.
    /// </summary>
    public class ProductionProductEntryViewModel
    {
        public ProductionProductEntryViewModel(PeltaLin.Domain.Objects.ProductionProduct config)
        {
            Config = config;
            Product = config.Product;
            ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(Product.minPicPath, false, true);
            // Weighed status is looked up once at construction, so later repository changes are
            // not reflected.
            IsWeightProduct = ObjectsContainer.GetObject<IProductRepository>(false).IsWeighProduct(Product.uId);
        }

        public PeltaLin.Domain.Objects.ProductionProduct Config { get; private set; }
        public Product Product { get; private set; }
        public ImageSource ProductImageSource { get; private set; }
        public string Name { get { return Product.name; } }
        public string Barcode { get { return Product.barcode; } }
        public string UnitName { get { return Config.UnitInfo == null ? string.Empty : Config.UnitInfo.UnitName; } }
        public string BaseUnitName { get { return Config.UnitInfo == null ? string.Empty : Config.UnitInfo.BaseUnitName; } }
        public long? BaseUnitUid { get { return Config.UnitInfo == null ? null : Config.UnitInfo.BaseUnitUid; } }
        public decimal UnitExchangeQuantity
        {
            get { return Config.UnitInfo == null ? 0 : Config.UnitInfo.ExchangeQuantity; }
        }

        public bool IsUnitValid
        {
            get { return Config.UnitInfo != null && Config.UnitInfo.IsValid; }
        }

        public string ProductionTypeName
        {
            get { return Config.ProductionType == 0 ? "标准用量".Localize("PeltaLin.ProductModule") : "自定义用量".Localize("PeltaLin.ProductModule"); }
        }

        public bool IsWeightProduct { get; private set; }
    }

    /// <summary>
    /// Bindable row for one raw material. CanEdit is fixed at construction and decides both the
    /// starting quantity and whether the scale may write to the row.
    /// </summary>
    public class ProductionProductMaterialViewModel : Bindable
    {
        private decimal quantity;
        private bool isFocusItem;

        public ProductionProductMaterialViewModel(ProductionProductItem config, bool canEdit)
        {
            Config = config;
            Product = config.Product;
            CanEdit = canEdit;
            // Editable rows start at the configured ItemQuantity, or 0 when none is set. Read-only
            // rows start at 0 and are filled by RefreshStandardQuantities.
            quantity = canEdit ? config.ItemQuantity.GetValueOrDefault() : 0;
            ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(Product.minPicPath, false, true);
            IsWeightProduct = ObjectsContainer.GetObject<IProductRepository>(false).IsWeighProduct(Product.uId);
        }

        public ProductionProductItem Config { get; private set; }
        public Product Product { get; private set; }
        public ImageSource ProductImageSource { get; private set; }
        public string Name { get { return Product.name; } }
        public string UnitName { get { return Config.UnitInfo == null ? string.Empty : Config.UnitInfo.UnitName; } }
        public bool HasUnitName { get { return !string.IsNullOrWhiteSpace(UnitName); } }
        /// <summary>
        /// The custom unit label shows only for editable rows that have a non-blank unit name.
        /// </summary>
        public bool IsShowCustomUnitName { get { return CanEdit && HasUnitName; } }
        public string BaseUnitName { get { return Config.UnitInfo == null ? string.Empty : Config.UnitInfo.BaseUnitName; } }
        public long? BaseUnitUid { get { return Config.UnitInfo == null ? null : Config.UnitInfo.BaseUnitUid; } }
        public decimal UnitExchangeQuantity
        {
            get { return Config.UnitInfo == null ? 0 : Config.UnitInfo.ExchangeQuantity; }
        }

        public bool IsUnitValid
        {
            get { return Config.UnitInfo != null && Config.UnitInfo.IsValid; }
        }
        public bool CanEdit { get; private set; }
        public bool IsWeightProduct { get; private set; }
        public bool IsFocusItem
        {
            get { return isFocusItem; }
            set
            {
                isFocusItem = value;
                RaiseNotifyPropertyChanged("IsFocusItem");
            }
        }

        /// <summary>
        /// A positive quantity marks the row as used; Submit sends exactly these rows.
        /// </summary>
        public bool IsUsed
        {
            get { return quantity > 0; }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                RaiseNotifyPropertyChanged("Quantity");
                RaiseNotifyPropertyChanged("IsUsed");
            }
        }

        /// <summary>
        /// Same effect as the Quantity setter; RefreshStandardQuantities writes computed amounts
        /// through this method.
        /// </summary>
        public void SetCalculatedQuantity(decimal value)
        {
            quantity = value;
            RaiseNotifyPropertyChanged("Quantity");
            RaiseNotifyPropertyChanged("IsUsed");
        }
    }
}
