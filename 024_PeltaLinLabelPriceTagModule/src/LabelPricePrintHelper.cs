/*
 * Turns selected product rows from the label and price-tag page into print jobs for product
 * labels, including RFID labels, and for shelf price tags. PrintTag and PrintPriceTag each resolve
 * a template id first. They then either build per-product print models and hand them to a modal
 * print queue, whose start action creates a GDI reader and queues the models, or use a direct path
 * that renders content per copy or per product. Before an RFID label run, CheckRFIDPrinter checks
 * the configured printer model, its SDK files and the barcodes, and fills a shared dictionary with
 * per-product RFID start numbers from a store API. PrintTag then advances those numbers as it
 * builds models. User messages from these methods go through AppMessageBox_Show, owned by the
 * static owner handle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Utilities;
using PeltaLin.Domain.Objects.Print;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.LabelPriceTagModule.Views.PrintQueue;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PosTouch.P;
using PosTouch._Common.Printer.PrintDataReader.Label;
using PosTouch._Common.Printer.Template;
using System.Drawing;
using LabelType = PosTouch._Common.Printer.PrintDataReader.Label.LabelType;


namespace PeltaLin.LabelPriceTagModule
{
    internal class LabelPricePrintHelper
    {
        /// <summary>
        /// Window handle passed to each message controller this class creates; it is static, so the
        /// value last assigned is used by all calls.
        /// </summary>
        public static IntPtr owner { get; set; }

        /// <summary>
        /// Prints product labels for every selected row. A template id of "0", or one that does not
        /// parse, falls back to the ProductTag setting. RFID 2x4 templates go through the print
        /// queue dialog; any other template is rendered copy by copy under a wait lock and sent to
        /// the app printer in one batch.
        /// </summary>
        internal static void PrintTag(IEnumerable<ProductItemViewModel> productList,LabelPriceTagViewModel pageViewModel, string SelectTemplateTag = "0")
        {
            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // Reused per row: in the RFID loop it holds the row quantity, and in the other loop it
            // counts down the remaining copies.
            int qty = 0;
            var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>(false);
            var userOption = userOptionRepository.Get();
            var msg = userOption.GetLabelMessage();
            
            string bCode, color, rule;
            long selectTemplateTag = 0;
            // TryParse leaves 0 on failure, so "abc" ends up the same as "0" and triggers the
            // fallback below.
            long.TryParse(SelectTemplateTag, out selectTemplateTag);
            //打印RFID标签
            if (selectTemplateTag == 0) selectTemplateTag = Convert.ToInt64(settingRepository.GetValue(SystemSettingKey.ProductTag, "0"));
            LabelPrintingTemplate template = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false)
                .GetLablePrintingTemplate(selectTemplateTag);
            // Adjusted prices replace the product sell price only on the price schedule page and
            // only when PriceScheduleInputSell equals "Adjust"; everywhere else product.sellPrice
            // is printed.
            bool sellPriceAdjust = pageViewModel?.CurrentPageMainType == PrintPriceTagPageEnum.PriceSchedule&& 
                                   settingRepository.EqualsValue(SystemSettingKey.PriceScheduleInputSell, "Adjust", "");
            if (template?.specType == (short?)LabelSpecType.RFID2x4)
            {
                var _iUserConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                // Version 1 makes CheckRFIDPrinter skip the server request unless the SDK type is
                // RFID_PrintParty.
                int rfidVersion = Convert.ToInt32(_iUserConfigRepository.GetValue(UserConfigKeys.RFIDPrintVersion, "0"));
                // Filled by CheckRFIDPrinter with the first RFID number per product uid and
                // advanced in the loop below, so it is created before the check and shared with
                // the print models.
                Dictionary<long, int> productRfidStart = new Dictionary<long, int>();               
                // Every false result has already shown a message, so the method stops without
                // printing.
                if (!CheckRFIDPrinter(productList, productRfidStart, rfidVersion)) return;               
                List<ProductItemViewModel> newProductList = productList.Where(o => o.IsSelected).ToList();
                List<object> printModels = new List<object>();
                foreach (var item in newProductList)
                {
                    // One model per row carries the whole quantity in printQuantity; copies are
                    // not expanded here as they are in the non-RFID path.
                    qty = item.PrintNumber;
                    var product = item.Product;
                    GetProductNewAttribute(product,out bCode, out color, out rule);
                    // RfidStart falls back to 1 for products that received no start from the
                    // server.
                    printModels.Add(new NewProductGDIPrinterTempModel
                    {
                        printQuantity = qty,
                        StoreName = SecurityContext.Account.Company,
                        ProductName = product.name,
                        Category = item.CategoryName,
                        SellPrice = sellPriceAdjust? item.AdjustPrice: product.sellPrice,
                        CustomerPrice = product.customerPrice,
                        Qty = qty,
                        Color = color,
                        Rule = rule,
                        Remark = msg,
                        P = product,
                        PromotionUid = item.PromotionUid,
                        PromotionPrice = item.PromotionPrice,
                        Barcode = bCode,
                        TimeOfPrint = DateTime.Now,
                        RfidStart = productRfidStart.ContainsKey(product.uId) ? productRfidStart[product.uId] : 1
                    });
                    // Advances the start so a later row for the same product continues the range.
                    // With a start of 100 and qty 3, this row gets 100 and the next row 103.
                    // Products without a server start are never added here and keep 1.
                    if (productRfidStart.ContainsKey(product.uId)) productRfidStart[product.uId] += qty;
                }
 
                // One queue entry per selected row; a null row or product maps to an empty name
                // and zero values.
                List<PrintQueueJobModel> jobs = newProductList.Select(o => new PrintQueueJobModel()
                {
                    Name = o == null || o.Product == null ? string.Empty : o.Product.name,
                    PrintNumber = o == null ? 0 : o.PrintNumber,
                    ProductUid = o == null || o.Product == null ? 0 : o.Product.uId
                }).ToList();
                // StartPrintAction captures printModels and productRfidStart, so both are complete
                // before the dialog opens.
                PrintQueueWindowService.ShowDialog(GetActivePrintQueueOwner(), new PrintQueueOptions()
                {
                    Title = pageViewModel == null ? string.Empty : pageViewModel.Title,
                    Jobs = jobs,
                    ErrorPolicy = PrintQueueErrorPolicy.LabelPriceTag,
                    StartPrintAction = (LabelQueueViewModel viewModel) =>
                    {
                        var printService = PrintServiceFactory.Create();
                        var gDIPrintDataReader = new GDIPrintDataReader(LabelType.Product, selectTemplateTag);
                        // RFID output is chosen when starts were fetched, or when version 1 ran
                        // without them, and in both cases only if RFID_ModelEnable is not equal to
                        // the empty value.
                        gDIPrintDataReader.isUseRFIDPrinter = ((rfidVersion == 1 && productRfidStart.Count == 0)||productRfidStart.Count>0) && !settingRepository.EqualsValue(SystemSettingKey.RFID_ModelEnable,
                   "", "");
                    // Labels per sheet are columns times rows, each defaulting to 1 when no margin
                    // definition exists; for example, 2 columns and 4 rows give 8.
                    viewModel.PrintQueueNumber = (gDIPrintDataReader.MarginWithGraphicsUnit?.columnNum ?? 1) * (gDIPrintDataReader.MarginWithGraphicsUnit?.rowNum ?? 1);
                        viewModel.PrintExecutor = printService.AddPrintTaskForQueue(PrintAction.Label,
                            printModels, gDIPrintDataReader);

                        // A null executor means no printer took the task; the only reaction is a
                        // message.
                        if (viewModel.PrintExecutor == null)
                        {
                            AppMessageBox_Show(LocalizeExtensions.Localize("Key_无可用打印机，请检查配置！", "Full", "无可用打印机，请检查配置！"));
                        }
                        return;
                    }
                });
                return;
            }
            
            // Parallel lists filled per copy. lstContent gets one entry for every copy, while the
            // other two are filled only when Label_widthOrLength is "1".
            List<string> lstContent = new List<string>();
            List<string> labelDriveContents = new List<string>();
            List<Dictionary<string, Image>> lstImages = new List<Dictionary<string, Image>>();
            string content = "";
            // The batch is sent only when LockForWPF reports true, which the delegate returns
            // after building every copy.
            if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在处理打印作业，请稍候！"), () =>
            {
                foreach (ProductItemViewModel p in productList)
                {
                    if (p.IsSelected)
                    {
                        qty = p.PrintNumber;
                        var product = p.Product;
                        GetProductNewAttribute(product,out bCode, out color, out rule);
                        // The post-decrement runs the body exactly PrintNumber times; a zero or
                        // negative number prints nothing for that row.
                        while (qty-- > 0)
                        {
                            var model = new ProductLabelPrinterTempModel
                            {
                                Barcode = bCode, 
                                Category = p.CategoryName,
                                Color = color,
                                CustomerPrice = product.customerPrice,
                                Qty = p.PrintNumber,
                                ProductName = product.name,
                                TimeOfPrint = DateTime.Now,
                                Unit = product.baseUnitName,
                                Rule = rule,
                               SellPrice = sellPriceAdjust? p.AdjustPrice: product.sellPrice,
                                Remark = msg,
                                StoreName = SecurityContext.Account.Company,
                                P = product,
                                Brand = p.BrandName
                            };
                            // The resolved template id is assigned to the print object before its
                            // content is generated.
                            var printModel = new ProductLabelPrinterTemp(model,
                                new ProductLabelPrintParams { PrintType = PrintTypeEnum.LABEL_LABEL_PITN });
                            printModel.AppointSaleTagUid = selectTemplateTag;
                            content = printModel.GetPrintContext();
                            lstContent.Add(content);
                            // With this setting at "1", the same model is rendered a second time
                            // with ONLY_SAVE_2_BMPFILE params, and model.OutResult is read only
                            // after that second GetPrintContext call.
                            if (settingRepository.GetValue(SystemSettingKey.Label_widthOrLength, "") == "1")
                            {
                                printModel = new ProductLabelPrinterTemp(model,
                                    new ProductLabelPrintParams { PrintType = PrintTypeEnum.ONLY_SAVE_2_BMPFILE });
                                labelDriveContents.Add(printModel.GetPrintContext());

                                lstImages.Add(model.OutResult);
                            }
                        }
                    }
                }
                return true;
            }, 0))
            {
                // All copies are sent in a single call, and the confirmation appears after
                // AddTagItem returns.
                AppPrinter.getAppPrinter().AddTagItem(lstContent, labelDriveContents, "", lstImages);
                    AppMessageBox_Show(LocalizeExtensions.Localize("Key_已发送打印机", "Full", "已发送打印机"));
                }
            
        }

        /// <summary>
        /// Prints shelf price tags for selected rows. It returns 1 when the legacy path finds no
        /// template and 0 otherwise. Unlike PrintTag, an empty id stays 0, while "0" or "x" fall
        /// back to the FixedProductTag setting.
        /// </summary>
        internal static int PrintPriceTag(IEnumerable<ProductItemViewModel> productList,LabelPriceTagViewModel pageViewModel, string SelectTemplateTag = "0")
        {
            int result = 0;

            ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            bool sellPriceAdjust = pageViewModel?.CurrentPageMainType == PrintPriceTagPageEnum.PriceSchedule&& 
                                   settingRepository.EqualsValue(SystemSettingKey.PriceScheduleInputSell, "Adjust", "");
            long appointPriceTagUid = 0;
            long.TryParse(SelectTemplateTag, out appointPriceTagUid);
            if (SelectTemplateTag != "" && appointPriceTagUid == 0)
            {
                appointPriceTagUid = Convert.ToInt64(settingRepository.GetValue(SystemSettingKey.FixedProductTag, "0"));
            }
            var template = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false)
                    .GetLablePrintingTemplate(appointPriceTagUid);
            // 2x4 price tags go through the print queue; any other template, including none found,
            // uses InventoryLabelController.
            if (template?.specType == (short?)LabelSpecType.PriceTag2x4)
            {
                List<ProductItemViewModel> selectedList = productList.Where(o => o.IsSelected).ToList();
                var printModels = new List<object>();
                foreach (ProductItemViewModel p in selectedList)
                {
                    // Each selected row gives one model, with its quantity in printQuantity and
                    // the same adjusted-price rule as labels.
                    var memberPrice = new PriceTagPrinterTempModel()
                    {
                        printQuantity = p.PrintNumber,
                        P = p.Product,
                        PromotionUid = p.PromotionUid,
                        PromotionPrice = p.PromotionPrice,
                         SellPrice = sellPriceAdjust?p.AdjustPrice:p.Product.sellPrice
                    };
                    var product = p.Product;

                    // One repository lookup per selected product; each customer price becomes a
                    // member level line.
                    var productCustomerPriceList = ObjectsContainer.GetObject<IProductRepository>(false).GetProductCustomerPrices(product.uId);
                    if (productCustomerPriceList != null && productCustomerPriceList.Count() > 0)
                    {
                        List<PrePackageMemberLevel> prePackageMemberLevelList = new List<PrePackageMemberLevel>();
                        
                        foreach (var item in productCustomerPriceList)
                        {
                            // Quantity and total amount are set to zero; each line carries the
                            // category name, price and base unit.
                            var memberLevel = new PrePackageMemberLevel
                            {
                                MemberLevelName = item.CategoryName,
                                MemberLevelPrice= item.Price,
                                MemberLevelQty=Decimal.Zero,
                                UnitName = product.baseUnitName,
                                MemberLevelTotalAmount = Decimal.Zero
                            };
                            prePackageMemberLevelList.Add(memberLevel);
                        }
                        // Sorted by price, highest first, so member levels priced 12, 9 and 10 are
                        // listed as 12, 10, 9.
                        memberPrice.PrePackageMemberLevel = prePackageMemberLevelList.OrderByDescending(r => r.MemberLevelPrice).ToList();
                    }

                    printModels.Add(memberPrice);
                }

                var jobs = selectedList.Select(o => new PrintQueueJobModel()
                {
                     Name = o == null || o.Product == null ? string.Empty : o.Product.name,
                    PrintNumber = o == null ? 0 : o.PrintNumber,
                    ProductUid = o == null || o.Product == null ? 0 : o.Product.uId
                }).ToList();
                PrintQueueWindowService.ShowDialog(GetActivePrintQueueOwner(), new PrintQueueOptions()
                {
                    Title = pageViewModel == null ? string.Empty : pageViewModel.Title,
                    Jobs = jobs,
                    ErrorPolicy = PrintQueueErrorPolicy.LabelPriceTag,
                    StartPrintAction = (LabelQueueViewModel viewModel) =>
                    {
                        var printService = PrintServiceFactory.Create();
                        // Same reader pattern as labels, but with LabelType.PriceTag and the
                        // resolved price tag id.
                        var gDIPrintDataReader = new GDIPrintDataReader(LabelType.PriceTag, appointPriceTagUid);
                        viewModel.PrintQueueNumber = (gDIPrintDataReader.MarginWithGraphicsUnit?.columnNum ?? 1) * (gDIPrintDataReader.MarginWithGraphicsUnit?.rowNum ?? 1);
                        viewModel.PrintExecutor = printService.AddPrintTaskForQueue(PrintAction.Label,
                        printModels, gDIPrintDataReader);
                        if (viewModel.PrintExecutor == null)
                        {
                            AppMessageBox_Show(LocalizeExtensions.Localize("Key_无可用打印机，请检查配置！", "Full", "无可用打印机，请检查配置！"));
                        }
                        return;
                    }
                });                            
                
            }
            else
            {
                InventoryLabelController o = null;
                // The type is set to 0 before the check below and before the controller is
                // created.
                InventoryLabelTempletFileManager.templetType = 0;
                // An explicit template id skips checkAllowInventoryLabel; without one, that check
                // decides between printing and returning 1.
                if (appointPriceTagUid > 0||InventoryLabelTempletFileManager.checkAllowInventoryLabel())
                {
                    o = new InventoryLabelController();
                }
                else
                {
                    AppMessageBox_Show(LocalizeExtensions.Localize("价签模板不存在，请确认！"));
                    return 1;
                }
                if (o == null)
                {
                    AppMessageBox_Show(LocalizeExtensions.Localize("Key_未设置价签模板", "Full", "未设置价签模板"));
                    return 1;
                }

                // The controller receives the id before any Print call; each selected row is
                // printed once with its quantity.
                o.AppointPriceTagUid = appointPriceTagUid;
                foreach (ProductItemViewModel p in productList)
                {
                    if (p.IsSelected)
                    {
                        // Convert.ToInt16 throws OverflowException when PrintNumber is above
                        // 32767.
                        o.Print(p.Product, Convert.ToInt16(p.PrintNumber),1 , 0, "");
                    }
                }
                AppMessageBox_Show(LocalizeExtensions.Localize("Key_已发送打印机", "Full", "已发送打印机"));
            }
            // Both printing paths reach this return with 0.
            return result;
        }

        /// <summary>
        /// The barcode is always the product's fullBarcode. attribute1 becomes color and attribute2
        /// becomes rule, unless the value is empty or a y/n flag. For example, "Y" gives an empty
        /// string, while "Red" gives "Red".
        /// </summary>
        internal static void GetProductNewAttribute(Product product, out string bCode, out string color, out string rule)
        {
            bCode = product.fullBarcode;
            color = string.Empty;
            rule = string.Empty;

            string text = product.attribute1;
            if (!string.IsNullOrEmpty(text))
            {
                // Lowercasing is only for the comparison; the out values keep the original text
                // and case.
                text = text.ToLower();
                if (!(text == "y") && !(text == "n"))
                {
                    color = product.attribute1;
                }
            }

            text = product.attribute2;
            if (!string.IsNullOrEmpty(text))
            {
                text = text.ToLower();
                if (!(text == "y") && !(text == "n"))
                {
                    rule = product.attribute2;
                }
            }
        }

        /// <summary>
        /// Resolves a message controller per call, sets owner on it and shows an alert.
        /// </summary>
        public static void AppMessageBox_Show(string message)
        {
            IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(owner);
            messageController.Alert(message);
        }

        /// <summary>
        /// Returns true only when the result is OK, so Cancel or any other result gives false; the
        /// optional arguments are passed through as given.
        /// </summary>
        public static bool AppMessageBox_ShowOKCancel(string msg, string caption = null, string okButtonText = null, string cancelButtonText = null, string styleKey = null)
        {
            IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(owner);
            return messageController.OKCancel(msg, caption, okButtonText, cancelButtonText, styleKey) == PeltaLin.UIKit.Controls.MessageBoxResult.OK;
        }

        /// <summary>
        /// Runs the command only when CanExecute allows it for this parameter; otherwise nothing
        /// happens.
        /// </summary>
        public static void RunCommand(IViewCommand command, object parameter)
        {
            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }


        /// <summary>
        /// Owner for the print queue dialog: the first active WPF window, or null when there is no
        /// Application or no window is active.
        /// </summary>
        private static Window GetActivePrintQueueOwner()
        {
            if (Application.Current == null)
            {
                return null;
            }
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(o => o.IsActive);
        }

        #region RFID
        /// <summary>
        /// Checks the RFID setup and the selected barcodes, then fills productRfidStart with start
        /// numbers from the server. It returns true at once when no RFID model is configured; every
        /// false return has already shown a message.
        /// </summary>
        private static bool CheckRFIDPrinter(IEnumerable<ProductItemViewModel> productList, Dictionary<long, int> productRfidStart, int rfidVersion)
        {            
            bool ret = true;
            ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            var model = settingRepository.GetValue(SystemSettingKey.RFID_ModelEnable, "");
            if (string.IsNullOrEmpty(model)) return ret;
            RFIDPrintSDKType rfidPrintSDKType;
            // An invalid model name stops printing before any SDK lookup.
            if (!TryGetRFIDPrintSDKType(model, out rfidPrintSDKType))
            {
                AppMessageBox_Show(LocalizeExtensions.Localize("Key_RFID打印机型号选择有误，无法打印，请确认！", "Full", "RFID打印机型号选择有误，无法打印，请确认！"));
                return false;
            }
            string strDllPath = "";
            //如果dll文件夹不存在则为没有安装打印驱动 则返回false
            if (!RFIDPrintProtocols.IsExistSDKDllPath(rfidPrintSDKType, out strDllPath))
            {
                // When the SDK folder is missing, RFID_PrintParty gets a message about its print
                // service and other types get a generic SDK message.
                if (rfidPrintSDKType == RFIDPrintSDKType.RFID_PrintParty)
                {
                    AppMessageBox_Show(LocalizeExtensions.Localize("宝威打印服务未安装或未找到启动程序，无法打印，请先在标签价签设置页面下载并安装宝威打印服务。"));
                }
                else
                {
                    AppMessageBox_Show(LocalizeExtensions.Localize("Key_RFID打印机SDK未下载，无法打印，请确认！", "Full", "RFID打印机SDK未下载，无法打印，请确认！"));
                }
               return false;
            }
            // Only SDK types other than OZe6, GoodCome and PrintParty are tested for a locked DLL;
            // for those types, a locked file blocks printing.
            if (rfidPrintSDKType != RFIDPrintSDKType.RFID_OZe6 && rfidPrintSDKType != RFIDPrintSDKType.RFID_GoodCome
                && rfidPrintSDKType != RFIDPrintSDKType.RFID_PrintParty
                && Is0ccupied(strDllPath))
            {
                AppMessageBox_Show(LocalizeExtensions.Localize("Key_RFID打印机SDK已被占用，请重启软件！", "Full", "RFID打印机SDK已被占用，请重启软件！"));
                return false;
            }

            LoggerFactory.GetLogger().DebugAsync(string.Format("RFIDModule-RFIDPrintVersion：{0}",
            rfidVersion));
            // V4 BMP mode means version 1 with RFID_PrintParty. It skips barcode checks but still
            // requests start numbers.
            bool isV4Bmp = rfidVersion == 1 && rfidPrintSDKType == RFIDPrintSDKType.RFID_PrintParty;
            // Version 1 with any other SDK returns here and leaves productRfidStart empty.
            if(rfidVersion == 1 && !isV4Bmp)return ret;
            LabelRfidRequestModel model1 = new LabelRfidRequestModel();
            model1.list = new List<LabelRfidItemModel>();
            try
            {
                IUserConfigRepository _iUserConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
                // Configured maximum barcode length, 32 by default and also when the stored value
                // does not parse.
                string strMaxBarCodeLength3 = _iUserConfigRepository.GetValue(UserConfigKeys.RFIDMaxBarCodeLength, "32");
                string barCode, colorText, ruleText;              
                int maxBarcodeLength = 0;
                if (!int.TryParse(strMaxBarCodeLength3, out maxBarcodeLength))
                {
                    maxBarcodeLength = 32;
                }
                maxBarcodeLength -= 6; //前面6位数量留出来
                if (maxBarcodeLength > 0)
                {
                    // Builds the largest hex number with that many digits; the default 32 minus 6
                    // gives 26 F digits. The leading "0" keeps HexNumber parsing from reading the
                    // top bit as a sign and producing a negative value.
                    string strMax = "".PadRight(maxBarcodeLength, 'F');
                    BigInteger bi = 0;
                    if (!BigInteger.TryParse("0" + strMax, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out bi))
                    {
                        bi = 0;
                    }
                    if (bi > 0)
                    {
                        // The maximum is passed through a double into the Z35 form. If the result
                        // is not made entirely of 'Z' characters, the limit becomes its length
                        // minus one; an all-'Z' result keeps the hex-derived limit.
                        string newStrMax = PeltaLin.Infrastructure.Utilities.BaseConverter.ToStringFromDouble((double)bi, keysEnum.Z35);
                        if (newStrMax.Count(T => T.Equals('Z')) != newStrMax.Length)
                        {
                            maxBarcodeLength = newStrMax.Length - 1;
                        }
                    }

                }


                // Sums quantities per product uid, so two rows of the same product with 2 and 3
                // copies request 5.
                Dictionary<long, int> productNumberDic = new Dictionary<long, int>();
                foreach (var item in productList)
                {
                    if (item.IsSelected)
                    {
                        Product product = item.Product;
                        GetProductNewAttribute(product, out barCode, out colorText, out ruleText);                   
                        // Outside V4 BMP mode, barcodes must fit the limit and consist of letters
                        // and digits only.
                        if (!isV4Bmp)
                        {
                            if (barCode.Length > maxBarcodeLength)
                            {
                                AppMessageBox_Show(string.Format(LocalizeExtensions.Localize("Key_条码过长，无法写入。建议条码长度不超过{0}位，且不含特殊字符或0开头！", "Full", "条码过长，无法写入。建议条码长度不超过{0}位，且不含特殊字符或0开头！"), maxBarcodeLength));
                                return false;
                            }
                            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9]+$", System.Text.RegularExpressions.RegexOptions.Multiline);
                            // An empty match means the barcode failed the letters-and-digits
                            // pattern; an empty barcode also fails.
                            if (string.IsNullOrEmpty(reg.Match(barCode).Value))
                            {
                                AppMessageBox_Show(LocalizeExtensions.Localize("Key_条码含字符，无法发送到RFID打印机，请确认！", "Full", "条码含字符，无法发送到RFID打印机，请确认！"));                        
                                return false;
                            }
                        }   
                        if (!productNumberDic.ContainsKey(item.Product.uId))
                        {                            
                            productNumberDic[item.Product.uId] = item.PrintNumber;
                        }
                        else
                        {                         
                            productNumberDic[item.Product.uId] += item.PrintNumber;
                        }
                    }
                }

                if (productNumberDic.Count() > 0)
                {                    
                    foreach (var item in productNumberDic)
                    {                        
                        model1.list.Add(new LabelRfidItemModel()
                        {
                            productUid = item.Key,                            
                            quantity=item.Value
                        });
                    }
                }

                // The server is called only when at least one product is selected, with 6000 as
                // the timeout argument and two retries.
                if (model1.list.Count > 0)
                {
                    IStoreApiServices storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>(false);
                    Delegate temp = null;
                    var result = storeApiServices.DoRequest<LabelRfidRequestModel,ApiResult<List<LabelRfidItemResponseModel>>>(RemoteServicePaths.ActivedJavaPaymentApi,
                           "/zdwlapi/rfid/getRfid", model1, 6000, ref temp, setRetryTimes: 2);
                    if(result.Status == ResponseStatus.Success && result.Result!=null)
                    {
                        result.Result.ForEach(o =>
                        {
                            // The indexer overwrites, so a uid repeated in the response keeps its
                            // last start.
                            productRfidStart[o.productUid] = o.start;
                        });

                    }
                    else
                    {
                        // Shows Message, or Messages joined by newlines when Message is null.
                        AppMessageBox_Show(string.Format(LocalizeExtensions.Localize("Key_请求Rfid数量出错，原因为{0}", "Full", "请求Rfid数量出错，原因为{0}"), result.Message ?? string.Join("\n", result.Messages))); 
                        ret = false;
                    }
                }
            }
            catch (Exception e)
            {               
                // Any exception during the checks or the request is shown, logged with its stack
                // trace, and makes the result false.
                AppMessageBox_Show(string.Format(LocalizeExtensions.Localize("Key_Rfid数据检查出错，原因为{0}", "Full", "Rfid数据检查出错，原因为{0}"), e.Message));
                LoggerFactory.GetLogger().Error(string.Format("CheckRFIDPrinter-ErrorStackTrace：\r\n{0}\r\n{1}", e.Message, e.StackTrace));
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// The parse is case-insensitive. IsDefined rejects numeric strings that parse to an
        /// undefined value, such as "99" when no member has value 99.
        /// </summary>
        internal static bool TryGetRFIDPrintSDKType(string model, out RFIDPrintSDKType type)
        {
            return Enum.TryParse(model, true, out type) && Enum.IsDefined(typeof(RFIDPrintSDKType), type);
        }
        #endregion


        /// <summary>
        /// True when at least one selected row has a positive print number; the loop stops at the
        /// first such row. A selection whose numbers are all zero or negative gets the quantity
        /// message instead.
        /// </summary>
        internal static bool CheckProductListValid(IEnumerable<ProductItemViewModel> productList)
        {
            bool selected = false, positivePrintNumber = false;
            foreach (var product in productList)
            {
                if (product.IsSelected)
                {
                    selected = true;
                    if (product.PrintNumber > 0)
                    {
                        positivePrintNumber = true;
                        break;
                    }
                }
            }

            if (!selected)
            {
                AppMessageBox_Show(LocalizeExtensions.Localize("未选择任何商品进行打印，请确认！"));
                return false;
            }

            if (!positivePrintNumber)
            {
                AppMessageBox_Show(LocalizeExtensions.Localize("所选择商品打印数量有误，请确认！"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raises the cashier manager request event and returns the IsSuccessed value that the
        /// handlers leave on the args.
        /// </summary>
        internal static bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            RequestCashierManagerEventArgs arg = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };
            new RequestCashierManagerEvent().RaiseEvent(arg);
            return arg.IsSuccessed;
        }


        /// <summary>
        /// 是否已占用文件，比如dll
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        internal static bool Is0ccupied(string filePath)
        {
            // An empty or null path counts as not occupied.
            if (string.IsNullOrEmpty(filePath)) return false;
            System.IO.FileStream fs = null;
            try
            {
                // Opening with FileShare.None fails while another handle holds the file. Any
                // exception, including one for a missing file, is reported as occupied. The
                // finally block closes the probe stream after a successful open.
                fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
                return false;
            }
            catch
            {
                return true;
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }
    }
}
