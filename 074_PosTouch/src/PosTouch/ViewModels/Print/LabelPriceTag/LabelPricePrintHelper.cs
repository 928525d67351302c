/*
 * Builds product price-tag and inventory labels for the selected items and sends them either to a
 * queued GDI print task or to the app printer as text print contexts. PrintTag hands the
 * industries it lists to PrintTagWithInventoryLabel, which follows the same two branches but never
 * uses an InventoryLabelController. In both methods the branch depends on whether the template
 * named by the SingleDishPrintingTemplateID setting has the PriceTag spec type. That GDI branch
 * first calls CheckRFIDPrinter to validate barcodes and fetch per-product RFID start numbers.
 * PrintPriceTag chooses between an RFID price-tag queue and the InventoryLabelController using the
 * BestPricePrintingTemplateID setting.
 */
using PeltaLin;
using PeltaLin.Common;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Print;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch._Common.Printer.PrintDataReader.Label;
using PosTouch._Common.Printer.Template;
using PosTouch.P;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;

namespace PosTouch.ViewModels.Print.LabelPriceTag
{
    /// <summary>
    /// Stateless static helper; the only shared state it touches is the static
    /// InventoryLabelTempletFileManager.templetType, which it sets before checking for a template
    /// file.
    /// </summary>
    class LabelPricePrintHelper
    {
        /// <summary>
        /// Prints labels for every selected item in productList; unselected items are skipped in
        /// every branch, and pageViewModel may be null, in which case no queue task is created.
        /// </summary>
        internal static void PrintTag(IEnumerable<ProductItemViewModel> productList, LabelPriceTagViewModel pageViewModel)
        {
            ISystemSettingRepository SystemSettingReactory = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // For the listed industry versions, the whole job is delegated and this method returns
            // without touching the inventory-label template check below.
            if (new IndustryVersion[] { IndustryVersion.None, IndustryVersion.Silk, IndustryVersion.BeautySalon, IndustryVersion.Clothing, IndustryVersion.Footwear, IndustryVersion.Tyre, IndustryVersion.Mirco }.Contains(PosClientContext.IndustryVersion))
            {
                PrintTagWithInventoryLabel(productList, pageViewModel);
                return;
            }
            InventoryLabelController labelControler = null;
            // Set before checkAllowInventoryLabel is called, the same order PrintPriceTag uses,
            // where 0 is noted as the product price tag type.
            InventoryLabelTempletFileManager.templetType = 0;
            // When a template file is allowed, every selected product is printed through
            // labelControler in either branch instead of building models here.
            if (InventoryLabelTempletFileManager.checkAllowInventoryLabel())
            {
                labelControler = new InventoryLabelController();
            }
            List<string> printContextList = new List<string>();
            List<string> printContextListForDishInfo = new List<string>();
            List<Dictionary<string, Image>> outImageLists = new List<Dictionary<string, Image>>();
            String outPutResult = "";
            short printNumber = 0;
            IUserOptionRepository UserOptionReactory = ObjectsContainer.GetObject<IUserOptionRepository>();
            UserOption option = UserOptionReactory.Get();
            string remark = option.GetLabelMessage();
            ILabelPrintingTemplateRepository labelRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>();
            // A missing setting falls back to "0"; a non-numeric stored value makes
            // Convert.ToInt64 throw before anything is printed.
            string value = SystemSettingReactory.GetValue(SystemSettingKey.SingleDishPrintingTemplateID, "0");
            LabelPrintingTemplate LabelPrintingTemplate = labelRepository.GetLablePrintingTemplate(Convert.ToInt64(value));
            // A null template makes the null-conditional comparison false, so an unknown template
            // ID goes to the text-context branch.
            if (LabelPrintingTemplate?.specType == (short)AreaEnum.PriceTag)
            {
                Dictionary<long, int> productRfidStart = new Dictionary<long, int>();
                // The RFID check and server lookup only run when no controller will print; on
                // failure the method returns before switching the view or queueing anything.
                if (labelControler == null)
                        {
                    bool isSuccess = CheckRFIDPrinter(productList, productRfidStart);
                    if (!isSuccess) return;
                        }
                // Switching to the PrintQueue sub view is expected to make ContentSubViewModel a
                // LabelQueueViewModel; if it is not, no task is queued and only the final
                // AddTagItem call runs with empty lists.
                pageViewModel?.ShowSubView(PrintPriceTagSubPageEnum.PrintQueue, productList);
                if (pageViewModel?.ContentSubViewModel is LabelQueueViewModel LabelQueueViewModel)
                {
                    List<object> modelLists = new List<object>();
                    foreach (ProductItemViewModel itemModel in productList)
                    {
                        if (!itemModel.IsSelected)
                            continue;
                        // A print count above the Int16 range makes Convert.ToInt16 throw and
                        // stops the whole loop.
                        printNumber = Convert.ToInt16(itemModel.PrintNumber);
                        Product item = itemModel.Product;
                        if (labelControler == null)
                        {                           
                            // One model per product carries printQuantity, so copies are expanded
                            // by the print task rather than by a loop here.
                            GetProductNewAttribute(item, out string bCode, out string color, out string rule);                           
                            // Products with no start number returned by CheckRFIDPrinter get
                            // RfidStart 0 here, while PrintTagWithInventoryLabel uses 1 for the
                            // same case.
                            modelLists.Add(new NewProductGDIPrinterTempModel()
                            {
                                printQuantity = printNumber,

                                //标签对象
                                StoreName = SecurityContext.Account.Company,
                                ProductName = item.name,
                                Category = itemModel.CategoryName,
                                SellPrice = item.sellPrice,
                                CustomerPrice = item.customerPrice,
                                Qty = printNumber,
                                Color = color,
                                Rule = rule,
                                Remark = remark,
                                P = item,
                                Barcode = bCode,
                                TimeOfPrint = DateTime.Now,
                                RfidStart = productRfidStart.ContainsKey(item.uId) ? productRfidStart[item.uId] : 0
                            });
                        }
                        else
                        {
                            labelControler.Print(item, printNumber, 1, 0, "");
                        }
                    }

                    IPrintService printService = PrintServiceFactory.Create();
                    // The reader is flagged for the RFID printer even when no RFID SDK type is
                    // configured and the start dictionary is empty.
                    GDIPrintDataReader gdiPrintDataReader = new GDIPrintDataReader(LabelType.Inventory);
                    gdiPrintDataReader.isUseRFIDPrinter = true;
                    // Queue size is labels per page, columns times rows, each falling back to 1
                    // when the margin is null; for example 3 columns and 2 rows give 6, and a null
                    // margin gives 1.
                    LabelQueueViewModel.PrintQueueNumber = (gdiPrintDataReader.MarginWithGraphicsUnit?.columnNum ?? 1) * (gdiPrintDataReader.MarginWithGraphicsUnit?.rowNum ?? 1);
                    // The executor returned by AddPrintTask is kept on the queue view model, and
                    // PrintSuccessCallBack is passed as the task's success callback.
                    LabelQueueViewModel.PrintExecutor = printService.AddPrintTask(PrintAction.LabelPrint, modelLists, gdiPrintDataReader, null, LabelQueueViewModel.PrintSuccessCallBack);
                }
            }
            else
            {
            // Text branch: each selected product becomes one rendered print context per copy,
            // collected and sent together after the loop.
            foreach (ProductItemViewModel itemModel in productList)
            {
                if (!itemModel.IsSelected)
                    continue;
                printNumber = Convert.ToInt16(itemModel.PrintNumber);
                Product item = itemModel.Product;
                if (labelControler == null)
                {
                    GetProductNewAttribute(item, out string bCode, out string color, out string rule);
                    // Counts down from printNumber, so a count of 3 builds three identical labels,
                    // and a count of 0 or less builds none for that product.
                    for (short i = printNumber; i > 0; i--)
                    {
                        // A fresh model is built for every copy; Qty holds the product's full
                        // print count, not the copy index.
                        ProductLabelPrinterTempModel priceTag = new ProductLabelPrinterTempModel()
                        {
                            //标签对象
                            Barcode = bCode,
                            Category = itemModel.CategoryName,
                            Color = color,
                            CustomerPrice = item.customerPrice,
                            Qty = itemModel.PrintNumber,
                            ProductName = item.name,
                            TimeOfPrint = DateTime.Now,
                            Unit = item.baseUnitName,
                            Rule = rule,
                            SellPrice = item.sellPrice,
                            Remark = remark,
                            StoreName = SecurityContext.Account.Company,
                            P = item,
                            Brand = itemModel.BrandName
                        };

                        //打印
                        ProductLabelPrinterTemp tp = new ProductLabelPrinterTemp(priceTag, new ProductLabelPrintParams() { PrintType = PrintTypeEnum.Inventory });
                        // The Inventory-type render is always added, so printContextList ends up
                        // with one entry per copy across all products.
                        outPutResult = tp.GetPrintContext();
                        printContextList.Add(outPutResult);

                        // The setting is re-read for each copy; only when it is "1" does each copy
                        // also add an RMLabel context and the model's OutResult images, keeping
                        // those two lists the same length as each other.
                        if (SystemSettingReactory.GetValue(SystemSettingKey.isSaleTicketPrintDishInfo) == "1")
                        {
                            tp = new ProductLabelPrinterTemp(priceTag, new ProductLabelPrintParams() { PrintType = PrintTypeEnum.RMLabel });
                            printContextListForDishInfo.Add(tp.GetPrintContext());
                            // OutResult is read after the RMLabel render, so the images stored are
                            // whatever that render left on the model.
                            outImageLists.Add(priceTag.OutResult);
                        }
                    }
                }
                else
                {
                    labelControler.Print(item, printNumber, 1, 0, "");
                }
            }

                // Shown only in the text branch; the GDI branch reports progress through the queue
                // view instead.
                AppMessageBox.Show(Localize.Key_已发送打印机, FormStartPosition.CenterScreen);
            }
            // Runs after either branch; in the GDI branch both context lists and the image list
            // are still empty when passed.
            AppPrinter.getAppPrinter().AddTagItem(printContextList, printContextListForDishInfo, "", outImageLists);
        }

        /// <summary>
        /// Same flow as PrintTag without the InventoryLabelController option: the PriceTag branch
        /// always runs the RFID check and the other branch always renders text contexts here.
        /// </summary>
        static void PrintTagWithInventoryLabel(IEnumerable<ProductItemViewModel> productList, LabelPriceTagViewModel pageViewModel)
        {

            List<string> printContextList = new List<string>();
            List<string> printContextListForDishInfo = new List<string>();
            List<Dictionary<string, Image>> outImageLists = new List<Dictionary<string, Image>>();
            String outPutResult = "";
            short printNumber = 0;
            IUserOptionRepository UserOptionReactory = ObjectsContainer.GetObject<IUserOptionRepository>();
            UserOption option = UserOptionReactory.Get();
            string remark = option.GetLabelMessage();
            ISystemSettingRepository SystemSettingReactory = ObjectsContainer.GetObject<ISystemSettingRepository>();
            ILabelPrintingTemplateRepository labelRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>();
            string value = SystemSettingReactory.GetValue(SystemSettingKey.SingleDishPrintingTemplateID, "0");
            LabelPrintingTemplate LabelPrintingTemplate = labelRepository.GetLablePrintingTemplate(Convert.ToInt64(value));
            if (LabelPrintingTemplate?.specType == (short)AreaEnum.PriceTag)
            {
                Dictionary<long, int> productRfidStart = new Dictionary<long, int>();
                // A failed barcode check or RFID lookup returns before the view changes and before
                // AddTagItem, so nothing is sent.
                bool isSuccess = CheckRFIDPrinter(productList, productRfidStart);
                if (!isSuccess) return;
                pageViewModel?.ShowSubView(PrintPriceTagSubPageEnum.PrintQueue, productList);
                if (pageViewModel?.ContentSubViewModel is LabelQueueViewModel LabelQueueViewModel)
                {
                    List<object> modelLists = new List<object>();
                    foreach (ProductItemViewModel itemModel in productList)
                    {
                        if (!itemModel.IsSelected)
                            continue;
                        printNumber = Convert.ToInt16(itemModel.PrintNumber);
                        Product item = itemModel.Product;
                        {
                            GetProductNewAttribute(item, out string bCode, out string color, out string rule);
                            // Products absent from productRfidStart get RfidStart 1 in this
                            // method, unlike the 0 used in PrintTag.
                            modelLists.Add(new NewProductGDIPrinterTempModel()
                            {
                                printQuantity = printNumber,

                                //标签对象
                                StoreName = SecurityContext.Account.Company,
                                ProductName = item.name,
                                Category = itemModel.CategoryName,
                                SellPrice = item.sellPrice,
                                CustomerPrice = item.customerPrice,
                                Qty = printNumber,
                                Color = color,
                                Rule = rule,
                                Remark = remark,
                                P = item,
                                Barcode = bCode,
                                TimeOfPrint = DateTime.Now,
                                RfidStart = productRfidStart.ContainsKey(item.uId) ? productRfidStart[item.uId] : 1
                            });
                        }
                    }

                    IPrintService printService = PrintServiceFactory.Create();
                    GDIPrintDataReader gdiPrintDataReader = new GDIPrintDataReader(LabelType.Inventory);
                    gdiPrintDataReader.isUseRFIDPrinter = true;
                    // Same columns times rows page capacity as in PrintTag, with each factor
                    // defaulting to 1.
                    LabelQueueViewModel.PrintQueueNumber = (gdiPrintDataReader.MarginWithGraphicsUnit?.columnNum ?? 1) * (gdiPrintDataReader.MarginWithGraphicsUnit?.rowNum ?? 1);
                    LabelQueueViewModel.PrintExecutor = printService.AddPrintTask(PrintAction.LabelPrint, modelLists, gdiPrintDataReader, null, LabelQueueViewModel.PrintSuccessCallBack);
                }
            }
            else
            {
                // Each selected product is expanded into one text context per copy, with optional
                // RMLabel contexts and images, exactly as in PrintTag's text branch.
                foreach (ProductItemViewModel itemModel in productList)
                {
                    if (!itemModel.IsSelected)
                        continue;
                    printNumber = Convert.ToInt16(itemModel.PrintNumber);
                    Product item = itemModel.Product;
                    {
                        GetProductNewAttribute(item, out string bCode, out string color, out string rule);
                        for (short i = printNumber; i > 0; i--)
                        {
                            ProductLabelPrinterTempModel priceTag = new ProductLabelPrinterTempModel()
                            {
                                //标签对象
                                Barcode = bCode,
                                Category = itemModel.CategoryName,
                                Color = color,
                                CustomerPrice = item.customerPrice,
                                Qty = itemModel.PrintNumber,
                                ProductName = item.name,
                                TimeOfPrint = DateTime.Now,
                                Unit = item.baseUnitName,
                                Rule = rule,
                                SellPrice = item.sellPrice,
                                Remark = remark,
                                StoreName = SecurityContext.Account.Company,
                                P = item,
                                Brand = itemModel.BrandName
                            };

                            //打印
                            ProductLabelPrinterTemp tp = new ProductLabelPrinterTemp(priceTag, new ProductLabelPrintParams() { PrintType = PrintTypeEnum.Inventory });
                            outPutResult = tp.GetPrintContext();
                            printContextList.Add(outPutResult);

                            if (SystemSettingReactory.GetValue(SystemSettingKey.isSaleTicketPrintDishInfo) == "1")
                            {
                                tp = new ProductLabelPrinterTemp(priceTag, new ProductLabelPrintParams() { PrintType = PrintTypeEnum.RMLabel });
                                printContextListForDishInfo.Add(tp.GetPrintContext());
                                outImageLists.Add(priceTag.OutResult);
                            }
                        }
                    }
                }

                AppMessageBox.Show(Localize.Key_已发送打印机, FormStartPosition.CenterScreen);
            }
            // Reached after both branches except the early RFID failure return; the GDI branch
            // passes empty lists.
            AppPrinter.getAppPrinter().AddTagItem(printContextList, printContextListForDishInfo, "", outImageLists);
        }

        /// <summary>
        /// Returns 0 after queueing or sending, and 1 when the price-tag template file is not
        /// allowed; the caller gets no other status.
        /// </summary>
        internal static int PrintPriceTag(IEnumerable<ProductItemViewModel> productList, LabelPriceTagViewModel pageViewModel)
        {
            int res = 0;
            ISystemSettingRepository SystemSettingReactory = ObjectsContainer.GetObject<ISystemSettingRepository>();

            ILabelPrintingTemplateRepository labelRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>();
            // Uses the BestPricePrintingTemplateID setting rather than
            // SingleDishPrintingTemplateID, with the same "0" fallback and Convert.ToInt64
            // behaviour.
            string value = SystemSettingReactory.GetValue(SystemSettingKey.BestPricePrintingTemplateID, "0");
            LabelPrintingTemplate LabelPrintingTemplate = labelRepository.GetLablePrintingTemplate(Convert.ToInt64(value));
            // Only an RFIDPriceTag spec uses the GDI queue here; a null template or any other spec
            // goes to the controller path.
            if (LabelPrintingTemplate?.specType == (short)AreaEnum.RFIDPriceTag)
            {
                pageViewModel?.ShowSubView(PrintPriceTagSubPageEnum.PrintQueue, productList);
                if (pageViewModel?.ContentSubViewModel is LabelQueueViewModel LabelQueueViewModel)
                {
                    List<object> modelLists = new List<object>();
                    foreach (ProductItemViewModel itemModel in productList)
                    {
                        if (!itemModel.IsSelected)
                            continue;
                        // Price-tag models carry only the product and its print count; no barcode
                        // trimming or RFID start lookup happens on this path.
                        modelLists.Add(new PriceTagPrinterTempModel()
                        {
                            printQuantity = itemModel.PrintNumber,
                            P = itemModel.Product,
                        });
                    }
                    IPrintService printService = PrintServiceFactory.Create();
                    // Unlike the inventory-label readers above, this PriceTag reader is not
                    // flagged for the RFID printer.
                    GDIPrintDataReader gdiPrintDataReader = new GDIPrintDataReader(LabelType.PriceTag);
                    LabelQueueViewModel.PrintQueueNumber = (gdiPrintDataReader.MarginWithGraphicsUnit?.columnNum ?? 1) * (gdiPrintDataReader.MarginWithGraphicsUnit?.rowNum ?? 1);
                    LabelQueueViewModel.PrintExecutor = printService.AddPrintTask(PrintAction.LabelPrint, modelLists, gdiPrintDataReader, null, LabelQueueViewModel.PrintSuccessCallBack);
                }
            }
            else
            {
                InventoryLabelController labelControler = null;
                InventoryLabelTempletFileManager.templetType = 0;//设为商品价签
                // Without an allowed template file the user is told the price-tag template is
                // missing and 1 is returned before any item is printed.
                if (InventoryLabelTempletFileManager.checkAllowInventoryLabel())
                {
                    labelControler = new InventoryLabelController();
                }
                else
                {
                    AppMessageBox.Show("价签模板不存在，请确认！", FormStartPosition.CenterScreen);
                    return 1;
                }
                if (labelControler == null)
                {
                    AppMessageBox.Show(Localize.Key_未设置价签模板, FormStartPosition.CenterScreen);
                    return 1;
                }

                foreach (ProductItemViewModel itemModel in productList)
                {
                    if (!itemModel.IsSelected)
                        continue;
                    // Each selected product is printed with its count converted to Int16, which
                    // throws for counts outside that range.
                    labelControler.Print(itemModel.Product, Convert.ToInt16(itemModel.PrintNumber), 1, 0, "");
                }

                AppMessageBox.Show(Localize.Key_已发送打印机, FormStartPosition.CenterScreen);
            }
            return res;
        }

        /// <summary>
        /// 获取条码，颜色，规格
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        static void GetProductNewAttribute(Product product, out string bCode, out string color, out string rule)
        {
            // Barcodes longer than 16 characters lose their last "-" suffix; for example
            // "ABCDEFGH12345678-01" (19 characters) has its last "-" at index 16 and becomes
            // "ABCDEFGH12345678", while a 16-character barcode is kept whole even if it contains
            // "-".
            bCode = product.barcode;
            color = string.Empty;
            rule = string.Empty;
            if (!string.IsNullOrEmpty(bCode) && bCode.Length > 16)
            {
                int index = bCode.LastIndexOf("-");
                // An index of 0 means the only "-" is the first character, and the barcode is left
                // unchanged.
                if (index > 0)
                {
                    bCode = bCode.Substring(0, index);
                }
            }

            // A non-empty series is appended after a "-", so the example above with series "S1"
            // gives "ABCDEFGH12345678-S1"; a null barcode becomes "-S1" because string
            // concatenation treats null as empty.
            if (!string.IsNullOrEmpty(product.series)) bCode = bCode + "-" + product.series;
            string value = product.attribute1;
            // Values "y" or "n" in any letter case are treated as flags rather than colours and
            // leave color empty; any other value is kept in its original casing.
            if (!string.IsNullOrEmpty(value))//颜色
            {
                value = value.ToLower();
                if (value != "y" && value != "n") color = product.attribute1;
            }

            value = product.attribute2;
            // Same rule for the spec: "Y" or "N" leaves rule empty, anything else is copied from
            // attribute2 unchanged.
            if (!string.IsNullOrEmpty(value))//规格
            {
                value = value.ToLower();
                if (value != "y" && value != "n") rule = product.attribute2;
            }
        }

        /// <summary>
        /// Validates the selected products' barcodes for the configured RFID printer and fills
        /// productRfidStart with product uId to start number from the server; returns false after
        /// showing a message on any failure.
        /// </summary>
        private static bool CheckRFIDPrinter(IEnumerable<ProductItemViewModel> productList, Dictionary<long, int> productRfidStart)
        {
            bool isSuccess = true;
            ISystemSettingRepository SystemSettingReactory = ObjectsContainer.GetObject<ISystemSettingRepository>();
            string sdkType = SystemSettingReactory.GetValue(SystemSettingKey.RFIDPrintSDKType);
            // With no RFIDPrintSDKType configured nothing is checked or requested, true is
            // returned and the dictionary stays empty, so callers use their default start values.
            if (!string.IsNullOrEmpty(sdkType))
            {
                // Enum.TryParse also accepts numeric strings, so a number stored in the setting
                // parses even if it names no defined SDK type.
                if (!Enum.TryParse(sdkType, out RFIDPrintSDKType rfidPrintSDKType))
                {
                    AppMessageBox.Show(Localize.Key_RFID打印机型号选择有误无法打印请确认, FormStartPosition.CenterScreen);
                    return false;
                }
                if (!RFIDPrintProtocols.IsExistSDKDllPath(rfidPrintSDKType))
                {
                    AppMessageBox.Show(Localize.Key_RFID打印机SDK未下载无法打印请确认, FormStartPosition.CenterScreen);
                    return false;
                }
                LabelRfidRequestModel labelRfidRequest = new LabelRfidRequestModel() { list = new List<LabelRfidItemModel>() };
                foreach (ProductItemViewModel itemModel in productList)
                {
                    if (!itemModel.IsSelected)
                        continue;
                    // The barcode is checked after GetProductNewAttribute has trimmed it and
                    // appended the series, so the series and its "-" count toward the limits
                    // below.
                    GetProductNewAttribute(itemModel.Product, out string pCode, out string color, out string rule);
                    pCode = pCode ?? string.Empty;
                    // A barcode of 15 or more characters stops the check at the first such
                    // product, before any server request.
                    if (pCode.Length>14)
                    {
                        AppMessageBox.Show(Localize.Key_条码超过14位无法发送到RFID打印机请确认, FormStartPosition.CenterScreen);
                        return false;
                    }
                    // The pattern needs at least one ASCII letter or digit and nothing else on a
                    // line, so an empty barcode or one with a "-" from the series is rejected;
                    // with Multiline, ^ and $ also match at line breaks inside the string.
                    Regex regexHas = new Regex(@"^[a-zA-Z0-9]+$", RegexOptions.Multiline);
                    string result = regexHas.Match(pCode).Value;
                    if (string.IsNullOrEmpty(result))
                    {
                        AppMessageBox.Show(Localize.Key_条码含字符无法发送到RFID打印机请确认, FormStartPosition.CenterScreen);
                        isSuccess = false;
                        return false;
                    }
                    // Requests one entry per selected product with its full print count, so the
                    // server can return a start number covering all copies.
                    labelRfidRequest.list.Add(new LabelRfidItemModel() { productUid = itemModel.Product.uId, quantity = itemModel.PrintNumber });
                }
                // The server is only called when at least one product was selected.
                if (labelRfidRequest.list.Count > 0)
                {
                    IStoreApiServices storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>();
                    Delegate callback = null;
                    // The request goes to the rfid getRfid path on the ActivedJavaPaymentApi
                    // service; the callback passed by reference starts out null.
                    var rfidResult = storeApiServices.DoRequest<LabelRfidRequestModel, ApiResult<List<LabelRfidItemResponseModel>>>(RemoteServicePaths.ActivedJavaPaymentApi, "/zdwlapi/rfid/getRfid", labelRfidRequest, 6000, ref callback, 5120, 2, false);
                    
                    if (rfidResult.Status == ResponseStatus.Ok && rfidResult.Result !=null)
                    {
                        // Each returned item overwrites any earlier entry for the same productUid,
                        // so a duplicated product keeps the last start number returned.
                        rfidResult.Result.ForEach(o => productRfidStart[o.productUid] = o.start);
                    }
                    else 
                    {
                        // A failed status or null result shows the server message and makes the
                        // method return false, which stops the caller before queueing.
                        AppMessageBox.Show(string.Format(Localize.Key_请求Rfid数量出错原因为0, rfidResult.Message), FormStartPosition.CenterScreen);
                        isSuccess = false;
                    }
                }
            }
            return isSuccess;
        }
    }
}
