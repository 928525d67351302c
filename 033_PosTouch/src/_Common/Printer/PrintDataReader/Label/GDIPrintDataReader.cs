/*
 * Supplies label-printing code with what it asks of a data provider: the template JSON, the page
 * size, the choice of printers, print counts and the text for each "#{...}" placeholder key. A
 * constructor loads a stored template, either by an explicit uid or by the default uid that system
 * settings hold for the label type, and Init also reads the template's margin and grid settings.
 * Read picks one of five field readers by the model's runtime type; each is a large switch over
 * keys, and Read then turns empty results into "无" when the chosen reader allows it. Page numbers
 * depend on PageSum from SetPrintTotalQuantity and on PageIndex and ProductUid, which persist
 * across Read calls on one instance. RFID values depend on SetCurrentPrintAdapter and advance the
 * model's RfidStart, while GetReaderInfo and ResumeReaderInfo save and reload the template uid as
 * JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.P;
using System.Linq;
using PeltaLin.Infrastructure.Utilities;
using PeltaLin.Core;

namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    /// <summary>
    /// 打印机打印数据读取器
    /// </summary>
    public class GDIPrintDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription, IPrinterReaderResumer, IPrintAdapterAwareDataProvider
    {
        #region 成员变量
        /// <summary>
        /// Set through SetCurrentPrintAdapter and read only by IsPowerwayRfidPrinter. When it is
        /// not an RfidBarcodePrinter, the RFID check falls back to the system setting, so it should
        /// be set before "#{RFID}" fields are read.
        /// </summary>
        private IPrintAdapter currentPrintAdapter;
        /// <summary>
        /// Uid of the template this reader was built for. It is 0 when no template is loaded and -1
        /// after the protected constructor; GetReaderInfo saves this value so that ResumeReaderInfo
        /// can reload the same template.
        /// </summary>
        private long appointSaleTagUid;
        /// <summary>
        /// Loaded template, or null when the uid was not positive or the repository found nothing.
        /// PageSize, GetTemplate and GetSendWord all treat a null model, or one with empty
        /// templateJson, as "no custom template".
        /// </summary>
        private LabelPrintingTemplate labelPrintTemplateModel;
        /// <summary>
        /// Resolved once per instance from the object container and shared by the constructors,
        /// PageSize, the page-number logic, the RFID checks and the price-tag unit setting.
        /// </summary>
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        /// <summary>
        /// Used only by Init(long) to fetch a template by uid.
        /// </summary>
        private ILabelPrintingTemplateRepository labelPrinterTemplateRepository = ObjectsContainer
            .GetObject<ILabelPrintingTemplateRepository>();
        #endregion

        #region 属性
        /// <summary>
        /// Composite format with two slots: {0} receives the logged-in account's UserId and {1}
        /// receives a barcode. The discount-price, pre-package and price-tag readers use it for
        /// "#{溯源二维码}".
        /// </summary>
        private const string CT_TraceQrCodeFormat = "https://trace.example/h5/index.html?userId={0}&barcode={1}";
        /// <summary>
        /// Denominator shown by the "#{页码}" key in three readers. It stays 0 until
        /// SetPrintTotalQuantity is called, so a missing call prints "n/0".
        /// </summary>
        private int PageSum
        {
            get;
            set;
        }

        /// <summary>
        /// Running page counter. It starts at 0 and is incremented before it is printed, so the
        /// first label shows 1. It is never reset inside this class, so one instance counts across
        /// every label it reads.
        /// </summary>
        private int PageIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Product uid of the last label whose page number was read, starting at 0. A change of
        /// product always advances PageIndex; see the "#{页码}" cases.
        /// </summary>
        private long ProductUid
        {
            get;
            set;
        }
        /// <summary>
        /// 页边距
        /// </summary>
        public Padding Margin
        {
            // Starts at zero on every side and has only a private setter. The margins read from
            // the template go to MarginWithGraphicsUnit instead.
            get;
            private set;
        } = new Padding(0, 0, 0, 0);

        /// <summary>
        /// 是使用RFID打印机打印
        /// </summary>
        public bool isUseRFIDPrinter
        {
            // When true, Filter keeps only RFID printer adapters and GetTemplate appends a
            // generated "#{RFID}" parameter item to the template JSON.
            get; set;
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Passes -1, not 0, so the default-template lookup is skipped and Init(long) stores -1
        /// without loading anything, which leaves the template null.
        /// </summary>
        protected GDIPrintDataReader()
            : this(LabelType.ProductLabel, -1L)
        {
        }

        /// <summary>
        /// A uid of 0 means "use the system default for this label type". Any other value is used
        /// as given, and a negative value loads nothing.
        /// </summary>
        public GDIPrintDataReader(LabelType labelType = LabelType.ProductLabel, long AppointSaleTagUid = 0L)
        {
            //如果没有制定模板，则使用系统设置中默认的模板
            if (AppointSaleTagUid == 0L)
            {
                // Every branch reads the default as a string with "0" as the fallback, so a label
                // type with no branch, or a missing setting, ends up as uid 0 and no template is
                // loaded.
                string tempTagUid = "0";//统一返回字符串类型，和big5区分开
                if (labelType == LabelType.ProductLabel)
                {
                    tempTagUid = settingRepository.GetValue(SystemSettingKey.DefaultLabelPrintingTempUid, "0");
                }
                else if (labelType == LabelType.LargeLabel)
                {
                    tempTagUid = settingRepository.GetValue(SystemSettingKey.DefaultLargeLabelsTempUid, "0");
                }
                else if (labelType == LabelType.AVC)
                {
                    tempTagUid = settingRepository.GetValue(SystemSettingKey.DefaultAvcPanelTempUid, "0");
                }
                else if (labelType == LabelType.YBBaby)
                {
                    tempTagUid = settingRepository.GetValue(SystemSettingKey.DefaultYBBabyTempalteUid, "0");
                }
                else if (labelType == LabelType.PriceSettingLable)
                {
                    tempTagUid = settingRepository.GetValue(SystemSettingKey.DefaultPriceSettingTempUid, "0");
                }

                // For example, a stored default of "15" gives uid 15, which Init then loads; "0"
                // gives 0 and leaves the template null.
                AppointSaleTagUid = Convert.ToInt64(tempTagUid);
            }
            // PageIndex is set after Init, so reading a template never affects the page counter.
            Init(AppointSaleTagUid);
            this.PageIndex = 0;
        }

        /// <summary>
        /// 根据模板内容进行初始化
        /// </summary>
        /// <param name="template"></param>
        public GDIPrintDataReader(LabelPrintingTemplate template)
        {
            Init(template);
            this.PageIndex = 0;
        }

        /// <summary>
        /// Records the uid first, so GetReaderInfo returns the requested uid even when the lookup
        /// fails. Only a positive uid triggers a load, and for 0 or a negative uid any earlier
        /// template and margins are left in place.
        /// </summary>
        private void Init(long appointSaleTagUid)
        {
            this.appointSaleTagUid = appointSaleTagUid;
            if (appointSaleTagUid > 0)
            {
                // This overload then overwrites appointSaleTagUid with the loaded template's own
                // uid, or with 0 if the repository returned null.
                Init(labelPrinterTemplateRepository.GetLablePrintingTemplate(appointSaleTagUid));
            }
        }

        /// <summary>
        /// Shared by both constructor paths and by ResumeReaderInfo. It makes the template current
        /// and derives the margin settings from its printSettingJson.
        /// </summary>
        private void Init(LabelPrintingTemplate template)
        {
            this.labelPrintTemplateModel = template;

            // Keeps the uid in step with the template actually held, so that GetReaderInfo saves a
            // uid that can be reloaded.
            this.appointSaleTagUid = template == null ? 0L : template.uid;
            if (template != null)
            {
                //自定义打印模板边距读取
                MarginWithGraphicsUnit = JsonHelper.ToObject<PaddingWithGraphicsUnit>(template.printSettingJson);
                if (MarginWithGraphicsUnit != null)
                {
                    // The unit is forced to millimetres whatever the JSON says, so the margin
                    // numbers stored in templates are always read as millimetres.
                    MarginWithGraphicsUnit.graphicsUnit = GraphicsUnit.Millimeter;
                    // A column or row count of 0, which is what a missing field deserializes to,
                    // is raised to 1 so that at least one label per row and per column is laid
                    // out.
                    if (MarginWithGraphicsUnit.columnNum == 0)
                    {
                        MarginWithGraphicsUnit.columnNum = 1;
                    }

                    if (MarginWithGraphicsUnit.rowNum == 0)
                    {
                        MarginWithGraphicsUnit.rowNum = 1;
                    }
                }
            }
        }
        #endregion

        #region IPrintDataReader 成员

        /// <summary>
        /// 当前模板标签纸尺寸
        /// </summary>
        public Size PageSize
        {
            // Picks a "width*height" string from three places in order and parses it. The first is
            // the template's own spec, used only when the template has JSON content; next comes
            // the GdiPrinterPrintRange system setting; last comes the first entry of
            // PosClientContext.SpecTypeArr.
            get
            {
                // The template's spec is taken only when templateJson is non-empty, so a template
                // without layout JSON falls through to the system-wide size.
                string specTypeValue = string.Empty;
                //先从设置实体中获取尺寸
                if (labelPrintTemplateModel != null
                    && !string.IsNullOrEmpty(labelPrintTemplateModel.templateJson))
                {
                    //自定义尺寸
                    specTypeValue = labelPrintTemplateModel.specTypeValue;
                }
                if (string.IsNullOrEmpty(specTypeValue))
                {
                    //使用系统中设置的
                    specTypeValue = settingRepository.GetValue(SystemSettingKey.GdiPrinterPrintRange, "");
                    if (string.IsNullOrEmpty(specTypeValue))
                    {
                        // The ?. guards a null first entry only; the array itself is indexed
                        // directly.
                        specTypeValue = PosClientContext.SpecTypeArr[0]?.SpecTypeValue;//设定默认值
                    }
                }
                double width, height;
                // Splits on "*" and parses both parts as doubles; any text after a second "*" is
                // ignored. For example, "60*40" gives Size(60, 40) and "50.8*25.4" gives Size(50,
                // 25), because the cast truncates.
                if (!string.IsNullOrEmpty(specTypeValue) && specTypeValue.Contains("*")
                    && double.TryParse(specTypeValue.Split('*')[0], out width)
                    && double.TryParse(specTypeValue.Split('*')[1], out height))
                {
                    return new Size((int)width, (int)height);
                }
                // Fallback when no source gives a parsable "width*height" value.
                return new Size(40, 30);
            }
        }

        /// <summary>
        /// 过滤打印机，根据不同的模板进行不同的处理
        /// </summary>
        /// <param name="printers"></param>
        /// <param name="action"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            // Any exception is logged and the sequence as assigned so far is returned, which may
            // be only partly filtered. The Where filters are deferred, so they actually run when
            // the caller enumerates the result.
            try
            {
                if (isUseRFIDPrinter)
                {
                    // In RFID mode every other adapter type is dropped, and the label and category
                    // rules below are not applied.
                    printers = printers.Where(T => T.PrintAdapterType == PrintAdapterType.RFIDPrinter);
                }
                else
                {
                    //只获取GDI打印机
                    if (action == PrintAction.Label) //标记类的打印
                    {
                        ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                        // With this setting on, the label goes only to the printers assigned to
                        // the product's category plus the master label printer. When it is off,
                        // every GDI printer stays.
                        if (settingRepository.EqualsValue(SystemSettingKey.ProductLabelAllUnitPrint, "1", "0"))
                        {
                            //是否使用单品单独打印
                            List<string> ipList = new List<string>(); //要打印机中的IP地址
                            // Remains empty unless MainLabelPrinterControl is on, in which case it
                            // holds the printer name from MasterLabelPrinter.
                            string masterPrinter = ""; //默认打印机名称
                            if (settingRepository.EqualsValue(SystemSettingKey.MainLabelPrinterControl, "1", "0"))
                            {
                                //如果使用默认打印机打印
                                masterPrinter = settingRepository.GetValue(SystemSettingKey.MasterLabelPrinter, "");
                            }

                            string labelPrinterUids = "";
                            // Category printer uids are looked up from the product uid, which each
                            // of the three supported model types carries in a different property.
                            // Any other model leaves the string empty.
                            ICateRepository cateRepository = ObjectsContainer.GetObject<ICateRepository>() as ICateRepository;
                            if (model is NewCashierGDIPrinterTempModel)
                            {
                                labelPrinterUids = cateRepository.GetLabelPrinterUids((model as NewCashierGDIPrinterTempModel).ProductUid);
                            }
                            else if (model is NewProductGDIPrinterTempModel)
                            {
                                labelPrinterUids = cateRepository.GetLabelPrinterUids((model as NewProductGDIPrinterTempModel).P.uId);
                            }
                            else if (model is NewProductLabelPrinterTempModel)
                            {
                                labelPrinterUids = cateRepository.GetLabelPrinterUids((model as NewProductLabelPrinterTempModel).P.uId);
                            }

                            if (!string.IsNullOrEmpty(labelPrinterUids))
                            {
                                //获取分类指定的打印机
                                List<string> categoryPrinterIpList = ObjectsContainer.GetObject<IUserLabelPrinterRepository>()
                                    .GetLabelPrinterIPsByPrinterUids(labelPrinterUids, PrintModeEnum.DrivePrint);
                                ipList.AddRange(categoryPrinterIpList);
                            }

                            IPrintAdapter adapterTemp = null;
                            bool isFind = false;
                            // Copied into a list so that items can be removed; the loop runs
                            // backwards so that removing index i never shifts an element that has
                            // not been visited yet.
                            var printersTemp = printers.ToList();
                            // With no category printers and no master printer, the list is
                            // emptied, so no printer receives the label.
                            if ((ipList != null && ipList.Count > 0) || !string.IsNullOrEmpty(masterPrinter))
                            {
                                //GDI打印机
                                for (int i = printersTemp.Count - 1; i >= 0; i--)
                                {
                                    // Only GDI printers backed by GDIBarcodePrinter are examined.
                                    // Adapters of other types stay in the list at this point, and
                                    // the GDI-type filter further down removes the non-GDI ones.
                                    if (printersTemp[i].PrintAdapterType == PrintAdapterType.GDIPrinter
                                        && printersTemp[i] is GDIBarcodePrinter)
                                    {
                                        GDIBarcodePrinter printerTemp = printersTemp[i] as GDIBarcodePrinter;
                                        // The first printer whose name matches the master name is
                                        // taken out and kept aside; isFind makes sure that only
                                        // one such match is treated this way.
                                        if (!string.IsNullOrEmpty(masterPrinter)
                                            && printerTemp.PrinterName == masterPrinter && !isFind)
                                        {
                                            isFind = true;
                                            adapterTemp = printerTemp;
                                            printersTemp.Remove(printersTemp[i]);
                                        }
                                        else if (!ipList.Contains(printerTemp.PrinterName))
                                        {
                                            printersTemp.Remove(printersTemp[i]);
                                        }
                                    }
                                }

                                // The master printer is appended at the end, so it follows any
                                // category printers in the resulting order.
                                if (adapterTemp != null)
                                {
                                    //将主机强制放到idPrintWithMaster那组
                                    printersTemp.Add(adapterTemp);
                                }
                            }
                            else
                            {
                                printersTemp.Clear();
                            }

                            printers = printersTemp;
                        }

                        // Whatever came out of the category step, only GDI-type adapters reach the
                        // caller for label printing.
                        printers = printers.Where(T => T.PrintAdapterType == PrintAdapterType.GDIPrinter);
                    }
                    else
                    {
                        printers = printers.Where(T => T.PrintAdapterType == PrintAdapterType.GDIPrinter
                                                       || T.PrintAdapterType == PrintAdapterType.IDPrinter
                                                       || T.PrintAdapterType == PrintAdapterType.Win32Printer);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GDI打印机过滤失败：" + ex.ToString());
            }

            return printers;
        }
        /// <summary>
        /// 打印机的名称
        /// </summary>
        /// <returns></returns>
        public CommonProperty GetCommonProperty(object model)
        {
            // The same fixed device name is returned for every model; the model argument is not
            // used.
            return new CommonProperty
            {
                DeviceName = "标签打印机"
            };
        }
        /// <summary>
        /// 获取模板的内容
        /// </summary>
        /// <returns></returns>
        public string GetTemplate()
        {
            // An empty string is returned when no template is loaded or its JSON is empty.
            string tpl = string.Empty;
            if (labelPrintTemplateModel != null && !string.IsNullOrEmpty(labelPrintTemplateModel.templateJson))
            {
                tpl = labelPrintTemplateModel.templateJson;
            }

            // For RFID printing, a parameter item keyed "#{RFID}" is built here and spliced into
            // the template's JSON array just before its last ']', so that the reader's "#{RFID}"
            // case is asked for the EPC value.
            if (isUseRFIDPrinter)
            {
                int bPosition = tpl.LastIndexOf(']');
                // LastIndexOf returns -1 when there is no ']', so an empty template gets no
                // insertion. The comma is put in front because the item is appended after the
                // existing elements, for example "[{a}]" becomes "[{a},{rfid}]".
                if (bPosition > 0)
                {
                    //这个控件是临时构建的，不会保存在文件中
                    string controlJson = JsonHelper.ToJson(
                        new TemplateJsonParamItem()
                        {
                            WidgetType = "yb-tag-param",
                            ShowText = "#{RFID}",
                            Key = "#{RFID}"
                        });
                    tpl = tpl.Insert(bPosition, "," + controlJson);
                }
            }
            return tpl;
        }

        /// <summary>
        /// 模板预编译处理
        /// </summary>
        /// <param name="tpl"></param>
        /// <param name="model"></param>
        /// <param name="source"></param>
        /// <param name="sourceCollection"></param>
        /// <returns></returns>
        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            // Returns the template unchanged; no pre-processing is done for these labels.
            return tpl;
        }
        /// <summary>
        /// 从模板中读参数的值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="format"></param>
        /// <param name="source"></param>
        /// <param name="sourceCollection"></param>
        /// <returns></returns>
        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            // Main entry for placeholder values. It resolves store-wide data first and then lets
            // the reader matching the model's type either overwrite that value or keep it.
            string strResult = string.Empty;
            // Starts as true, so a model of an unknown type returns "无". Each field reader sets it
            // through its out parameter before anything else.
            bool isEmptyStringWu = true; //返回空字符串的时候，是否返回“无”,作统一处理
            // This result is passed into every field reader as its starting value. A reader's
            // default case, or a case that breaks without assigning, returns it unchanged, except
            // where the reader resets it to "".
            strResult = StoreBasicDataPrint.StoreBasicDataPrintReplace(field, true);
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
            #region 读取值
            // Checked in this order: product label, cashier ticket label, pre-package label,
            // discount-price label and price tag. The first matching type wins.
            var productModel = model as NewProductGDIPrinterTempModel;
            if (productModel != null)//商品标打印
            {
                strResult = ReadProductGdiField(productModel, field, format, source, sourceCollection, strResult,
                    productRepository, out isEmptyStringWu);
            }
            else if (model is NewCashierGDIPrinterTempModel)//小票标签打印
            {
                strResult = ReadCashierGdiField(model as NewCashierGDIPrinterTempModel, field, format, source,
                    sourceCollection, strResult, productRepository, out isEmptyStringWu);
            }
            else if (model is PrePackagePrinterTempModel)//智能标签打印
            {
                strResult = ReadPrePackageField(model as PrePackagePrinterTempModel, field, format, source,
                    sourceCollection, strResult, productRepository, out isEmptyStringWu);
            }
            else if (model is DiscountPricePrinterTempModel)//特价标签打印
            {
                strResult = ReadDiscountPriceField(model as DiscountPricePrinterTempModel, field, format, source,
                    sourceCollection, strResult, productRepository, out isEmptyStringWu);
            }
            else if (model is PriceTagPrinterTempModel)//价签打印
            {
                strResult = ReadPriceTagField(model as PriceTagPrinterTempModel, field, format, source,
                    sourceCollection, strResult, productRepository, out isEmptyStringWu);
            }
            else
            {
                // An unknown model type yields "", which becomes "无" because the flag is still
                // true.
                strResult = string.Empty;
            }

            // The cashier and price-tag readers set the flag to false, so their blanks stay blank.
            // The other three set it to true and clear it only for certain keys, such as the
            // semi-finished shelf-life keys on product labels.
            if (isEmptyStringWu)
            {
                //返回空的数据，统一返回"无"
                strResult = string.IsNullOrEmpty(strResult) ? "无" : strResult;
            }
            #endregion
            return strResult;
        }

        /// <summary>
        /// 生成营养成分 Json
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        private string GetProductNutrientString(long? productUid)
        {
            // Builds a three-column nutrient table and serializes it to JSON for the "#{营养成分}"
            // key. With no uid, or no nutrient list, the JSON has the titles and an empty Rows
            // array.
            ProductNutrientTable nutrientTab = new ProductNutrientTable();
            nutrientTab.NameTitle = "项目";
            nutrientTab.QuantityTitle = "每100g";
            nutrientTab.NvrTitle = "NRV%";
            nutrientTab.Rows = new List<ProductNutrientRow>();
            if (productUid.HasValue)
            {
                List<ProductNutrient> nutrients = ProductNutrientManager.GetProductNutrients(productUid.Value);
                if (nutrients != null)
                {
                    foreach (ProductNutrient nutrient in nutrients)
                    {
                        ProductNutrientRow row = new ProductNutrientRow();
                        // Level-2 entries are indented with " -" under the entry before them, and
                        // they never get an NRV value (see below).
                        if (nutrient.Level == 2)
                        {
                            row.Name = " -" + nutrient.NutrientName;
                        }
                        else
                        {
                            row.Name = nutrient.NutrientName;
                        }
                        string quantityText;
                        // With no decimal-place setting, the quantity's default ToString is used.
                        if (!nutrient.DecimalPlace.HasValue)
                        {
                            quantityText = nutrient.Quantity.ToString();
                        }
                        else
                        {
                            // Zero decimals cuts the text at the first '.', so a quantity of 12.5
                            // is printed as "12" (truncated, not rounded).
                            if (nutrient.DecimalPlace.Value == 0)
                            {
                                quantityText = nutrient.Quantity.ToString();
                                int idx = quantityText.IndexOf('.');
                                if (idx > 0)
                                {
                                    quantityText = quantityText.Substring(0, idx);
                                }
                            }
                            else
                            {
                                // Builds "0." followed by one '#' per decimal place. For 2 places
                                // that gives "0.##", so 12.3 prints as "12.3" and 12 prints as
                                // "12", because '#' drops trailing zeros.
                                string formatStr = "0.";
                                for (int i = 0; i < nutrient.DecimalPlace.Value; i++)
                                {
                                    formatStr += "#";
                                }
                                quantityText = nutrient.Quantity.ToString(formatStr);
                            }
                        }
                        // The per-unit name is appended straight after the number, with no space.
                        row.Quantity = quantityText + nutrient.PerUnitName;
                        // The NRV column is filled only for top-level rows with a non-zero rate,
                        // for example 15 gives "15%". Otherwise it is "".
                        if (nutrient.NrvRate.HasValue && nutrient.NrvRate.Value != 0 && nutrient.Level < 2)
                        {
                            row.NrvValue = nutrient.NrvRate.Value + "%";
                        }
                        else
                        {
                            row.NrvValue = string.Empty;
                        }
                        nutrientTab.Rows.Add(row);
                    }
                }
            }
            return JsonConvert.SerializeObject(nutrientTab);
        }

        /// <summary>
        /// Fills the QR-code template returned by the attribute repository. Flavour codes go
        /// between the two "#{口味编码}" markers, and "#{流水号}" and "#{单据号}" (both get sn), "#{条码}" and
        /// "#{货号}" are substituted. An empty template gives "".
        /// </summary>
        public static string BuildTeaMachineQrCode(long productUid, IEnumerable<PeltaLin.Domain.Objects.ProductAttribute> productAttributes, string sn, string fullBarcode, string attribute4)
        {
            var attributerepo = ObjectsContainer.GetObject<IProductAttributeRepository>();
            var qrCodeFormat = attributerepo.GetQrCodeFormat();
            if (string.IsNullOrEmpty(qrCodeFormat))
            {
                return string.Empty;
            }
            string attribute;
            // attributeRegex is the whole marked span found in the template, and attribute is the
            // text between the markers, which is used as the separator when joining codes.
            var attributeRegex = GetAttributeCode(qrCodeFormat, out attribute);
            if (!string.IsNullOrEmpty(attributeRegex))
            {
                var attributeCodes = new List<string>();
                // A full attribute list, from uid to code, is loaded only when at least one
                // attribute is present; it fills in codes that the passed attributes lack.
                if (productAttributes != null && productAttributes.Any())
                {
                    var allAttributes = attributerepo.GetProductAttributeAll()
                        ?.ToDictionary(o => o.uid, o => o.attributeCode);
                    foreach (var productAttribute in productAttributes)
                    {
                        var attributeCode = productAttribute.attributeCode;
                        if (string.IsNullOrEmpty(attributeCode) && allAttributes is not null)
                        {
                            allAttributes.TryGetValue(productAttribute.uid, out attributeCode);
                        }
                        if (!string.IsNullOrEmpty(attributeCode))
                        {
                            // Each code is repeated once per unit of quantity, and a null quantity
                            // counts as 1. Codes "A" with quantity 2 and "B" with quantity null,
                            // joined with "-", give "A-A-B". A fractional quantity of 1.5 also
                            // gives two copies, because the loop runs while i < 1.5.
                            for (var i = 0; i < (productAttribute.quantity ?? 1m); i++)
                                attributeCodes.Add(attributeCode);
                        }

                    }
                }
                var attributeCodesString = string.Join(attribute, attributeCodes);
                // The whole span, markers included, is replaced by the joined codes. With no
                // attributes the span is replaced by "".
                qrCodeFormat = qrCodeFormat.Replace(attributeRegex, attributeCodesString);
            }
            // The "#{货号}" value falls back to the product's attribute4 when the caller passed none
            // and a positive product uid is known.
            if (string.IsNullOrEmpty(attribute4) && productUid > 0)
            {
                var product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(productUid);
                attribute4 = product?.attribute4;
            }
            return qrCodeFormat.Replace("#{流水号}", sn ?? string.Empty)
                .Replace("#{单据号}", sn ?? string.Empty)
                .Replace("#{条码}", fullBarcode ?? string.Empty)
                .Replace("#{货号}", attribute4 ?? string.Empty);
        }
        /// <summary>
        /// Finds the span between two "#{口味编码}" markers. It returns the whole matched text and puts
        /// the captured middle text in s_split. When there is no match, both are "".
        /// </summary>
        private static string GetAttributeCode(string s_input, out string s_split)
        {
            s_split = string.Empty;
            var result = string.Empty;
            if (string.IsNullOrEmpty(s_input))
            {
                return result;
            }
            // ".+" is greedy, so with more than two markers the span runs from the first marker to
            // the last. In "x#{口味编码},#{口味编码}y" the span is "#{口味编码},#{口味编码}" and the separator is
            // ",".
            String pattern = @"\#\{口味编码\}(?<name>.+)\#\{口味编码\}";

            RegexOptions opts = RegexOptions.None;
            Regex r = new Regex(pattern, opts);

            string[] gns = r.GetGroupNames();
            int[] gnbrs = r.GetGroupNumbers();

            Match m = r.Match(s_input);
            if (m.Success)
            {
                // The returned span always comes from the first match.
                result = m.Value;

                // Every further match overwrites s_split, so with several matches the separator
                // comes from the last one. Group 0 is visited first but only the group named
                // "name" is kept.
                while (m.Success)
                {
                    for (int i = 0; i < gnbrs.Length; ++i)
                    {
                        int gnbr = gnbrs[i];
                        string gname = gns[i];

                        string value = m.Groups[gnbr].Success ? m.Groups[gnbr].Value : "--- FAILURE ---";
                        if (gname == "name")
                        {
                            s_split = value;
                            break;
                        }
                    }

                    m = m.NextMatch();
                }
            }

            return result;
        }
        /// <summary>
        /// 获取模块的销售词
        /// </summary>
        /// <returns></returns>
        public string GetSendWord()
        {
            // Returns "" unless the loaded template has a "#{寄语}" item with at least one default
            // value.
            string strSendWord = "";
            if (labelPrintTemplateModel != null && !string.IsNullOrEmpty(labelPrintTemplateModel.templateJson))
            {
                //读取JSON 检验是否具有寄语组件   T标签打印模板
                List<InventoryLabelTempletFileManager.ParamItems> paraItems =
                    JsonHelper.ToObject<List<InventoryLabelTempletFileManager.ParamItems>>(labelPrintTemplateModel.templateJson);
                if (paraItems != null && paraItems.Any())
                {
                    var sendWordItem = paraItems.FirstOrDefault(T => T.Key == "#{寄语}");
                    if (sendWordItem != null && sendWordItem.DefaultValues != null && sendWordItem.DefaultValues.Any())
                    {
                        // One of the stored default values is picked at random on each call. The
                        // upper bound of Next is exclusive, so the index always falls inside the
                        // list.
                        var index = new Random().Next(0, sendWordItem.DefaultValues.Count);
                        strSendWord = sendWordItem.DefaultValues[index];
                    }
                }
            }

            return strSendWord;
        }
        /// <summary>
        /// 读取参数，返回一个数组
        /// </summary>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public System.Collections.IEnumerable ReadCollection(object model, string collectionName)
        {
            // Collection placeholders are not supported; any collection request from the template
            // processor raises NotSupportedException.
            throw new NotSupportedException();
        }
        public void SetCurrentPrintAdapter(IPrintAdapter printAdapter)
        {
            // Must be called before "#{RFID}" is read if the adapter's own SDK type should decide
            // the EPC format.
            this.currentPrintAdapter = printAdapter;
        }

        /// <summary>
        /// The adapter's SdkType is preferred when the current adapter is an RfidBarcodePrinter;
        /// otherwise the RFIDSDKType system setting is compared with the same enum value.
        /// </summary>
        private bool IsPowerwayRfidPrinter()
        {
            var rfid = currentPrintAdapter as RfidBarcodePrinter;
            if (rfid is not null)
            {
                return (int)rfid.SdkType == (int)RFIDPrintSDKType.PowerwayRFIDPrinter;
            }
            return settingRepository.EqualsValue(SystemSettingKey.RFIDSDKType, ((int)RFIDPrintSDKType.PowerwayRFIDPrinter).ToString());
        }

        /// <summary>
        /// Builds "AB", then the current UTC tick count reduced to its last 16 decimal digits and
        /// zero-padded to 16, then rfidStart padded to 6 digits. With rfidStart 7 the tail is
        /// "000007", giving 24 characters whenever rfidStart has at most 6 digits.
        /// </summary>
        private static string BuildPowerwayGeneratedRfidEpc(int rfidStart)
        {
            long timestamp = DateTime.UtcNow.Ticks % 10_000_000_000_000_000L;
            return $"AB{timestamp:D16}{rfidStart:D6}";
        }

        /// <summary>
        /// Joins the product uid and the EPC with '|'. For example, uid 1001 gives "1001|AB…".
        /// </summary>
        private static string BuildPowerwayBindingRfidPayload(long productUid, string epc)
        {
            return productUid + "|" + epc;
        }


        /// <summary>
        /// 返回获取模板的信息
        /// </summary>
        /// <returns></returns>
        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printers)
        {
            // The same template type is reported whatever printers are passed.
            return new TemplateInfo()
            {
                LabelPrintingTemplateType = TemplateProcessorType.TagDriveTemplate
            };
        }
        /// <summary>
        /// 获取打印数量
        /// </summary>
        /// <returns></returns>
        public int? GetPrintQuantity(object model)
        {
            // Defaults to 1 for models that carry no quantity, including cashier ticket labels.
            // For the four listed types, the model's printQuantity is returned as it is.
            int? printQuantity = 1;
            if (model is NewProductGDIPrinterTempModel)
            {
                var newProductGdiPrinterTempModel = model as NewProductGDIPrinterTempModel;
                if (newProductGdiPrinterTempModel != null)
                {
                    printQuantity = newProductGdiPrinterTempModel.printQuantity;
                }
            }
            else if (model is PrePackagePrinterTempModel)
            {
                var productModel = model as PrePackagePrinterTempModel;
                if (productModel != null)
                {
                    printQuantity = productModel.printQuantity;
                }
            }
            else if (model is DiscountPricePrinterTempModel)
            {
                var productModel = model as DiscountPricePrinterTempModel;
                if (productModel != null)
                {
                    printQuantity = productModel.printQuantity;
                }
            }
            else if (model is PriceTagPrinterTempModel)
            {
                var productModel = model as PriceTagPrinterTempModel;
                if (productModel != null)
                {
                    printQuantity = productModel.printQuantity;
                }
            }

            return printQuantity;
        }
        /// <summary>
        /// 设置当前打印模板的总页数
        /// </summary>
        /// <param name="categoryCount"></param>
        /// <param name="printPageSum"></param>
        /// <returns></returns>
        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
            // With per-category counting on, the total shown is the category count, which matches
            // the page-number rule that advances only when the product changes. Otherwise it is
            // the total number of printed pages.
            if (settingRepository.EqualsValue(SystemSettingKey.IsPrintWithCategoryCount, "1"))//按各个分类数
            {
                this.PageSum = categoryCount;
            }
            else
            {
                this.PageSum = printPageSum;
            }
        }

        public List<string> GetSpecArrayRead()
        {
            // Returns the two keys whose read paths in this class advance a counter on each call:
            // PageIndex for "#{页码}" and the model's RfidStart for "#{RFID}".
            return new List<string>()
            {
                "#{页码}"
                ,"#{RFID}",
            };
        }

        /// <summary>
        /// 页边距
        /// </summary>
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; private set; }

        string IPrinterReaderResumer.GetReaderInfo()
        {
            // Produces JSON such as {"appointSaleTagUid":15}; ResumeReaderInfo reads this same
            // property name.
            return JsonConvert.SerializeObject(new JObject
            {
                ["appointSaleTagUid"] = appointSaleTagUid
            });
        }

        void IPrinterReaderResumer.ResumeReaderInfo(string info)
        {
            // Empty info does nothing. A JSON object without the property resumes with uid 0,
            // which loads no template and leaves the current one in place.
            if (!string.IsNullOrEmpty(info))
            {
                JToken tagUidToken = JObject.Parse(info)["appointSaleTagUid"];
                long tagUid = tagUidToken == null ? 0L : tagUidToken.Value<long>();
                // Goes through Init(long), so only a positive uid reloads the template and its
                // margins.
                Init(tagUid);
            }
        }

        /// <summary>
        /// Fields of a label printed per ticket item. The flag is always false here, so empty
        /// values print as blank rather than "无". The default case and several cases replace the
        /// incoming store-wide value.
        /// </summary>
        private string ReadCashierGdiField(NewCashierGDIPrinterTempModel tempModel, string field, string format, object source, IEnumerable sourceCollection, string strResult, IProductRepository productRepository, out bool isEmptyStringWu)
        {
            isEmptyStringWu = false;
            switch (field)
            {
                case "#{商家联系电话}":
                    {
                        string tel = SecurityContext.Account.Tel;
                        strResult = tel;
                        break;
                    }
                case "#{店址}":
                    {
                        string address = SecurityContext.Account.Address;
                        strResult = address;
                        break;
                    }
                case "#{店名}":
                    {
                        string address = SecurityContext.Account.Company;
                        strResult = address;
                        break;
                    }
                case "#{品名}":
                    {
                        var productName = tempModel.ProductName;
                        strResult = productName;
                        break;
                    }
                case "#{商品描述}":
                    {
                        var productDescription = tempModel.ProductDescription;
                        strResult = productDescription;
                        break;
                    }
                case "#{单号}":
                    {
                        // Only the last four characters of the ticket number are kept: "S12345678"
                        // prints as "5678". Four characters or fewer, or null, are kept as they
                        // are.
                        strResult = tempModel.SN?.Length > 4 ? tempModel.SN?.Substring(tempModel.SN.Length - 4) : tempModel.SN;
                        break;
                    }
                case "#{每日序号}":
                    {
                        //取得极端序号
                        if (string.IsNullOrEmpty(tempModel.DaySeq))
                        {
                            return string.Empty;
                        }
                        strResult = tempModel.DaySeq;
                        break;
                    }
                case "#{订单序号}":
                    {
                        var ticketServices = ObjectsContainer.GetObject<ITicketServices>();
                        // Asks the ticket service for the order's index, passing both the ticket
                        // and web order numbers together with 100. A result of -1 prints nothing.
                        var no = ticketServices.GetTicketOrderIndex(tempModel.SN, tempModel.WebOrderNo, 100);
                        if (no == -1)
                        {
                            strResult = string.Empty;
                        }
                        else
                        {
                            strResult = no.ToString();
                        }
                        break;
                    }
                case "#{外卖平台}":
                    {
                        // In this edition the platform becomes a one-character code. The two
                        // mini-program platform codes give "C" or "E" for delivery types 1 and 2,
                        // or type 3 with a reservation time, and "D" or "F" for type 0, or type 3
                        // with a delivery time; other types keep "带". Three listed delivery
                        // platforms each get their own character, and anything else, or no
                        // platform, gives "带".
                        if (PosClientContext.ApplicationEdition == "PC_POS_Special_TALLENOR")
                        {
                            strResult = "带";
                            if (!string.IsNullOrEmpty(tempModel.Platform))
                            {
                                if (tempModel.Platform == "ZIYING_MINIAPP")
                                {
                                    if (tempModel.DeliverType == 1 || tempModel.DeliverType == 2 || (tempModel.DeliverType == 3 && tempModel.ReservationTime != null))
                                    {
                                        strResult = "C";
                                    }
                                    else
                                    {
                                        if (tempModel.DeliverType == 0 || (tempModel.DeliverType == 3 && tempModel.DeliveryTime != null))
                                        {
                                            strResult = "D";
                                        }
                                    }
                                }
                                else if (tempModel.Platform == "ALIPAY_MINIAPP")
                                {
                                    if (tempModel.DeliverType == 1 || tempModel.DeliverType == 2 || (tempModel.DeliverType == 3 && tempModel.ReservationTime != null))
                                    {
                                        strResult = "E";
                                    }
                                    else
                                    {
                                        if (tempModel.DeliverType == 0 || (tempModel.DeliverType == 3 && tempModel.DeliveryTime != null))
                                        {
                                            strResult = "F";
                                        }
                                    }
                                }
                                else if (tempModel.Platform == "DIANPING_MINIAPP")
                                {
                                    strResult = "点";
                                }
                                else if (tempModel.Platform == "MEITUAN_WAIMAI")
                                {
                                    strResult = "美";
                                }
                                else if (tempModel.Platform == "ELEME_WAIMAI")
                                {
                                    strResult = "饿";
                                }
                                else
                                {
                                    strResult = "带";
                                }
                            }
                            else
                            {
                                strResult = "带";
                            }
                        }
                        else
                        {
                            //取得平台类型
                            if (!string.IsNullOrEmpty(tempModel.Platform))
                            {
                                if (tempModel.Platform == "ZIYING_MINIAPP")
                                {
                                    // For the first mini-program code the delivery type decides
                                    // the label: 0 and 2 each have their own text and every other
                                    // type gets a generic one.
                                    if (tempModel.DeliverType == 0)
                                    {
                                        strResult = "小程序外卖";
                                    }
                                    else if (tempModel.DeliverType == 2)
                                    {
                                        strResult = "小程序自提";
                                    }
                                    else
                                    {
                                        strResult = "自营小程序";
                                    }
                                }
                                else if (tempModel.Platform == "ALIPAY_MINIAPP")
                                {
                                    strResult = "支付宝小程序";
                                }
                                else
                                {
                                    // Each known platform code is replaced by its display name
                                    // through chained Replace calls; a code not in the chain is
                                    // printed unchanged.
                                    strResult = tempModel.Platform.Replace("MEITUAN_WAIMAI", "美团外卖")
                                        .Replace("ELEME_WAIMAI", "饿了么")
                                        .Replace("BAIDU_WAIMAI", "百度外卖")
                                        .Replace("ELEBE_WAIMAI", "饿了么零售")
                                        .Replace("KOUBEI_WAIMAI", "口碑外卖")
                                        .Replace("OBBEVAN_WAIMAI", "抖音外卖（随心团）")
                                        .Replace("JDDJ_MIAOSONG", "京东秒送")
                                        .Replace("OBBEVAN_HOUR", "抖音小时达");
                                }
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                        break;
                    }
                case "#{页码}":
                    {
                        // Uses the item position and total carried by the model, not this reader's
                        // PageIndex and PageSum counters.
                        strResult = tempModel.Index + "/" + tempModel.Total;
                        break;
                    }
                case "#{单据号}":
                    {
                        strResult = tempModel.SN;
                        break;
                    }
                case "#{牌号}":
                    {
                        // Semicolons are stripped from the line-up number; a null LineUp gives
                        // null, which Read leaves blank here.
                        strResult = tempModel.LineUp?.Replace(";", "");
                        break;
                    }
                case "#{商品名称}":
                    {
                        strResult = tempModel.ProductName;
                        break;
                    }
                case "#{支付方式}":
                    {
                        strResult = tempModel.PayMethod;
                        break;
                    }
                case "#{收银员}":
                    {
                        strResult = tempModel.Cashier?.Name;
                        break;
                    }
                case "#{导购员}":
                    {
                        strResult = tempModel.GuiderName;
                        break;
                    }
                case "#{点送方式}":
                    {
                        isEmptyStringWu = false;
                        strResult = tempModel.Deliver;
                        break;
                    }
                case "#{总价}":
                    {
                        strResult = AppConvert.ToMoney(tempModel.TotalAmount);
                        break;
                    }
                case "#{数量}":
                    {
                        // Weighed products and barcode-scale products show up to three decimals
                        // without trailing zeros, so 1.250 prints as "1.25". Other products go
                        // through AppConvert.ToString.
                        if (productRepository.IsWeighProduct(tempModel.ProductUid))
                        {
                            strResult = tempModel.Quantity.ToString("0.###");
                        }
                        else if (Convert.ToBoolean(productRepository.GetProductCommonAttributeByProductUId(tempModel.ProductUid)?.isBarcodeScale))
                        {
                            strResult = tempModel.Quantity.ToString("0.###");
                        }
                        else
                        {
                            strResult = AppConvert.ToString(tempModel.Quantity);
                        }
                        break;
                    }
                case "#{单位}":
                    {
                        strResult = tempModel.Unit;
                        break;
                    }
                case "#{单价}":
                case "#{价格}":
                case "#{新单价}":
                    {
                        strResult = AppConvert.ToMoney(tempModel.SellPrice);
                        break;
                    }
                case "#{折后价}":
                    {
                        strResult = AppConvert.ToMoney(tempModel.RealPrice);
                        break;
                    }
                case "#{会员价}":
                case "#{新会员价}":
                    {
                        strResult = AppConvert.ToMoney(tempModel.CustomerPrice);
                        break;
                    }
                case "#{折扣}":
                    {
                        strResult = AppConvert.ToString(tempModel.Discount);
                        break;
                    }
                case "#{条码}":
                    {
                        strResult = tempModel.Barcode;
                        break;
                    }
                case "#{销售时间}":
                    {
                        strResult = tempModel.TimeOfSale.ToString("MM-dd HH:mm");
                        break;
                    }
                case "#{生产日期}":
                    {
                        strResult = tempModel.ProductionDate?.ToString("yyyy-MM-dd");
                        break;
                    }
                case "#{保质期}":
                    {
                        // Shelf life is shown as days with "天" appended, and only when it is
                        // positive; otherwise the value is "".
                        strResult = tempModel.ShelfLife != null && tempModel.ShelfLife > 0 ? tempModel.ShelfLife + "天" : "";
                        break;
                    }
                case "#{当前日期}":
                    {
                        strResult = tempModel.CurrentDate;
                        break;
                    }
                case "#{新保质期}":
                case "#{新保质期(日期)}":
                case "#{新保质期（日期）}":
                    {
                        strResult = tempModel.ExpirationDate;
                        break;
                    }
                case "#{到期日期}":
                    {
                        // Adds the shelf life in days to the production date; if either value is
                        // missing, or the shelf life is not positive, the value is "". The shelf
                        // life goes through ToString and double.Parse to become the day count.
                        if (tempModel.ProductionDate != null && tempModel.ShelfLife != null && tempModel.ShelfLife > 0)
                        {
                            strResult = tempModel.ProductionDate.Value.AddDays(double.Parse(tempModel.ShelfLife.ToString())).ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            strResult = "";
                        }
                        break;
                    }
                case "#{备注}":
                    {
                        isEmptyStringWu = false;
                        strResult = tempModel.ProductRemark;
                        break;
                    }
                case "#{备注-换行}":
                    {
                        if (!string.IsNullOrEmpty(tempModel.ProductRemark))
                        {
                            // Each "/" in the remark becomes a line break, so "a/b" prints on two
                            // lines.
                            strResult = tempModel.ProductRemark.Replace("/", Environment.NewLine);
                        }
                        else
                        {
                            strResult = "";
                        }
                        break;
                    }
                case "#{自定义1}":
                    {
                        strResult = tempModel.Attribute1;
                        break;
                    }
                case "#{自定义2}":
                    {
                        strResult = tempModel.Attribute2;
                        break;
                    }
                case "#{自定义3}":
                    {
                        strResult = tempModel.Attribute3;
                        break;
                    }
                case "#{自定义4}":
                    {
                        strResult = tempModel.Attribute4;
                        break;
                    }
                case "#{自定义5}":
                    {
                        strResult = tempModel.Attribute5;
                        break;
                    }
                case "#{自定义6}":
                    {
                        strResult = tempModel.Attribute6;
                        break;
                    }
                case "#{规格}":
                case "#{商品规格}":
                    {
                        // Both specification keys show Attribute6, the same property as "#{自定义6}".
                        strResult = tempModel.Attribute6;
                        break;
                    }
                case "#{批发价}":
                    {
                        strResult = AppConvert.ToMoney(tempModel.SellPrice2);
                        break;
                    }
                case "#{口味}":
                    {
                        isEmptyStringWu = false;
                        // Orders from a platform keep their flavour text in the remark, so the
                        // remark is used with its "、" and full-width "，" separators turned into
                        // ","; otherwise ProductFlavor is used.
                        if (!string.IsNullOrEmpty(tempModel.Platform) && !string.IsNullOrEmpty(tempModel.ProductRemark))
                        {
                            strResult = tempModel.ProductRemark.Replace("、", ",").Replace("，", ",");
                        }
                        else
                        {
                            strResult = tempModel.ProductFlavor;
                        }

                        break;
                    }
                case "#{口味-分离}":
                    {
                        strResult = string.Empty;
                        // Starts from "" so that an empty attribute list prints blank instead of
                        // the incoming store-wide value.
                        if (tempModel.ProductAttributes == null || tempModel.ProductAttributes.Count() <= 0)
                        {
                            break;
                        }
                        var sb = new StringBuilder();
                        foreach (var productAttribute in tempModel.ProductAttributes)
                        {
                            // One line per attribute, in the form "name(subtotal)". AppendLine
                            // leaves a trailing line break after the last entry.
                            sb.AppendLine(string.Format("{0}({1})", productAttribute.attributeName, AppConvert.ToMoney(productAttribute.GetSubtotal(), false)));
                        }
                        strResult = sb.ToString();
                        break;
                    }
                case "#{小计}":
                    {
                        strResult = AppConvert.ToMoney(tempModel.Subtotal);
                        break;
                    }
                case "#{尾注}":
                    {
                        var userOptionRepo = ObjectsContainer.GetObject<IUserOptionRepository>();
                        strResult = userOptionRepo.Get().GetLabelMessage();
                        break;
                    }
                case "#{条形码}":
                case "#{商品条码}":
                    {
                        strResult = tempModel.Barcode;
                        break;
                    }
                case "#{打印日期}":
                    {
                        strResult = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                        break;
                    }
                case "#{打印日期无时间}":
                    {
                        strResult = DateTime.Now.ToString("yyyy-MM-dd");
                        break;
                    }
                case "#{订单备注}":
                    {
                        strResult = tempModel.OrderRemark;
                        break;
                    }
                case "#{TicketUid}":
                    {
                        // Ticket uids of 0 or below print as "".
                        strResult = tempModel.TicketUid > 0 ? tempModel.TicketUid.ToString() : "";
                        break;
                    }
                case "#{预约时间}":
                    {
                        // A missing reservation time keeps the incoming store-wide value, because
                        // nothing is assigned before break.
                        if (tempModel.ReservationTime == null)
                        {
                            break;
                        }
                        strResult = tempModel.ReservationTime?.ToString("yyyy-MM-dd HH:mm");
                        break;
                    }
                case "#{特价}":
                case "#{新特价}":
                    {
                        // Prefers a current promotion price for the product and falls back to the
                        // item's sell price.
                        decimal? discountPrice = PosTouch.ProductSettingManager.GetPromotionProductDiscountPrice(tempModel.ProductUid);
                        strResult = AppConvert.ToMoney(discountPrice.HasValue ? discountPrice.Value : tempModel.SellPrice);
                        break;
                    }
                case "#{商户电话}":
                    {
                        var tel = SecurityContext.Account.Tel;
                        strResult = tel;
                        break;
                    }
                case "#{会员姓名}":
                    {
                        strResult = tempModel.CustomerName;
                        break;
                    }
                case "#{收货人}":
                    {
                        strResult = tempModel.ReceiverName;
                        break;
                    }
                case "#{客户电话}":
                    {
                        strResult = tempModel.CustomerTel;
                        break;
                    }
                case "#{客户地址}":
                    {
                        strResult = tempModel.CustomerAddress;
                        break;
                    }
                case "#{寄语}":
                    {
                        // The order's own send word wins. Otherwise a random default is taken from
                        // the template's "#{寄语}" item through GetSendWord.
                        if (tempModel.SocketOrder != null && !string.IsNullOrEmpty(tempModel.SocketOrder.sendWord))
                        {
                            strResult = tempModel.SocketOrder.sendWord;
                        }
                        else
                        {
                            strResult = GetSendWord();
                        }
                        break;
                    }
                case "#{祝福语}":
                    {
                        // Only an order greeting is used; without one the incoming store-wide
                        // value is kept.
                        if (tempModel.SocketOrder != null && !string.IsNullOrEmpty(tempModel.SocketOrder.greetings))
                        {
                            strResult = tempModel.SocketOrder.greetings;
                        }
                        break;
                    }
                case "#{扫码划菜二维码}":
                    {
                        // Builds a fixed-scheme string that carries the line-up number, with
                        // semicolons removed, inside braces.
                        strResult = "kds://huacai?p={" + tempModel.LineUp?.Replace(";", "") + "}";
                        break;
                    }
                case "#{单据商品UID二维码}":
                case "#{单据商品UID一维码}":
                    {
                        var str = string.Empty;
                        // An online order item id, when present, is printed with the "WD" prefix;
                        // otherwise the ticket item uid is printed. This lets the two kinds of id
                        // be told apart.
                        if (!tempModel.OrderItemId.HasValue)
                        {
                            str = tempModel.TicketItemUid.ToString();
                        }
                        else
                        {
                            str = "WD" + tempModel.OrderItemId.ToString();
                        }

                        strResult = str;
                        break;
                    }
                case "#{制茶机二维码}":
                    // Delegates to BuildTeaMachineQrCode with this item's product, attributes,
                    // ticket number, full barcode and attribute4.
                    strResult = BuildTeaMachineQrCode(tempModel.ProductUid,tempModel.ProductAttributes, tempModel.SN,tempModel.FullBarcode,tempModel.Attribute4);
                    break;
                case "#{KDS识别码}":
                    // Serializes the item id, preferring the order item id over the ticket item
                    // uid, together with the quantity as JSON for the KDS code.
                    KictchenOrderPrint printItem = new KictchenOrderPrint();
                    printItem.ItemUid = tempModel.OrderItemId ?? tempModel.TicketItemUid;
                    printItem.Quantity = tempModel.Quantity;
                    strResult = JsonHelper.ToJson<KictchenOrderPrint>(printItem);
                    break;
                case "#{制作暗码}":
                    {
                        strResult = "";
                        IProductAttributeRepository attributeRepo = ObjectsContainer.GetObject<IProductAttributeRepository>();
                        // Loads the cipher options for the product and its chosen attribute uids,
                        // and starts from "" so that no options prints blank.
                        var attributeOptions = attributeRepo.GetProductProduceCipher(tempModel.ProductUid,
                            tempModel.ProductAttributes?.Select(o => o.uid));
                        if (attributeOptions == null || !attributeOptions.Any())
                        {
                            break;
                        }
                        // Ciphers of type 3 take priority: when any exist, only they are joined
                        // with "，" and the case ends.
                        var typeAttributeOptions = attributeOptions.Where(o => o.Type == 3 && !string.IsNullOrEmpty(o.Cipher));
                        if (typeAttributeOptions is not null && typeAttributeOptions.Any())
                        {
                            strResult = string.Join("，", typeAttributeOptions.Select(o => o.Cipher));
                            break;
                        }
                        // Without type 3, output requires at least one type-1 cipher, and then
                        // every non-empty cipher not of type 3 is joined. For example, type 1 "a"
                        // and type 2 "b" give "a，b", while type 2 "b" alone gives "".
                        typeAttributeOptions = attributeOptions.Where(o => o.Type == 1 && !string.IsNullOrEmpty(o.Cipher));
                        if (typeAttributeOptions is null || !typeAttributeOptions.Any())
                        {
                            break;
                        }
                        strResult = string.Join("，", attributeOptions.Where(o => o.Type != 3 && !string.IsNullOrEmpty(o.Cipher)).Select(o => o.Cipher));
                        break;
                    }
                case "#{送达时间}":
                    {
                        strResult = "";
                        if (tempModel.DeliveryTime == null)
                        {
                            break;
                        }
                        // Uses the format string the template passed with the field; a null
                        // delivery time leaves "".
                        strResult = ((DateTime)tempModel.DeliveryTime).ToString(format);
                        break;
                    }
                case "#{营养成分}":
                    {
                        strResult = GetProductNutrientString(tempModel.ProductUid);
                        break;
                    }
                default:
                    {
                        strResult = "";
                        break;
                    }
            }
            return strResult;
        }

        private string ReadDiscountPriceField(DiscountPricePrinterTempModel tempModel, string field, string format, object source, IEnumerable sourceCollection, string strResult, IProductRepository productRepository, out bool isEmptyStringWu)
        {
            // Fields for discount-price labels. Most blanks become "无" in Read, and a null model
            // returns the incoming store-wide value.
            isEmptyStringWu = true; //用于大部分的控制的内容
            if (tempModel != null)
            {
                //模板参数
                switch (field)
                {
                    case "#{店名}":
                        {
                            strResult = tempModel.StoreName;
                            break;
                        }
                    case "#{商品名称}":
                        {
                            strResult = tempModel.ProductName;
                            break;
                        }
                    case "#{单价}":
                    case "#{新单价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.P.sellPrice);
                            break;
                        }
                    case "#{会员价}":
                    case "#{新会员价}":
                        {
                            // A null member price prints as 0 formatted as money.
                            strResult = AppConvert.ToMoney(tempModel.P.customerPrice ?? 0);
                            break;
                        }
                    case "#{批发价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.P.sellPrice2);
                            break;
                        }
                    case "#{条码}":
                    case "#{预包装条码}":
                    case "#{商品条码}":
                    case "#{预包装条形码}":
                        {
                            strResult = tempModel.Barcode;
                            break;
                        }
                    case "#{特价二维码}":
                        {
                            strResult = tempModel.SpecialPriceQrCode;
                            break;
                        }

                    case "#{颜色}":
                        {
                            strResult = tempModel.Color;
                            break;
                        }
                    case "#{尺码}":
                    case "#{容量}":
                        {
                            strResult = tempModel.Rule;
                            break;
                        }
                    case "#{单位}":
                        {
                            // The unit name is shown only when the product has a base unit;
                            // otherwise the incoming value is kept.
                            if (tempModel.P?.baseUnit != null)
                            {
                                strResult = tempModel.P?.baseUnitName;
                            }
                            break;
                        }
                    case "#{货号}":
                        {
                            strResult = tempModel.P?.attribute4;
                            break;
                        }
                    case "#{规格}":
                    case "#{商品规格}":
                        {
                            strResult = tempModel.P?.attribute6;
                            break;
                        }
                    case "#{商品描述}":
                        {
                            strResult = tempModel.P?.description;
                            break;
                        }
                    case "#{备注}":
                        {
                            strResult = tempModel.Remark;
                            break;
                        }
                    case "#{供应商}":
                        {
                            // Runs only for a positive supplier uid. The supplier's name wins, and
                            // the name of the partner linked to the product is the fallback.
                            if (tempModel.P?.supplierUId > 0)
                            {
                                var product = PosTouch.DAL.ProductService.GetProductByUId(tempModel.P.uId);
                                var supplier = PosTouch.DAL.SupplierService.GetSupplierByUId(tempModel.P.supplierUId ?? 0);
                                var partner = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IPartnerRepository>()
                                    .GetPartnerByUId(product.partnerUid);
                                strResult = supplier?.name ?? partner?.name;
                            }
                            break;
                        }
                    case "#{年份}":
                    case "#{性别}":
                    case "#{季节}":
                    case "#{款式}":
                    case "#{系列}":
                    case "#{材质}":
                        {
                            // Strips the leading "#{" and the trailing "}" to get the tag
                            // category, so "#{季节}" becomes "季节". That category's tag names for the
                            // product are then joined with ",".
                            string temp = field.Remove(0, 2);
                            temp = temp.Remove(temp.Length - 1, 1);
                            var tagList = PosTouch.DAL.ProductService.GetTagNameByProductUId(tempModel.P?.uId ?? 0, temp);
                            if (tagList != null && tagList.Count > 0)
                            {
                                strResult = string.Join(",", tagList.ToArray());
                            }
                            break;
                        }
                    case "#{面料成分}":
                        {
                            //与服装的下拉框一致
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.Material;
                            break;
                        }
                    case "#{产地}":
                        {
                            var pacf = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0);
                            // Prefers the named production place and falls back to OriginalPlace;
                            // a missing clothing attribute record yields null.
                            if (!string.IsNullOrEmpty(pacf?.NameOfProducePlace))
                            {
                                strResult = pacf.NameOfProducePlace;
                            }
                            else
                            {
                                strResult = pacf?.OriginalPlace;
                            }

                            break;
                        }
                    case "#{安全技术类别}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.STC;
                            break;
                        }
                    case "#{执行标准}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.PerformStandard;
                            break;
                        }
                    case "#{品牌}":
                        {
                            strResult = PosTouch.DAL.ProductCommonAttributeService.GetBrandByProductUId(tempModel.P?.uId ?? 0);
                            break;
                        }

                    case "#{保质期}":
                        {
                            // Shelf life in days with "天", or "" when it is missing or not
                            // positive.
                            strResult = (tempModel.P?.shelfLife ?? 0) <= 0 ? "" : tempModel.P.shelfLife + "天";
                            break;
                        }
                    case "#{新保质期}":
                    case "#{新保质期(日期)}":
                    case "#{新保质期（日期）}":
                        {
                            // The print time plus the shelf life in days; with no shelf life this
                            // is just the print date.
                            strResult = tempModel.TimeOfPrint.AddDays(tempModel.P?.shelfLife ?? 0).ToString("yyyy-MM-dd");
                            break;
                        }

                    case "#{生产日期}":
                        {
                            strResult = tempModel.P?.productionDate?.ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{到期日期}":
                        {
                            // Unlike the cashier reader, a shelf life of 0 is not excluded here,
                            // so the expiry date equals the production date.
                            if (tempModel.P?.productionDate != null && tempModel.P?.shelfLife != null)
                            {
                                strResult = tempModel.P?.productionDate.Value.AddDays(double.Parse(tempModel.P?.shelfLife.ToString())).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                strResult = "";
                            }
                            break;
                        }
                    case "#{打印时间}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yyyy-MM-dd HH:mm");
                            break;
                        }
                    case "#{打印日期}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{尾注}":
                        {
                            var userOptionRepo = ObjectsContainer.GetObject<IUserOptionRepository>();
                            strResult = userOptionRepo.Get().GetLabelMessage();
                            break;
                        }
                    case "#{自定义1}":
                        {
                            strResult = tempModel.P?.attribute1;
                            break;
                        }
                    case "#{自定义2}":
                        {
                            strResult = tempModel.P?.attribute2;
                            break;
                        }
                    case "#{自定义3}":
                        {
                            strResult = tempModel.P?.attribute3;
                            break;
                        }
                    case "#{自定义4}":
                        {
                            strResult = tempModel.P?.attribute4;
                            break;
                        }
                    case "#{自定义5}":
                        {
                            strResult = tempModel.P?.attribute5;
                            break;
                        }
                    case "#{总价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.TotalAmount);
                            break;
                        }
                    case "#{当前日期}":
                        {
                            strResult = tempModel.CurrentDate;
                            break;
                        }
                    case "#{页码}":
                        {
                            // Shares PageIndex and ProductUid with the other readers. A new
                            // product always advances the counter, while repeats of the same
                            // product advance it only when per-category counting is off. With
                            // counting on and labels A, A, B and PageSum 2, this prints "1/2",
                            // "1/2", "2/2".
                            if (this.ProductUid != tempModel.P.uId)
                            {
                                this.ProductUid = tempModel.P.uId;
                                PageIndex++;
                            }
                            else
                            {
                                if (!settingRepository.EqualsValue(SystemSettingKey.IsPrintWithCategoryCount, "1", ""))
                                {
                                    PageIndex++;
                                }
                            }
                            strResult = PageIndex + "/" + PageSum;
                            break;
                        }
                    case "#{数量}":
                        {
                            // Null quantity prints as "0"; otherwise up to three decimals with
                            // trailing zeros dropped.
                            strResult = (tempModel.Qty ?? 0).ToString("0.###");
                            break;
                        }
                    case "#{重量行}":
                        {
                            if (tempModel.P != null)
                            {
                                // Printed only for weighed products with a positive quantity. The
                                // localized pattern receives the quantity with up to two decimals
                                // and the base unit name; otherwise the value is "".
                                if ((tempModel.Qty ?? 0) > 0 && productRepository != null && productRepository.IsWeighProduct(tempModel.P.uId))
                                {
                                    strResult = string.Format(PeltaLin.LocalizeExtensions.Localize("重量：{0}{1}"), tempModel.Qty.Value.ToString("0.##"), tempModel.P.baseUnitName);
                                    break;
                                }
                            }
                            strResult = string.Empty;
                            break;
                        }
                    case "#{扩展条码}":
                    case "#{扩展条形码}":
                        {
                            // Only the first extension barcode is shown, and null is returned when
                            // the product has none.
                            strResult = ObjectsContainer.GetObject<IProductExtBarcodesRepository>().GetProductExtBarcodeByProductUId(tempModel.P?.uId ?? 0)?.ExtBarcodes?.FirstOrDefault();
                            break;
                        }
                    case "#{多级会员价(含小计)}":
                        {
                            // The member-level price data is passed on as JSON for the template
                            // processor to lay out.
                            strResult = JsonHelper.ToJson(tempModel.PrePackageMemberLevel);
                            break;
                        }
                    case "#{折扣}":
                        {
                            // Only discounts from 0 up to but not including 10 are shown, with up
                            // to two decimals and the localized "折" suffix, so 8.5 gives "8.5"
                            // plus the suffix. A value of 10 or more, or a negative one, gives "".
                            strResult = tempModel.Discount >= 0 && tempModel.Discount < 10 ? tempModel.Discount.ToString("0.##") + PeltaLin.LocalizeExtensions.Localize("折") : string.Empty;
                            break;
                        }
                    case "#{特价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.DiscountPrice);
                            break;
                        }
                    case "#{特价小计}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.SpecialSubtotal);
                            break;
                        }

                    case "#{溯源二维码}":
                        {

                            strResult = string.Format(CT_TraceQrCodeFormat,
                                SecurityContext.Account.UserId, tempModel.Barcode);
                            break;
                        }
                    default:
                        {
                            strResult = "";
                            break;
                        }
                }
            }

            return strResult;
        }

        private string ReadPrePackageField(PrePackagePrinterTempModel tempModel, string field, string format, object source, IEnumerable sourceCollection, string strResult, IProductRepository productRepository, out bool isEmptyStringWu)
        {
            // Fields for pre-package labels. Blanks become "无" in Read, and keys that match no
            // case keep the incoming store-wide value.
            isEmptyStringWu = true; //用于大部分的控制的内容
            if (tempModel != null)
            {
                //模板参数
                switch (field)
                {
                    case "#{店名}":
                        {
                            strResult = tempModel.StoreName;
                            break;
                        }
                    case "#{商品名称}":
                        {
                            strResult = tempModel.ProductName;
                            break;
                        }
                    case "#{单价}":
                    case "#{新单价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.P.sellPrice);
                            break;
                        }
                    case "#{会员价}":
                    case "#{新会员价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.P.customerPrice ?? 0);
                            break;
                        }
                    case "#{特价}":
                    case "#{新特价}":
                        {
                            // Uses the current promotion price when there is one, otherwise the
                            // product's sell price.
                            strResult = AppConvert.ToMoney(ProductSettingManager.GetPromotionProductDiscountPrice(tempModel.P.uId) ?? tempModel.P.sellPrice);
                            break;
                        }
                    case "#{特价小计}":
                        {
                            var price = ProductSettingManager.GetPromotionProductDiscountPrice(tempModel.P.uId) ?? tempModel.P.sellPrice;
                            // Unit price times quantity, with a null quantity counting as 0. A
                            // promotion price of 12.50 with quantity 2 gives 25.00 before money
                            // formatting.
                            strResult = AppConvert.ToMoney(price * (tempModel.Qty ?? 0));
                            break;
                        }
                    case "#{批发价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.P.sellPrice2);
                            break;
                        }
                    case "#{条码}":
                    case "#{预包装条码}":
                    case "#{商品条码}":
                    case "#{预包装条形码}":
                        {
                            strResult = tempModel.Barcode;
                            break;
                        }

                    case "#{颜色}":
                        {
                            strResult = tempModel.Color;
                            break;
                        }
                    case "#{尺码}":
                    case "#{容量}":
                        {
                            strResult = tempModel.Rule;
                            break;
                        }
                    case "#{单位}":
                        {
                            if (tempModel.P?.baseUnit != null)
                            {
                                strResult = tempModel.P?.baseUnitName;
                            }
                            break;
                        }
                    case "#{货号}":
                        {
                            strResult = tempModel.P?.attribute4;
                            break;
                        }
                    case "#{规格}":
                    case "#{商品规格}":
                        {
                            strResult = tempModel.P?.attribute6;
                            break;
                        }
                    case "#{商品描述}":
                        {
                            strResult = tempModel.P?.description;
                            break;
                        }
                    case "#{备注}":
                        {
                            strResult = tempModel.Remark;
                            break;
                        }
                    case "#{供应商}":
                        {
                            if (tempModel.P?.supplierUId > 0)
                            {
                                var product = PosTouch.DAL.ProductService.GetProductByUId(tempModel.P.uId);
                                var supplier = PosTouch.DAL.SupplierService.GetSupplierByUId(tempModel.P.supplierUId ?? 0);
                                var partner = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IPartnerRepository>()
                                    .GetPartnerByUId(product.partnerUid);
                                strResult = supplier?.name ?? partner?.name;
                            }
                            break;
                        }
                    case "#{年份}":
                    case "#{性别}":
                    case "#{季节}":
                    case "#{款式}":
                    case "#{系列}":
                    case "#{材质}":
                        {
                            string temp = field.Remove(0, 2);
                            temp = temp.Remove(temp.Length - 1, 1);
                            var tagList = PosTouch.DAL.ProductService.GetTagNameByProductUId(tempModel.P?.uId ?? 0, temp);
                            if (tagList != null && tagList.Count > 0)
                            {
                                strResult = string.Join(",", tagList.ToArray());
                            }
                            break;
                        }
                    case "#{面料成分}":
                        {
                            //与服装的下拉框一致
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.Material;
                            break;
                        }
                    case "#{产地}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.OriginalPlace;
                            break;
                        }
                    case "#{安全技术类别}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.STC;
                            break;
                        }
                    case "#{执行标准}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.PerformStandard;
                            break;
                        }
                    case "#{品牌}":
                        {
                            strResult = PosTouch.DAL.ProductCommonAttributeService.GetBrandByProductUId(tempModel.P?.uId ?? 0);
                            break;
                        }

                    case "#{保质期}":
                        {
                            strResult = (tempModel.P?.shelfLife ?? 0) <= 0 ? "" : tempModel.P.shelfLife + "天";
                            break;
                        }
                    case "#{新保质期}":
                    case "#{新保质期(日期)}":
                    case "#{新保质期（日期）}":
                        {
                            strResult = tempModel.TimeOfPrint.AddDays(tempModel.P?.shelfLife ?? 0).ToString("yyyy-MM-dd");
                            break;
                        }

                    case "#{生产日期}":
                        {
                            strResult = tempModel.P?.productionDate?.ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{到期日期}":
                        {
                            if (tempModel.P?.productionDate != null && tempModel.P?.shelfLife != null)
                            {
                                strResult = tempModel.P?.productionDate.Value.AddDays(double.Parse(tempModel.P?.shelfLife.ToString())).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                strResult = "";
                            }
                            break;
                        }
                    case "#{打印日期}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yyyy-MM-dd HH:mm");
                            break;
                        }
                    case "#{打印日期无时间}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{尾注}":
                        {
                            var userOptionRepo = ObjectsContainer.GetObject<IUserOptionRepository>();
                            strResult = userOptionRepo.Get().GetLabelMessage();
                            break;
                        }
                    case "#{自定义1}":
                        {
                            strResult = tempModel.P?.attribute1;
                            break;
                        }
                    case "#{自定义2}":
                        {
                            strResult = tempModel.P?.attribute2;
                            break;
                        }
                    case "#{自定义3}":
                        {
                            strResult = tempModel.P?.attribute3;
                            break;
                        }
                    case "#{自定义4}":
                        {
                            strResult = tempModel.P?.attribute4;
                            break;
                        }
                    case "#{自定义5}":
                        {
                            strResult = tempModel.P?.attribute5;
                            break;
                        }
                    case "#{总价}":
                    case "#{新总价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.TotalAmount);
                            break;
                        }
                    case "#{当前日期}":
                        {
                            strResult = tempModel.CurrentDate;
                            break;
                        }
                    case "#{页码}":
                        {
                            // Same shared page counter rule as in the discount-price reader.
                            if (this.ProductUid != tempModel.P.uId)
                            {
                                this.ProductUid = tempModel.P.uId;
                                PageIndex++;
                            }
                            else
                            {
                                if (!settingRepository.EqualsValue(SystemSettingKey.IsPrintWithCategoryCount, "1", ""))
                                {
                                    PageIndex++;
                                }
                            }
                            strResult = PageIndex + "/" + PageSum;
                            break;
                        }
                    case "#{数量}":
                        {
                            decimal qty = tempModel.Qty ?? 0;
                            strResult = qty.ToString("0.###");
                            break;
                        }
                    case "#{扩展条码}":
                    case "#{扩展条形码}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductExtBarcodesRepository>().GetProductExtBarcodeByProductUId(tempModel.P?.uId ?? 0)?.ExtBarcodes?.FirstOrDefault();
                            break;
                        }
                    case "#{多级会员价(含小计)}":
                        {
                            strResult = JsonHelper.ToJson(tempModel.PrePackageMemberLevel);
                            break;
                        }
                    case "#{溯源二维码}":
                        {

                            strResult = string.Format(CT_TraceQrCodeFormat,
                                SecurityContext.Account.UserId, tempModel.Barcode);
                            break;
                        }
                    case "#{营养成分}":
                        {
                            strResult = GetProductNutrientString(tempModel.P?.uId);
                            break;
                        }
                    default:
                        {
                            // Keys such as "#{会员价-12}" ask for the price of one member level.
                            // Every digit in the key is kept, so "12" becomes tag uid 12; with no
                            // digits, TryParse leaves 0.
                            if (field.Contains("#{会员价-"))
                            {
                                long tagUid = 0;
                                long.TryParse(Regex.Replace(field, @"[^0-9]+", ""), out tagUid);

                                decimal? customerPrice = null;
                                //当开启设置固定会员等级 且商品设置了专区优惠
                                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.IsUseFixGradeForPrint, BConst.StringOne))
                                {
                                    // The per-level price is looked up only when fixed-grade
                                    // printing is on and the product's isCustomerDiscount equals
                                    // BConst.Zero. Otherwise, or when the lookup returns null, the
                                    // product's member price is used.
                                    if (tempModel.P?.isCustomerDiscount == BConst.Zero)
                                    {
                                        customerPrice = productRepository.GetProductCustomerPriceNumber(tempModel.P?.uId ?? 0, tagUid, 0L);
                                    }
                                }
                                customerPrice = customerPrice ?? tempModel.P?.customerPrice;

                                // The price is converted to the price-tag unit and formatted with
                                // two decimals.
                                decimal newPrice = GetNewPriceAfterUnitConversion(tempModel.P, customerPrice);
                                strResult = newPrice.ToString("#0.00");

                            }
                            else if (field.Contains("#{会员价小计-"))
                            {
                                long tagUid = 0;
                                long.TryParse(Regex.Replace(field, @"[^0-9]+", ""), out tagUid);

                                decimal? customerPrice = null;
                                //当开启设置固定会员等级 且商品设置了专区优惠
                                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.IsUseFixGradeForPrint, BConst.StringOne))
                                {
                                    if (tempModel.P?.isCustomerDiscount == BConst.Zero)
                                    {
                                        customerPrice = productRepository.GetProductCustomerPriceNumber(tempModel.P?.uId ?? 0, tagUid, 0L);
                                    }
                                }
                                customerPrice = customerPrice ?? tempModel.P?.customerPrice;
                                decimal count = tempModel.Qty ?? 0;
                                // The subtotal multiplies the level price by the quantity without
                                // any unit conversion: 12.5 × 2 gives "25.00". A missing price
                                // counts as 0.
                                decimal total = (customerPrice ?? 0) * count;
                                strResult = total.ToString("#0.00");
                            }
                            break;
                        }
                }
            }

            return strResult;
        }

        private string ReadPriceTagField(PriceTagPrinterTempModel tempModel, string field, string format, object source, IEnumerable sourceCollection, string strResult, IProductRepository productRepository, out bool isEmptyStringWu)
        {
            // Price-tag fields. The flag is false, so blanks stay blank, and most prices go
            // through GetNewPriceAfterUnitConversion.
            isEmptyStringWu = false; //用于大部分的控制的内容
            if (tempModel != null)
            {
                //模板参数
                switch (field)
                {
                    case "#{店名}":
                        {
                            var storeName = SecurityContext.Account.Company;
                            strResult = storeName;
                            break;
                        }
                    case "#{商品名称}":
                        {
                            strResult = tempModel.P.name;

                            // With multi colour/size in use, the specification text built from
                            // attribute1 and attribute2 is appended to the name.
                            if (PosClientContext.IsUseMultiColorSize)
                            {
                                var productSpecificationServices =
                                    ObjectsContainer.GetObject<IProductSpecificationServices>();
                                strResult += productSpecificationServices.GetProductSpecification(
                                    tempModel.P.attribute1, tempModel.P.attribute2, "",
                                    (int)PosProductSpecificationType.ColorSize);
                            }
                            break;
                        }
                    case "#{单价}":
                    case "#{新单价}":
                        {
                            decimal newPrice = GetNewPriceAfterUnitConversion(tempModel.P, tempModel.SellPrice);
                            strResult = newPrice.ToString("#0.00");
                            break;
                        }
                    case "#{折扣价}":
                        {
                            // The product's member price is used when set, otherwise the tag's
                            // sell price, and either one is converted to the price-tag unit.
                            decimal sellPrice = GetNewPriceAfterUnitConversion(tempModel.P, tempModel.P.customerPrice ?? tempModel.SellPrice);
                            strResult = sellPrice.ToString("#0.00");
                            break;
                        }
                    case "#{会员价}":
                    case "#{新会员价}":
                        {
                            // For products flagged for member discount, a price is produced only
                            // when exactly one customer category discount exists. The sell price
                            // is multiplied by that discount divided by 100, and in every other
                            // case the incoming value is kept.
                            if (tempModel.P.isCustomerDiscount == 1)
                            {
                                //获取会员折扣
                                var customerDiscounts = PeltaLin.Core.InstanceFactory.Current.GetInstance<ICutsomerRepository>().GetCustomerCategoryDiscounts();
                                if (customerDiscounts != null && customerDiscounts.Count() == 1)//不一致时不传    
                                {
                                    //会员价
                                    var customerDiscount = customerDiscounts.FirstOrDefault() / 100;
                                    decimal sellPrice = GetNewPriceAfterUnitConversion(tempModel.P, tempModel.SellPrice * customerDiscount);
                                    strResult = sellPrice.ToString("#0.00");
                                }
                            }
                            else
                            {
                                decimal sellPrice = GetNewPriceAfterUnitConversion(tempModel.P, tempModel.P.customerPrice);
                                strResult = sellPrice.ToString("#0.00");
                            }
                            break;
                        }
                    case "#{特价}":
                    case "#{新特价}":
                        {
                            // The tag's own promotion price wins, then the product's current
                            // promotion price, then the product's sell price; the result is then
                            // unit-converted.
                            decimal? discountPrice = tempModel.PromotionPrice ?? PosTouch.ProductSettingManager.GetPromotionProductDiscountPrice(tempModel.P?.uId ?? 0);
                            discountPrice = discountPrice ?? tempModel.P.sellPrice;
                            decimal newPrice = GetNewPriceAfterUnitConversion(tempModel.P, discountPrice);
                            strResult = newPrice.ToString("#0.00");
                            break;
                        }
                    case "#{库存}":
                        {
                            strResult = AppConvert.ToString(tempModel.P.stock);
                            break;
                        }
                    case "#{批发价}":
                        {
                            decimal newPrice = GetNewPriceAfterUnitConversion(tempModel.P, tempModel.P.sellPrice2);
                            strResult = newPrice.ToString("#0.00");
                            break;
                        }
                    case "#{条码}":
                    case "#{商品条码}":
                        {
                            strResult = tempModel.P.barcode;
                            break;
                        }
                    case "#{单位}":
                        {
                            // Without a base unit nothing is assigned and the incoming value is
                            // kept.
                            var productUnitBase = PosTouch.DAL.ProductUnitService.GetBaseProductUnitByProductUId(tempModel.P.uId);
                            if (productUnitBase == null)
                            {
                                break;
                            }

                            // For products priced by the tag unit, setting "1" prints "斤",
                            // matching the conversion in GetNewPriceAfterUnitConversion. Any other
                            // non-empty setting keeps the incoming value, and an empty setting
                            // falls through to the base unit name.
                            if (IsUsePriceTagUnit(tempModel.P))
                            {
                                var unit = settingRepository.GetValue(SystemSettingKey.IsUseGramAsPriceTagUnit, "");
                                if (unit != "")
                                {
                                    if (unit == "1")
                                    {
                                        strResult = "斤";//还要是0时，输出“斤”
                                    }
                                    break;
                                }
                            }

                            strResult = productUnitBase.Name;
                            break;
                        }
                    case "#{商品描述}":
                        {
                            strResult = tempModel.P?.description;
                            break;
                        }

                    case "#{备注}":
                        {
                            strResult = tempModel.Remark;
                            break;
                        }
                    case "#{供应商}":
                        {
                            if (tempModel.P?.supplierUId > 0)
                            {
                                var product = PosTouch.DAL.ProductService.GetProductByUId(tempModel.P.uId);
                                var supplier = PosTouch.DAL.SupplierService.GetSupplierByUId(tempModel.P.supplierUId ?? 0);
                                var partner = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IPartnerRepository>().GetPartnerByUId(product.partnerUid);
                                strResult = supplier?.name ?? partner?.name;
                            }
                            break;
                        }
                    case "#{年份}":
                    case "#{性别}":
                    case "#{季节}":
                    case "#{款式}":
                    case "#{系列}":
                    case "#{材质}":
                        {
                            string temp = field.Remove(0, 2);
                            temp = temp.Remove(temp.Length - 1, 1);
                            var tagList = PosTouch.DAL.ProductService.GetTagNameByProductUId(tempModel.P?.uId ?? 0, temp);
                            if (tagList != null && tagList.Count > 0)
                            {
                                strResult = string.Join(",", tagList.ToArray());
                            }
                            break;
                        }
                    case "#{品牌}":
                        {
                            strResult = PosTouch.DAL.ProductCommonAttributeService.GetBrandByProductUId(tempModel.P?.uId ?? 0);
                            break;
                        }

                    case "#{保质期}":
                        {
                            strResult = (tempModel.P?.shelfLife ?? 0) <= 0 ? "" : tempModel.P.shelfLife + "天";
                            break;
                        }
                    case "#{新保质期}":
                    case "#{新保质期(日期)}":
                    case "#{新保质期（日期）}":
                        {
                            strResult = tempModel.TimeOfPrint.AddDays(tempModel.P?.shelfLife ?? 0).ToString("yyyy-MM-dd");
                            break;
                        }

                    case "#{生产日期}":
                        {
                            strResult = tempModel.P?.productionDate?.ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{打印日期}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yyyy-MM-dd HH:mm");
                            break;
                        }
                    case "#{到期日期}":
                        {
                            if (tempModel.P?.productionDate != null && tempModel.P?.shelfLife != null)
                            {
                                strResult = tempModel.P?.productionDate.Value.AddDays(double.Parse(tempModel.P?.shelfLife.ToString())).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                strResult = "";
                            }
                            break;
                        }
                    case "#{打印日期无时间}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{尾注}":
                        {
                            var userOptionRepo = ObjectsContainer.GetObject<IUserOptionRepository>();
                            strResult = userOptionRepo.Get().GetLabelMessage();
                            break;
                        }
                    case "#{自定义1}":
                        {
                            strResult = tempModel.P?.attribute1;
                            break;
                        }
                    case "#{自定义2}":
                        {
                            strResult = tempModel.P?.attribute2;
                            break;
                        }
                    case "#{自定义3}":
                        {
                            strResult = tempModel.P?.attribute3;
                            break;
                        }
                    case "#{自定义4}":
                    case "#{货号}":
                        {
                            strResult = tempModel.P?.attribute4;
                            break;
                        }
                    case "#{自定义5}":
                        {
                            strResult = tempModel.P?.attribute5;
                            break;
                        }
                    case "#{商品规格}":
                    case "#{规格}":
                        {
                            strResult = tempModel.P?.attribute6;
                            break;
                        }
                    case "#{当前日期}":
                        {
                            strResult = tempModel.CurrentDate;
                            break;
                        }
                    case "#{扩展条码}":
                    case "#{扩展条形码}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductExtBarcodesRepository>().GetProductExtBarcodeByProductUId(tempModel.P?.uId ?? 0)?.ExtBarcodes?.FirstOrDefault();
                            break;
                        }
                    case "#{促销时间}":
                        {
                            // A missing uid is looked up as 0; when no rule is found, the incoming
                            // value is kept. Otherwise the start and end dates are printed as
                            // "yyyy.MM.dd-yyyy.MM.dd".
                            var promotionRule = ObjectsContainer.GetObject<IPromotionRuleRepository>().GetPromotionRuleByUId(tempModel.PromotionUid ?? 0);
                            if (promotionRule == null)
                            {
                                break;
                            }
                            strResult = promotionRule.StartDateTime.ToString("yyyy.MM.dd") + "-" +
                                        promotionRule.EndDateTime.ToString("yyyy.MM.dd");
                            break;
                        }
                    case "#{库位}":
                        // Shows the stock position from the product's common attributes, or ""
                        // when there is none.
                        strResult = ObjectsContainer.GetObject<IProductRepository>().GetProductCommonAttributeByProductUId(tempModel.P?.uId ?? 0)?.StockPosition ?? "" ;
                        break;
                    case "#{溯源二维码}":
                        {
                            // With no product, the incoming value is kept; otherwise the trace
                            // format gets the account's user id and the product barcode.
                            if (tempModel.P == null)
                            {
                                break;
                            }
                            strResult = string.Format(CT_TraceQrCodeFormat,
                                SecurityContext.Account.UserId, tempModel.P.barcode);
                            break;
                        }
                    case "#{多级会员价}":
                        {
                            strResult = JsonHelper.ToJson(tempModel.PrePackageMemberLevel);
                            break;
                        }
                    default:
                        {
                            // Same member-level price lookup as in the pre-package reader; no
                            // member subtotal key is handled here.
                            if (field.Contains("#{会员价-"))
                            {
                                //以字母开始的id
                                long tagUid = 0;

                                long.TryParse(Regex.Replace(field, @"[^0-9]+", ""), out tagUid);

                                decimal? customerPrice = null;
                                //当开启设置固定会员等级 且商品设置了专区优惠.由于价签打印和预包装打印代码的数量不是很多。暂定在这做处理
                                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.IsUseFixGradeForPrint, BConst.StringOne))
                                {
                                    if (tempModel.P?.isCustomerDiscount == BConst.Zero)
                                    {
                                        customerPrice = productRepository.GetProductCustomerPriceNumber(tempModel.P?.uId ?? 0, tagUid, 0L);
                                    }
                                }
                                customerPrice = customerPrice ?? tempModel.P?.customerPrice;

                                decimal newPrice = GetNewPriceAfterUnitConversion(tempModel.P, customerPrice);
                                strResult = newPrice.ToString("#0.00");
                            }
                            break;
                        }
                }
            }

            return strResult;
        }

        private string ReadProductGdiField(NewProductGDIPrinterTempModel tempModel, string field, string format, object source, IEnumerable sourceCollection, string strResult, IProductRepository productRepository, out bool isEmptyStringWu)
        {
            // Fields for product labels. Blanks become "無" only in spirit of Read's rule, that is
            // "无", except for the shelf-life and validity keys that clear the flag; keys that
            // match no case keep whatever the tag block or the store-wide lookup produced.
            isEmptyStringWu = true; //用于大部分的控制的内容
            if (tempModel != null)
            {
                // "#{商品标签-X}" keys ask for the product's tags in category X. The regex captures
                // the text between the prefix and the next "}", and the names found are joined
                // with "/". A later match overwrites an earlier one, and when no tag is found the
                // incoming value stays.
                if (field.StartsWith("#{商品标签-"))
                {
                    string pattern = "(?<=(#{商品标签-))[.\\s\\S]*?(?=(}))";
                    if (Regex.IsMatch(field, pattern))
                    {
                        MatchCollection mc = Regex.Matches(field, pattern);
                        if (mc.Count > 0)
                        {
                            for (int i = 0; i < mc.Count; i++)
                            {
                                var nameOfValue = (PosTouch.DAL.ProductService.GetTagNameByProductUId(tempModel.P?.uId ?? 0, mc[i].Value) ?? Enumerable.Empty<string>()).ToList();
                                if (nameOfValue.Count > 0)
                                {
                                    strResult = string.Join("/", nameOfValue.ToArray());
                                }
                            }
                        }
                    }
                }
                //模板参数
                switch (field)
                {
                    case "#{店名}":
                        {
                            // An empty store name on the model falls back to the account's company
                            // name.
                            if (string.IsNullOrEmpty(tempModel.StoreName))
                            {
                                strResult = SecurityContext.Account.Company;
                            }
                            else
                            {
                                strResult = tempModel.StoreName;
                            }

                            break;
                        }
                    case "#{商品名称}":
                        {
                            strResult = tempModel.ProductName;
                            break;
                        }
                    case "#{商品分类}":
                        {
                            strResult = tempModel.Category;
                            break;
                        }

                    case "#{单价}":
                    case "#{新单价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.SellPrice ?? 0);
                            break;
                        }
                    case "#{会员价}":
                    case "#{新会员价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.CustomerPrice ?? 0);
                            break;
                        }
                    case "#{批发价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.P.sellPrice2);
                            break;
                        }
                    case "#{特价}":
                    case "#{新特价}":
                        {
                            decimal? discountPrice = tempModel.PromotionPrice ?? PosTouch.ProductSettingManager.GetPromotionProductDiscountPrice(tempModel.P?.uId ?? 0);
                            // Unlike the other readers there is no fallback to the sell price:
                            // when no promotion price exists, "无" is written directly.
                            string strDiscountPrice = "无";
                            if (discountPrice != null)
                            {
                                strDiscountPrice = AppConvert.ToMoney(discountPrice.Value);
                            }
                            strResult = strDiscountPrice;
                            break;
                        }
                    case "#{条码}":
                    case "#{商品条码}":
                        {
                            strResult = tempModel.Barcode;
                            break;
                        }

                    case "#{颜色}":
                        {
                            strResult = tempModel.Color;
                            break;
                        }
                    case "#{尺码}":
                    case "#{容量}":
                        {
                            strResult = tempModel.Rule;
                            break;
                        }
                    case "#{单位}":
                        {
                            // The unit set on the model wins; the product's base unit name is used
                            // only when that unit is empty and a base unit exists.
                            strResult = tempModel.Unit;
                            if (string.IsNullOrEmpty(strResult))
                            {
                                //过滤空字符串
                                if (tempModel.P?.baseUnit != null)
                                {
                                    strResult = tempModel.P?.baseUnitName;
                                }
                            }
                            break;
                        }
                    case "#{货号}":
                    case "#{货号图形}":
                        {
                            // "#{货号图形}" receives the same attribute4 text as "#{货号}".
                            strResult = tempModel.P?.attribute4;
                            break;
                        }
                    case "#{规格}":
                    case "#{商品规格}":
                        {
                            strResult = tempModel.P?.attribute6;
                            break;
                        }
                    case "#{商品描述}":
                        {
                            strResult = tempModel.P?.description;
                            break;
                        }

                    case "#{备注}":
                        {
                            strResult = tempModel.Remark;
                            break;
                        }
                    case "#{供应商}":
                        {
                            if (tempModel.P?.supplierUId > 0)
                            {
                                var product = PosTouch.DAL.ProductService.GetProductByUId(tempModel.P.uId);
                                var supplier = PosTouch.DAL.SupplierService.GetSupplierByUId(tempModel.P.supplierUId ?? 0);
                                var partner = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IPartnerRepository>().GetPartnerByUId(product.partnerUid);
                                strResult = supplier?.name ?? partner?.name;
                            }
                            break;
                        }
                    case "#{年份}":
                    case "#{性别}":
                    case "#{季节}":
                    case "#{款式}":
                    case "#{系列}":
                    case "#{材质}":
                        {
                            string temp = field.Remove(0, 2);
                            temp = temp.Remove(temp.Length - 1, 1);
                            var tagList = PosTouch.DAL.ProductService.GetTagNameByProductUId(tempModel.P?.uId ?? 0, temp);
                            if (tagList != null && tagList.Count > 0)
                            {
                                strResult = string.Join(",", tagList.ToArray());
                            }
                            break;
                        }
                    case "#{面料成分}":
                        {
                            //与服装的下拉框一致
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.Material;
                            break;
                        }
                    case "#{产地}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.OriginalPlace;
                            break;
                        }
                    case "#{安全技术类别}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.STC;
                            break;
                        }
                    case "#{执行标准}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.PerformStandard;
                            break;
                        }
                    case "#{吊牌价}":
                        {
                            // Prints the clothing tag price with default number formatting, or
                            // null when there is no clothing attribute record.
                            strResult = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>().Get(tempModel.P?.uId ?? 0)?.TagPrice.ToString();
                            break;
                        }

                    case "#{品牌}":
                        {
                            strResult = PosTouch.DAL.ProductCommonAttributeService.GetBrandByProductUId(tempModel.P?.uId ?? 0);
                            break;
                        }
                    case "#{保质期}":
                        {
                            // For semi-finished goods the shelf-life keys print blank. Clearing
                            // the flag first stops Read from turning that blank into "无".
                            isEmptyStringWu = false;
                            //反馈要求，半成品打保质期的时候要为空
                            if (tempModel.IsSemiFinished)
                            {
                                break;
                            }
                            strResult = (tempModel.P?.shelfLife ?? 0) <= 0 ? "" : tempModel.P.shelfLife + "天";
                            break;
                        }
                    case "#{新保质期}":
                        {
                            isEmptyStringWu = false;
                            //反馈要求，半成品打保质期的时候要为空
                            if (tempModel.IsSemiFinished)
                            {
                                break;
                            }
                            // This key includes the time down to seconds, while the two date-only
                            // variants below print just the date.
                            strResult = tempModel.TimeOfPrint.AddDays(tempModel.P?.shelfLife ?? 0).ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        }
                    case "#{新保质期(日期)}":
                        {
                            isEmptyStringWu = false;
                            //反馈要求，半成品打保质期的时候要为空
                            if (tempModel.IsSemiFinished)
                            {
                                break;
                            }
                            strResult = tempModel.TimeOfPrint.AddDays(tempModel.P?.shelfLife ?? 0).ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{新保质期（日期）}":
                        {
                            isEmptyStringWu = false;
                            //反馈要求，半成品打保质期的时候要为空
                            if (tempModel.IsSemiFinished)
                            {
                                break;
                            }
                            strResult = tempModel.TimeOfPrint.AddDays(tempModel.P?.shelfLife ?? 0).ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{生产日期}":
                        {
                            strResult = tempModel.P?.productionDate?.ToString("yyyy-MM-dd");
                            break;
                        }
                    // Blank for semi-finished goods; otherwise the production date plus shelf-life
                    // days, or "" when either value is missing.
                    case "#{到期日期}":
                        {
                            isEmptyStringWu = false;
                            //反馈要求，半成品打保质期的时候要为空
                            if (tempModel.IsSemiFinished)
                            {
                                break;
                            }
                            if (tempModel.P?.productionDate != null && tempModel.P?.shelfLife != null)
                            {
                                strResult = tempModel.P?.productionDate.Value.AddDays(double.Parse(tempModel.P?.shelfLife.ToString())).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                strResult = "";
                            }
                            break;
                        }
                    case "#{打印日期}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yyyy-MM-dd HH:mm");
                            break;
                        }
                    case "#{打印日期无时间}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yyyy-MM-dd");
                            break;
                        }
                    case "#{尾注}":
                        {
                            var userOptionRepo = ObjectsContainer.GetObject<IUserOptionRepository>();
                            strResult = userOptionRepo.Get().GetLabelMessage();
                            break;
                        }
                    case "#{自定义1}":
                        {
                            strResult = tempModel.P?.attribute1;
                            break;
                        }
                    case "#{自定义2}":
                        {
                            strResult = tempModel.P?.attribute2;
                            break;
                        }
                    case "#{自定义3}":
                        {
                            strResult = tempModel.P?.attribute3;
                            break;
                        }
                    case "#{自定义4}":
                        {
                            strResult = tempModel.P?.attribute4;
                            break;
                        }
                    case "#{自定义5}":
                        {
                            strResult = tempModel.P?.attribute5;
                            break;
                        }
                    case "#{收银员}":
                        {
                            strResult = tempModel.Cashier?.Name;
                            break;
                        }
                    case "#{导购员}":
                        {
                            strResult = tempModel.GuiderName;
                            break;
                        }
                    case "#{单据号}":
                        {
                            strResult = tempModel.SN;
                            break;
                        }
                    case "#{牌号}":
                        {
                            strResult = tempModel.LineUp;
                            break;
                        }
                    case "#{每日序号}":
                        {
                            //取得极端序号
                            if (string.IsNullOrEmpty(tempModel.DaySeq))
                            {
                                // Returns "" at once; the flag is still true, so Read prints "无".
                                return string.Empty;
                            }
                            strResult = tempModel.DaySeq;
                            break;
                        }
                    case "#{外卖平台}":
                        {
                            //外卖平台类型
                            if (string.IsNullOrEmpty(tempModel.Platform))
                            {
                                // Returns "" at once when there is no platform, so Read prints
                                // "无". Otherwise the raw platform code is printed without mapping.
                                return string.Empty;
                            }
                            strResult = tempModel.Platform;
                            break;
                        }
                    case "#{支付方式}":
                        {
                            strResult = tempModel.PayMethod;
                            break;
                        }
                    case "#{点送方式}":
                        {
                            strResult = tempModel.Deliver;
                            break;
                        }
                    case "#{总价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.TotalAmount);
                            break;
                        }
                    case "#{销售时间}":
                        {
                            strResult = tempModel.TimeOfSale.ToString("yy-MM-dd HH:mm");
                            break;
                        }
                    case "#{当前日期}":
                        {
                            strResult = tempModel.CurrentDate;
                            break;
                        }
                    case "#{页码}":
                        {
                            // Same shared page counter rule as in the other readers. Here a
                            // missing product is treated as uid 0.
                            if (this.ProductUid != tempModel.P?.uId)
                            {
                                this.ProductUid = tempModel.P?.uId ?? 0;
                                PageIndex++;
                            }
                            else
                            {
                                if (!settingRepository.EqualsValue(SystemSettingKey.IsPrintWithCategoryCount, "1", ""))
                                {
                                    PageIndex++;
                                }
                            }
                            strResult = PageIndex + "/" + PageSum;
                            break;
                        }
                    case "#{口味}":
                        {
                            if (!string.IsNullOrEmpty(tempModel.Platform) && !string.IsNullOrEmpty(tempModel.Remark))
                            {
                                strResult = tempModel.Remark.Replace("、", ",").Replace("，", ",");
                            }
                            else
                            {
                                strResult = tempModel.ProductFlavor;
                            }

                            break;
                        }
                    case "#{折后价}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.RealPrice);
                            break;
                        }
                    case "#{折扣}":
                        {
                            strResult = AppConvert.ToString(tempModel.Discount);
                            break;
                        }
                    case "#{小计}":
                        {
                            strResult = AppConvert.ToMoney(tempModel.Subtotal);
                            break;
                        }
                    case "#{数量}":
                        {
                            decimal qty = tempModel.Qty ?? 0;
                            // The decimal is printed with its own scale, so 1.500 prints as
                            // "1.500", unlike the "0.###" format used in the other readers.
                            strResult = qty.ToString();
                            break;
                        }
                    case "#{扩展条码}":
                    case "#{扩展条形码}":
                        {
                            strResult = ObjectsContainer.GetObject<IProductExtBarcodesRepository>().GetProductExtBarcodeByProductUId(tempModel.P?.uId ?? 0)?.ExtBarcodes?.FirstOrDefault();
                            break;
                        }
                    case "#{制作时间}":
                        {
                            strResult = tempModel.TimeOfPrint.ToString("yy-MM-dd HH:mm");
                            break;
                        }
                    case "#{半成品保质期}":
                        {
                            // Printed only for semi-finished goods, as hours and minutes with zero
                            // parts left out: 2 hours 30 minutes gives "2小时30分钟", and 0 hours 45
                            // minutes gives "45分钟".
                            isEmptyStringWu = false;
                            //反馈要求，半成品打保质期的时候要为空
                            if (!tempModel.IsSemiFinished)
                            {
                                break;
                            }
                            strResult = string.Format("{0}{1}", (tempModel.ShelfLifeHour ?? 0) > 0 ? tempModel.ShelfLifeHour + "小时" : "", (tempModel.ShelfLifeMinute ?? 0) > 0 ? tempModel.ShelfLifeMinute + "分钟" : "");
                            break;
                        }
                    case "#{有效时间}":
                        {
                            isEmptyStringWu = false;
                            //反馈要求，半成品打保质期的时候要为空
                            if (!tempModel.IsSemiFinished)
                            {
                                break;
                            }
                            // The print time plus the semi-finished shelf-life hours and minutes,
                            // where null counts as 0; it is blank for goods that are not
                            // semi-finished.
                            strResult = tempModel.TimeOfPrint.AddHours(tempModel.ShelfLifeHour ?? 0).AddMinutes(tempModel.ShelfLifeMinute ?? 0).ToString("yy-MM-dd HH:mm");
                            break;
                        }
                    case "#{制作人}":
                        {
                            strResult = tempModel.GuiderName;
                            break;
                        }
                    case "#{库位}":
                        strResult = ObjectsContainer.GetObject<IProductRepository>().GetProductCommonAttributeByProductUId(tempModel.P?.uId ?? 0)?.StockPosition ?? "";
                        break;
                    case "#{供应商编号}":
                        {
                            if (tempModel.P?.supplierUId > 0)
                            {
                                var product = PosTouch.DAL.ProductService.GetProductByUId(tempModel.P.uId);
                                var supplier = PosTouch.DAL.SupplierService.GetSupplierByUId(tempModel.P.supplierUId ?? 0);
                                var partner = ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IPartnerRepository>().GetPartnerByUId(product.partnerUid);
                                // The supplier's number is preferred, and the linked partner's uid
                                // is the fallback.
                                strResult = supplier?.number ?? partner?.uid.ToString();
                            }
                            break;
                        }
                    case "#{RFID}":
                        {
                            // An EPC supplied with the model is used as it is. Only when it is
                            // absent is a value generated locally, in one of three ways chosen by
                            // the RFID account version and the SDK type.
                            if (!string.IsNullOrEmpty(tempModel.RFIDForErp))
                            {
                                //服务器下发的EPC绑定
                                strResult = tempModel.RFIDForErp;
                                LoggerFactory.GetLogger().InfoFormatAsync("RFID标签打印绑定EPC：source=ERP, productUid={0}, barcode={1}, epc={2}",
                                    tempModel.P?.uId ?? 0, tempModel.Barcode, strResult);
                            }
                            else
                            {
                                var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                                //新打印的的设置版本
                                int rfidVersion = Convert.ToInt32(userConfigRepository.GetValue(UserConfigKeys.RFIDAccountVersion, "0"));

                                //以下开始为本地生成RFID处理
                                if (rfidVersion == 0)//老版本的方式
                                {
                                    // "0" is the value left when generation throws, because the
                                    // exception is logged and not rethrown.
                                    strResult = "0";
                                    try
                                    {
                                        //读取当前字节编码长度设置
                                        var accountLength = userConfigRepository.GetValue(UserConfigKeys.RFIDAccountLength, "32");
                                        var result = 0;
                                        if (!int.TryParse(accountLength, out result))
                                        {
                                            result = 32;
                                        }
                                        // Six characters are kept for the five-hex-digit counter
                                        // and the trailing "A", so the default length of 32 leaves
                                        // 26 characters for the barcode part.
                                        result -= 6;//减去固定6个长度


                                        // The upper-cased barcode is converted to a big integer
                                        // with BaseConverter and written in hex, left-padded to
                                        // the barcode width. When it is longer, only its rightmost
                                        // characters are kept.
                                        var number = BaseConverter.ToBigInteger(tempModel.Barcode.ToUpper(), keysEnum.baseEn);
                                        string numStr = number.ToString("X").PadLeft(result, '0');
                                        if (numStr.Length > result)
                                        {
                                            numStr = numStr.Substring(numStr.Length - result, result);
                                        }

                                        // The counter is written in hex, padded to five digits,
                                        // and its first five characters are taken; for example 255
                                        // becomes "000FF". Then "A" is appended, giving 26 + 5 + 1
                                        // = 32 characters by default.
                                        strResult = numStr
                                                    + tempModel.RfidStart.ToString("X").PadLeft(5, '0').Substring(0, 5) + "A";
                                        // The counter on the model is advanced after each EPC, so
                                        // the next label of the same model gets the next number.
                                        tempModel.RfidStart++;
                                        if (
                                                settingRepository.EqualsValue(SystemSettingKey.RFIDSDKType,
                                                    ((int)RFIDPrintSDKType.ITDAORFIDPrinter).ToString())
                                                || settingRepository.EqualsValue(SystemSettingKey.RFIDSDKType,
                                                    ((int)RFIDPrintSDKType.JunAlienRFIDPrinter).ToString())
                                                )
                                        {
                                            // For the two SDK types tested here, short EPCs are
                                            // padded on the right with '0' to 24 characters: a
                                            // length setting of 18 gives 12 + 5 + 1 = 18
                                            // characters, padded to 24. The default 32 is already
                                            // longer and is left as it is.
                                            strResult = strResult.PadRight(24, '0');
                                        }

                                        LoggerFactory.GetLogger().InfoFormatAsync("RFID标签打印绑定EPC：source=Generate, rfidVersion={0}, productUid={1}, barcode={2}, rfidStart={3}, epc={4}",
                                            rfidVersion, tempModel.P?.uId ?? 0, tempModel.Barcode, tempModel.RfidStart - 1, strResult);
                                    }
                                    catch (Exception ex)
                                    {
                                        LoggerFactory.GetLogger().ErrorAsync("GDIPrintDataReader.RFID Create：", ex);
                                    }
                                }
                                else if (IsPowerwayRfidPrinter())
                                {
                                    strResult = "0";
                                    try
                                    {
                                        // The counter value before the increment is the one built
                                        // into the EPC and the one logged.
                                        var rfidStart = tempModel.RfidStart;
                                        var epc = BuildPowerwayGeneratedRfidEpc(rfidStart);
                                        tempModel.RfidStart++;
                                        // The field value carries both the product uid and the
                                        // generated EPC, in the form "uid|epc".
                                        strResult = BuildPowerwayBindingRfidPayload(tempModel.P?.uId ?? 0, epc);
                                        LoggerFactory.GetLogger().InfoFormatAsync("RFID标签打印绑定EPC：source=PowerwayGeneratedRule, rfidVersion={0}, productUid={1}, barcode={2}, rfidStart={3}, epc={4}",
                                            rfidVersion, tempModel.P?.uId ?? 0, tempModel.Barcode, rfidStart, epc);
                                    }
                                    catch (Exception ex)
                                    {
                                        LoggerFactory.GetLogger().ErrorAsync("GDIPrintDataReader.Powerway.RFID Create：", ex);
                                    }
                                }
                                else //新的版本方式
                                {
                                    // Other SDK types in the newer version print the product uid
                                    // itself.
                                    strResult = tempModel.P.uId.ToString();
                                    LoggerFactory.GetLogger().InfoFormatAsync("RFID标签打印绑定EPC：source=ProductUid, rfidVersion={0}, productUid={1}, barcode={2}, epc={3}",
                                        rfidVersion, tempModel.P?.uId ?? 0, tempModel.Barcode, strResult);
                                }
                            }
                            break;
                        }
                    case "#{营养成分}":
                        {
                            strResult = GetProductNutrientString(tempModel.P?.uId);
                            break;
                        }
                    case "#{溯源二维码}":
                    case "#{溯源码}":
                        {
                            // Both trace keys print the EPC supplied with the model, not the trace
                            // format used by the other readers.
                            strResult = tempModel.RFIDForErp;
                            break;
                        }
                    default:
                        {
                            // Same member-level price lookup as in the pre-package reader,
                            // followed by unit conversion and formatting with two decimals.
                            if (field.Contains("#{会员价-"))
                            {
                                long tagUid = 0;
                                long.TryParse(Regex.Replace(field, @"[^0-9]+", ""), out tagUid);
                                decimal? customerPrice = null;
                                //当开启设置固定会员等级 且商品设置了专区优惠
                                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.IsUseFixGradeForPrint, BConst.StringOne))
                                {
                                    if (tempModel.P?.isCustomerDiscount == BConst.Zero)
                                    {
                                        customerPrice = productRepository.GetProductCustomerPriceNumber(tempModel.P?.uId ?? 0, tagUid, 0L);
                                    }
                                }
                                customerPrice = customerPrice ?? tempModel.P?.customerPrice;

                                decimal newPrice = GetNewPriceAfterUnitConversion(tempModel.P, customerPrice);
                                strResult = newPrice.ToString("#0.00");

                            }
                            break;
                        }
                }
            }

            return strResult;
        }
        /// <summary>
        /// 单位换算，返回换算过的价格
        /// </summary>
        /// <param name="p"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        private static decimal GetNewPriceAfterUnitConversion(Product p, decimal? price)
        {
            // Scales a per-base-unit price to a per-"斤" price when the product is priced by the
            // tag unit and the setting is "1"; in every other case the multiple stays 1. A null
            // price counts as 0.
            decimal multiple = 1m;
            if (IsUsePriceTagUnit(p))
            {
                var product = PosTouch.DAL.ProductUnitService.GetBaseProductUnitByProductUId(p.uId);
                if (product != null)
                {
                    var unit = ObjectsContainer.GetObject<ISystemSettingRepository>()
                        .GetValue(SystemSettingKey.IsUseGramAsPriceTagUnit, "");
                    if (unit != "")
                    {
                        if (unit == "1")
                        {
                            // The multiples turn a price per base unit into a price per "斤": a
                            // price of 0.02 per "克" gives 10.00, and 20 per "kg" gives 10. A unit
                            // name not listed keeps the multiple at 1, and ToLower affects only
                            // the Latin names.
                            switch (product.Name.ToLower())
                            {
                                case "克":
                                case "g":
                                    multiple = 500m;
                                    break;
                                case "两":
                                case "50g":
                                    multiple = 10m;
                                    break;
                                case "千克":
                                case "公斤":
                                case "kg":
                                    multiple = 0.5m;
                                    break;
                                case "lb":
                                case "磅":
                                    multiple = 1.1023m;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            return AppConvert.ToDecimal(price ?? 0) * multiple;
        }

        /// <summary>
        /// True for weighed products, and for barcode-scale products whose category is not flagged
        /// as counting; false in every other case.
        /// </summary>
        private static bool IsUsePriceTagUnit(Product p)
        {
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>() as IProductRepository;
            if (productRepository.IsWeighProduct(p.uId))
            {
                return true;
            }

            ICateRepository cateRepository = ObjectsContainer.GetObject<ICateRepository>() as ICateRepository;
            // Convert.ToBoolean on a missing attribute record is false, so such products are not
            // treated as barcode-scale.
            bool isBarcodeScale = Convert.ToBoolean(productRepository
                .GetProductCommonAttributeByProductUId(p.uId)?.isBarcodeScale);
            if (isBarcodeScale)
            {
                // A missing category is likewise read as not counting, so a barcode-scale product
                // without a category is priced by the tag unit.
                if (!Convert.ToBoolean(cateRepository.GetCateByProductUId(p.uId)?.isCounting))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
