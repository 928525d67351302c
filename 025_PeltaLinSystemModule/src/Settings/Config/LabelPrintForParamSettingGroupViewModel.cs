/*
 * Builds the label-printing part of a system settings page by adding combo boxes and switches to
 * the given group view model, each bound to a SystemSettingKey. All label templates are fetched
 * from the repository once and cached, and each template combo's item builder filters that cache
 * by label type and shows each template as its title plus an optional size suffix. Which items
 * appear depends on PosClientContext's industry, second-industry and Chinese-food flags. The
 * cashier/hang-order combo is the exception to the default handlers: one 0–3 value is split across
 * two stored "1"/"0" keys by a paired getter and saver, and user changes are reported to the data
 * report service.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Print;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PeltaLin.SystemModule.Settings.Config
{
    public class LabelPrintForParamSettingGroupViewModel
    {
        /// <summary>
        /// Cache of every label printing template, filled once in LoadSettingItems and read by all
        /// template combo builders; it starts as an empty list, so a builder run before loading
        /// would only yield its fixed entries.
        /// </summary>
        private List<LabelPrintingTemplate> _lablePrintingTemplateList = new List<LabelPrintingTemplate>();

        public LabelPrintForParamSettingGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            // All setting items are registered here, so the group's contents are fixed at
            // construction for the current industry context.
            this.LoadSettingItems(groupViewModel);
        }

        /// <summary>
        /// Adds items in a fixed order, which is the order they are added to the group; the
        /// conditional blocks skip items rather than reorder them.
        /// </summary>
        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.HeaderExtendContent(new LabelPrintSetting.LabelPrintSettingHeaderView());
            // These three locals are captured and overwritten by every template combo builder
            // below, so they only hold the values of the template last processed.
            string specType = "";
            string key = "";
            string value = "";

            var labelPrintingTemplateRepositoy = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>();
            // Loaded before any combo is defined because every template builder filters this one
            // list instead of querying the repository again.
            _lablePrintingTemplateList = labelPrintingTemplateRepositoy.GetAllLabelPrintingTemplate();//加载在售标签模板仓储

            groupViewModel.AddSettingItem("销售标签模板选择".Localize(), "销售标签模板选择").ComboBox(() =>
            {
                var comboBoxItemList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                // Only templates whose labelType matches this enum value are offered; an empty
                // match still leaves the fallback entry below.
                List<LabelPrintingTemplate> saleTagTemplateList = _lablePrintingTemplateList.Where(t => t.labelType == (int)DefineLabelPrintingTemplateType.货架标签).ToList();

                foreach (var saleTagTemplate in saleTagTemplateList)
                {
                    key = saleTagTemplate.uid.ToString();
                    // A custom spec type carries its own display text in specTypeValue; any other
                    // code is looked up in SpecTypeArr, and an unmatched code yields null through
                    // ?. so no suffix is shown.
                    if (saleTagTemplate.specType == (int)ReportExportExcelNumType.自定义)
                        specType = saleTagTemplate.specTypeValue;
                    else
                        specType = PosClientContext.SpecTypeArr.FirstOrDefault(T => T.SpecType == saleTagTemplate.specType)?.SpecTypeValue;//规格处理
                    // For example, title "Shelf A" with spec "40*30" displays as "Shelf A
                    // (40*30)"; with a null or empty spec it is just "Shelf A".
                    value = saleTagTemplate.title + (string.IsNullOrEmpty(specType) ? "" : " (" + specType + ")");

                    comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = value, Value = key });
                }
                // The local template entry uses an empty value, which is also the default passed
                // to the handler, so an unset key selects this entry.
                comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "本地模板(40*30)".Localize(), Value = "" });
                return comboBoxItemList;
            }).DefaultResultStringHandler(SystemSettingKey.SaleTagTemplate, "");//销售标签模板语言选择

            // Only the caption differs for the Coffee industry; the stored key and item list are
            // the same.
            var equipmentStr = (PosClientContext.IndustryVersion == IndustryVersion.Coffee) ? "商品吊牌模板选择".Localize() : "商品标签模板选择".Localize();
            groupViewModel.AddSettingItem(equipmentStr, "商品标签模板选择").ComboBox(() =>
            {
                var comboBoxItemList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                // Same construction as the first template combo, filtered to a different label
                // type and saved under ProductTagTemplate.
                List<LabelPrintingTemplate> productTagTemplateList = _lablePrintingTemplateList.Where(t => t.labelType == (int)DefineLabelPrintingTemplateType.商品标签).ToList();

                foreach (var productTagTemplate in productTagTemplateList)
                {
                    key = productTagTemplate.uid.ToString();
                    if (productTagTemplate.specType == (int)ReportExportExcelNumType.自定义)
                        specType = productTagTemplate.specTypeValue;
                    else
                        specType = PosClientContext.SpecTypeArr.FirstOrDefault(T => T.SpecType == productTagTemplate.specType)?.SpecTypeValue;//规格处理
                    value = productTagTemplate.title + (string.IsNullOrEmpty(specType) ? "" : " (" + specType + ")");

                    comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = value, Value = key });
                }
                comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "本地模板(40*30)".Localize(), Value = ""});
                return comboBoxItemList;
            }).DefaultResultStringHandler(SystemSettingKey.ProductTagTemplate, "");//商品标签模板语言选择
            // The price tag template combo is only added for these industry or second-industry
            // values; otherwise PriceTagTemplate has no editor on this page.
            if (PosClientContext.IndustryVersion == IndustryVersion.Apparel
                || PosClientContext.IndustryVersion == IndustryVersion.Supermarket
                || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.水果生鲜
                || PosClientContext.IndustryVersion == IndustryVersion.电子产品
                || PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby)
            {
                groupViewModel.AddSettingItem("商品价签模板选择".Localize(), "商品价签模板选择").ComboBox(() =>
                {
                    var comboBoxItemList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                    List<LabelPrintingTemplate> priceTagTemplateList = _lablePrintingTemplateList.Where(t => t.labelType == (int)DefineLabelPrintingTemplateType.商品价签).ToList();

                    foreach (var priceTagTemplate in priceTagTemplateList)
                    {
                        key = priceTagTemplate.uid.ToString();
                        // Unlike the other template combos, price tags also take specTypeValue
                        // directly when the spec type is 新型价签规格, not just for the custom type.
                        if (priceTagTemplate.specType == (int)ReportExportExcelNumType.自定义 || priceTagTemplate.specType == (int)ReportExportExcelNumType.新型价签规格)
                            specType = priceTagTemplate.specTypeValue;
                        else
                            specType = PosClientContext.SpecTypeArr.FirstOrDefault(T => T.SpecType == priceTagTemplate.specType)?.SpecTypeValue;//规格处理
                        value = priceTagTemplate.title + (string.IsNullOrEmpty(specType) ? "" : " (" + specType + ")");

                        comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = value, Value = key });
                    }
                    comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "本地模板(40*30)".Localize(), Value = "" });
                    return comboBoxItemList;
                }).DefaultResultStringHandler(SystemSettingKey.PriceTagTemplate, "");//商品价签模板语言选择
            }

            // The pre-packaged template combo appears for the Supermarket industry or when
            // IsChineseFood is set.
            if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket || PosClientContext.IsChineseFood)//超市便利店/快餐饭店打印小票模板选择
            {
                string srcPath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\";

                groupViewModel.AddSettingItem("预包装模板选择".Localize(), "预包装模板选择").ComboBox(() =>
                {
                    var comboBoxItemList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();

                    // The two local templates, valued "0" and "1", are listed first and only
                    // outside Chinese-food mode; in that mode the list holds server templates
                    // alone.
                    if (!PosClientContext.IsChineseFood)
                    {
                        comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "本地打印模板一".Localize(), Value = "0" });
                        comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "本地打印模板二".Localize(), Value = "1" });
                    }

                    List<LabelPrintingTemplate> priceTagTemplateList = _lablePrintingTemplateList.Where(t => t.labelType == (int)DefineLabelPrintingTemplateType.预包装标签).ToList();

                    foreach (var priceTagTemplate in priceTagTemplateList)
                    {
                        key = priceTagTemplate.uid.ToString();
                        if (priceTagTemplate.specType == (int)ReportExportExcelNumType.自定义)
                            specType = priceTagTemplate.specTypeValue;
                        else
                            specType = PosClientContext.SpecTypeArr.FirstOrDefault(T => T.SpecType == priceTagTemplate.specType)?.SpecTypeValue;//规格处理
                        // Same title-and-spec format as the other combos, built with
                        // interpolation; no empty-valued fallback entry is appended to this list.
                        value = priceTagTemplate.title + (string.IsNullOrEmpty(specType) ? "" : $" ({specType})");

                        comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = value, Value = key });
                    }
                    return comboBoxItemList;
                }).DefaultResultStringHandler(SystemSettingKey.BannerTagTemplateLanguage, "0");//预包装标签模板语言选择
            }
            
            // Coffee and 电子产品 industries get no reverse-label switch.
            if (PosClientContext.IndustryVersion != IndustryVersion.Coffee 
                && PosClientContext.IndustryVersion != IndustryVersion.电子产品)//咖啡/电子无反向
                groupViewModel.AddSettingItem("反向标签".Localize(), "反向标签").Switch().DefaultResultBoolToIntHandler(SystemSettingKey.csLabelPrintDirection, false, "1");
            // The dine-in label switch is skipped for Coffee, 电子产品 and Supermarket.
            if (PosClientContext.IndustryVersion != IndustryVersion.Coffee
                && PosClientContext.IndustryVersion != IndustryVersion.电子产品
                && PosClientContext.IndustryVersion != IndustryVersion.Supermarket)//咖啡/电子/超市便利店无堂食打标签
                groupViewModel.AddSettingItem("堂食打标签".Localize(), "堂食打标签").Switch().DefaultResultBoolToIntHandler(SystemSettingKey.DineInPrintLabel, false, "0");

            // This if has no braces, so it guards the whole chained AddSettingItem statement
            // through its default handler; other industries get no weight-unit item.
            if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.乡村超市
                || PosClientContext.IndustryVersion == IndustryVersion.Supermarket
                || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.水果生鲜)
            groupViewModel.AddSettingItem("计重商品指定价签打印单位".Localize(), "计重商品指定价签打印单位").ComboBox(() =>
            {
                var comboBoxItemList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                // An empty value keeps the goods' own unit and is also the default; "1" selects
                // the alternative unit.
                comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "随商品单位".Localize(), Value = "" });
                comboBoxItemList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "斤".Localize(), Value = "1" });
                return comboBoxItemList;
            }).DefaultResultStringHandler(SystemSettingKey.WeighWidthGoodsDesignationsPrintingunits, "");

            groupViewModel.AddSettingItem("合并打印标签".Localize(), "合并打印标签").Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsMergerLabel, false, "0");//合并打印标签
            // Captured by the value-change callback so that its first invocation is not reported;
            // it is set to false after every call.
            bool isFrist = true;
            // The combo stores one int but is backed by two keys: bit-like values where 1 means
            // cashier only, 2 hang order only, 3 both and 0 neither.
            groupViewModel.AddSettingItem("收银或挂单时打标签".Localize(), "收银或挂单时打标签").ComboBox(() =>
            {
                var comboBoxItemList = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();
                comboBoxItemList.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "都不打印".Localize(), Value = 0 });
                comboBoxItemList.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "仅收银时打印".Localize(), Value = 1 });
                comboBoxItemList.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "仅挂单时打印".Localize(), Value = 2 });
                comboBoxItemList.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "收银挂单都打印".Localize(), Value = 3 });
                return comboBoxItemList;
            })
                .SetGetValueCallBack(GetValueCashierOrHang)
                .SetSaveChangeCallBack(SetValueCashierOrHang)
                .SetValueChangeCallBack((newValue, oldValue) =>
                {
                    bool outValue = false;
                    bool cbValue = false;
                    // Values outside 0–3 match no case and leave both flags false, as for 0.
                    switch (newValue)
                    {
                        case 0:
                            outValue = false;
                            cbValue = false;
                            break;
                        case 1:
                            outValue = true;
                            cbValue = false;
                            break;
                        case 2:
                            outValue = false;
                            cbValue = true;
                            break;
                        case 3:
                            outValue = true;
                            cbValue = true;
                            break;

                    }
                    // The first call is never reported whatever its values; later calls report
                    // only when the value actually changed.
                    if (!isFrist && (newValue != oldValue))
                    {
                        // For newValue 2 the payload is "systemsetting." followed by the cashier
                        // key's text "=0," and the hang-order key's text "=1", using each key's
                        // ToString().
                        string DataStr = $"systemsetting.{SystemSettingKey.IsCashierPrintLabel.ToString()}={(outValue ? "1" : "0")},{SystemSettingKey.IsHangOrderPrintLabel.ToString()}={(cbValue ? "1" : "0")}";
                        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.SettingLabelPrintForParam, DataStr);
                    }
                    isFrist = false;
                });

            // The production-printing switch exists only for the 生产包装 industry.
            if (PosClientContext.IndustryVersion == IndustryVersion.生产包装)
            {
                groupViewModel.AddSettingItem("生产制作打印商品标签".Localize(), "生产制作打印商品标签").Switch().DefaultResultBoolToIntHandler(SystemSettingKey.ProductionPrintLabel, false, "1");//生产制作打印商品标签
            }
        }

        /// <summary>
        /// Combines two stored flags into the combo's 0–3 value; each flag defaults to "1" when
        /// unset, so a fresh store reads as 3.
        /// </summary>
        private int GetValueCashierOrHang()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Only the exact string "1" counts as on; any other stored text, such as "0" or
            // "true", reads as off.
            bool outValue = systemSettingRepository.GetValue(SystemSettingKey.IsCashierPrintLabel, "1") == "1";
            bool cbValue = systemSettingRepository.GetValue(SystemSettingKey.IsHangOrderPrintLabel, "1") == "1";
            // Both-on must be tested first, otherwise a true outValue would return 1 before
            // reaching 3.
            if (outValue && cbValue)
                return 3;
            if (outValue)
                return 1;
            if (cbValue)
                return 2;
            return 0;
        }

        /// <summary>
        /// Reverse of GetValueCashierOrHang: splits the 0–3 value into the two keys, so a saved
        /// value reads back unchanged for 0 through 3.
        /// </summary>
        private bool SetValueCashierOrHang(int data, out string msg)
        {
            bool outValue = false;
            bool cbValue = false;
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // An unrecognized value falls through with both flags false, so it is stored as "0"
            // for both keys.
            switch (data)
            {
                case 0:
                    outValue = false;
                    cbValue = false;
                    break;
                case 1:
                    outValue = true;
                    cbValue = false;
                    break;
                case 2:
                    outValue = false;
                    cbValue = true;
                    break;
                case 3:
                    outValue = true;
                    cbValue = true;
                    break;
            }
            // Both keys are written on every save, even when only one flag changed.
            systemSettingRepository.Set(SystemSettingKey.IsCashierPrintLabel, outValue ? "1" : "0", "");
            systemSettingRepository.Set(SystemSettingKey.IsHangOrderPrintLabel, cbValue ? "1" : "0", "");
            // The save always reports success with an empty message; failures inside Set are not
            // caught here.
            msg = "";
            return true;
        }
    }
}
