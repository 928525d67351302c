/*
 * Resolves and loads label print templates for inventory labels and pre-package labels. The
 * template path is built from the application path plus a system setting, and templetType decides
 * which setting applies: 1 selects pre-package templates, any other value selects inventory
 * templates. GetTempletParams reads either a stored printing template from the repository or the
 * local template file, parses the JSON into ParamItems, and turns each one into a drawable Item
 * that holds a Font. The parsed list lives in shared static state. SaveTempletFile overwrites the
 * current template file and then disposes that list. Set templetType before reading
 * templetFileName or calling the loaders, because every path decision reads it.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace PosTouch.P
{
    static class InventoryLabelTempletFileManager
    {
        /// <summary>
        /// Built on the first read of templetDirectory and kept for the life of the process.
        /// </summary>
        static string _templetDirectory;
        public static string templetDirectory
        {
            get
            {
                if (_templetDirectory == null)
                {
                    _templetDirectory = SysHelperBase.APPCURRPATH + @"DPT";
                }
                return _templetDirectory;
            }
        }
        /// <summary>
        /// Defaults to 0. GetTempletParams consults the repository template only when this is 0.
        /// </summary>
        static int _templetType;
        public static int templetType
        {
            get { return _templetType; }
            set { _templetType = value; }//1 pre pacakge
        }

        static string _templetFileName;
        public static string templetFileName
        {
            // Recomputed on every read, so changes to the settings apply at once. For type 1,
            // setting "0" gives PrePackage40x30.dpt and "1" gives PrePackage60x40.dpt. Otherwise
            // the inventory format setting, which defaults to "2", picks one of three text files.
            // Any other setting value leaves the backing field untouched, so the path resolved
            // last time is returned, or null before the first match.
            get
            {
                if (_templetType == 1)
                {
                    switch (ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.PREPACKAGE_LABEL_NW_FORMART, "0"))
                    {
                        case "0":
                            _templetFileName = SysHelperBase.APPCURRPATH + @"DPT\PrePackage40x30.dpt";
                            break;

                        case "1":
                            _templetFileName = SysHelperBase.APPCURRPATH + @"DPT\PrePackage60x40.dpt";
                            break;
                    }

                }
                else
                {
                    switch (ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.PAYMENT_INVENTORY_LABLE_FORMART, "2"))
                    {
                        case "0":
                            _templetFileName = SysHelperBase.APPCURRPATH + @"DPT\inventoryLabel01.txt";
                            break;

                        case "1":
                            _templetFileName = SysHelperBase.APPCURRPATH + @"DPT\inventoryLabel02.txt";
                            break;

                        case "2":
                            _templetFileName = SysHelperBase.APPCURRPATH + @"DPT\inventoryLabel.new.txt";
                            break;
                    }
                }

                return _templetFileName;
            }
        }

        /// <summary>
        /// Holds the list built by the latest GetTempletParams call. clearItem disposes it and sets
        /// it to null.
        /// </summary>
        static List<Item> paramItems;

        /// <summary>
        /// 获取模板参数
        /// </summary>
        /// <param name="unit">尺寸类型</param>
        /// <param name="appointPriceTagUid">指定价签</param>
        /// <returns></returns>
        public static List<Item> GetTempletParams(GraphicsUnit unit, long appointPriceTagUid)
        {
            
            // Starts empty, so callers get an empty list rather than null when labels are not
            // allowed or no template can be read.
            paramItems = new List<Item>();
            
            if (appointPriceTagUid > 0 || checkAllowInventoryLabel())
            {
                // An explicit uid wins. Otherwise the barcode label setting supplies one, and "0"
                // means no custom tag. Convert.ToInt64 runs outside the try block, so it is not
                // logged by the catch below.
                long customPriceTagUid = appointPriceTagUid == 0 ? Convert.ToInt64(ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.BARCODE_PRINT_BARCODE_LABEL, "0")) : appointPriceTagUid;
                
                string fileData = "";
                // Only inventory mode with a custom tag reads JSON from the repository.
                // Pre-package mode or a zero uid falls back to the local file. If neither source
                // yields data, fileData stays empty.
                if (_templetType == 0 && customPriceTagUid != 0)
                {
                    var template = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>().GetLablePrintingTemplate(customPriceTagUid);
                    if (template != null)
                    {
                        fileData = template.templateJson;
                    }
                }
                else if (File.Exists(templetFileName))
                {
                    fileData = File.ReadAllText(templetFileName);
                }
                try
                {
                    // Failures while parsing, reading font sizes or creating fonts are caught and
                    // logged. Items added before the failure stay in the returned list.
                    var infos = JsonHelper.ToObject<List<ParamItems>>(fileData);
                    if (infos != null)
                    {
                        Item item = null;
                        paramItems = new List<Item>();
                        foreach (ParamItems param in infos)
                        {
                            item = new Item();
                            item.Area = new SizeF(param.Width, param.Height);
                            item.IsDel = param.Del;
                            item.Key = param.Key;
                            item.Location = new PointF(param.X, param.Y);
                            item.Content = param.Content;
                            // Any weight other than the exact string "400" becomes bold, including
                            // null. A deleted item also gets strikeout, so a weight "700" deleted
                            // item ends up Bold | Strikeout.
                            FontStyle fs = FontStyle.Regular;
                            if(param.FontWeight != "400")
                            {
                                fs = FontStyle.Bold;
                            }
                            if(param.Del)
                            {
                                fs |= FontStyle.Strikeout;
                            }
                            if (_templetType == 0 && customPriceTagUid != 0)
                            {
                                // FontSize is a string such as "12px"; removing "px" and parsing
                                // gives 12. Repository templates are sized in the caller's
                                // GraphicsUnit, while local files use the Font default unit of
                                // points.
                                item.Typeface = new Font(param.FontFamily, float.Parse(param.FontSize.Replace("px", "")), fs, unit);
                            }
                            else
                            {
                                item.Typeface = new Font(param.FontFamily, float.Parse(param.FontSize.Replace("px", "")), fs);
                            }
                            item.Text = param.Text;
                            item.Pref = param.Pref;
                            item.Suf = param.Suf;
                            paramItems.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                }
            }
            return paramItems;
        }

        /// <summary>
        /// Writes to whichever file templetFileName resolves to at this moment, creating the
        /// directory first. It then discards the cached items so that the next GetTempletParams
        /// rebuilds them.
        /// </summary>
        public static void SaveTempletFile(string value)
        {
            if (!Directory.Exists(templetDirectory))
            {
                Directory.CreateDirectory(templetDirectory);
            }
            File.WriteAllText(templetFileName, value);
            clearItem();
        }

        /// <summary>
        /// Returns an empty string when labels are not allowed or the file is missing. It reads
        /// only the local file, never the repository template.
        /// </summary>
        public static string GetTempletString()
        {
            string returnValue = String.Empty;
            if (checkAllowInventoryLabel() && File.Exists(templetFileName))
            {
                returnValue = File.ReadAllText(templetFileName);
            }
            return returnValue;
        }

        /// <summary>
        /// Disposes each item's Font before dropping the list. Does nothing when no list is loaded.
        /// </summary>
        static void clearItem()
        {
            if (paramItems != null)
            {
                foreach (Item item in paramItems)
                {
                    item.Dispose();
                }
                paramItems.Clear();
                paramItems = null;
            }
        }

        /// <summary>
        /// True when the current template file exists or a custom barcode label is configured,
        /// meaning the setting is not "0".
        /// </summary>
        public static bool checkAllowInventoryLabel()
        {
            return File.Exists(templetFileName) || ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.BARCODE_PRINT_BARCODE_LABEL, "0") != "0";
        }

        /// <summary>
        /// Checks the pre-package file for the configured size directly, regardless of templetType.
        /// Setting values other than "0" and "1" return false.
        /// </summary>
        public static bool CheckPrePackageLocalTemp()
        {
            var templatetype = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.PREPACKAGE_LABEL_NW_FORMART, "0");
            if (templatetype == "0")
            {
                return File.Exists(SysHelperBase.APPCURRPATH + @"DPT\PrePackage40x30.dpt");
            }
            else if (templatetype == "1")
            {
                return File.Exists(SysHelperBase.APPCURRPATH + @"DPT\PrePackage60x40.dpt");
            }

            return false;
        }

        /// <summary>
        /// Shape of one element in the template JSON array. DefaultValues is not carried into Item.
        /// </summary>
        [Serializable]
        public class ParamItems
        {
            public string Key { get; set; }
            public float X { get; set; }
            public float Y { get; set; }
            public float Width { get; set; }
            public float Height { get; set; }
            public string FontFamily { get; set; }
            public string FontWeight { get; set; }
            public string FontSize { get; set; }
            public bool Del { get; set; }
            public string Content { get; set; }
            public string Text { get; set; }
            public string Pref { get; set; }
            public string Suf { get; set; }
            public List<string> DefaultValues { get; set; }
        }

        /// <summary>
        /// A resolved label element ready for drawing. It owns its Font, which Dispose releases.
        /// </summary>
        [Serializable]
        public class Item : IDisposable
        {
            public PointF Location { get; set; }
            public SizeF Area { get; set; }
            public Font Typeface { get; set; }
            public bool IsDel { get; set; }
            public string Key { get; set; }
            public string Content { get; set; }
            public string Text { get; set; }
            public string Pref { get; set; }
            public string Suf { get; set; }

            public void Dispose()
            {
                if (Typeface != null)
                {
                    Typeface.Dispose();
                }
                GC.SuppressFinalize(this);
            }
        }

    }
}
