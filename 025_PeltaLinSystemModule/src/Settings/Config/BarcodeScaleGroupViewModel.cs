/*
 * Builds the barcode-scale sections of a system settings page when the view model is constructed.
 * The constructor stores the load event args and then fills the page in one pass; the button
 * callback uses those args later to find and close the owning window. A parameters group appears
 * only for four industry versions. A user config flag then decides between an editable combo box
 * of scale formats bound to a system setting, and read-only groups describing stored 13- and
 * 18-length barcode data formats. An exception while building is logged and swallowed, so the page
 * can come up with only some of its groups.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using PeltaLin.UIKit.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.SystemModule.Settings.Config
{
    internal class BarcodeScaleGroupViewModel
    {
        /// <summary>
        /// Read only when the settings button is clicked, not while the groups are built, to
        /// resolve the window that must be closed.
        /// </summary>
        Domain.Events.SystemSettingLoadEventArgs loadEventArgs;

        public BarcodeScaleGroupViewModel(SystemSettingPageConfig settingPageViewModel, SystemSettingLoadEventArgs eventArgs)
        {
            loadEventArgs = eventArgs;
            LoadGroupItems(settingPageViewModel);
        }

        private void LoadGroupItems(SystemSettingPageConfig page)
        {
            try
            {
                // Both repositories are captured by the callbacks below. Callbacks that query them
                // inside their lambdas read current values each time they run.
                var settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                var userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();


                #region 条码秤参数
                // Other industry versions skip the parameter group entirely and see only the
                // format section.
                if (PosClientContext.IndustryVersion == IndustryVersion.Warehouse ||
                    PosClientContext.IndustryVersion == IndustryVersion.JewelryExternal ||
                    PosClientContext.IndustryVersion == IndustryVersion.Shopping ||
                    PosClientContext.IndustryVersion == IndustryVersion.Butcher)
                {
                    // The sort keys 2 to 5 used in this method keep the parameter and format
                    // groups in a fixed relative order.
                    var settingGroup = page.DefaultStyleGroup("条码秤参数".Localize(), "条码秤参数", true).SetSort(2);
                    var Setting = settingGroup.DefaultStyleGroupViewModel();

                    string recCode = userConfigRepository.GetValue(Domain.Objects.UserConfigKeys.WeightedQrCodeRecognition);
                    // The code is shown only for values starting with "1-". The text between the
                    // first and second dash is displayed: "1-ABC" shows "ABC", "1-AB-C" shows
                    // "AB", and "1-" yields an empty string, so no item is added.
                    if (!string.IsNullOrEmpty(recCode) && recCode.StartsWith("1-"))
                    {
                        string code = recCode.Split('-')[1];
                        if (!string.IsNullOrEmpty(code))
                        {
                            // The code string is captured once at build time, unlike the toggles
                            // below, which query the repository inside their lambdas.
                            Setting.AddSettingItem("称重识别码".Localize(), "称重识别码").TextBlock(() =>
                            { return code; });
                        }
                    }

                    if (PosClientContext.IndustryVersion == Domain.Objects.IndustryVersion.Warehouse)
                    {
                        // This default stays when the config value is missing or empty, fails to
                        // parse, or has no PieceFormat.
                        string PieceFormat = "01000";
                        string pieceVal = userConfigRepository.GetValue(UserConfigKeys.ProductExtScaleSetting);
                        if (!string.IsNullOrEmpty(pieceVal))
                        {
                            try
                            {
                                // A parse failure is logged at info level only, and the default
                                // format is kept.
                                ProductExtScaleSetting prodDataFormtObj = pieceVal.ToObject<ProductExtScaleSetting>();
                                if (!string.IsNullOrEmpty(prodDataFormtObj?.PieceFormat))
                                {
                                    PieceFormat = prodDataFormtObj?.PieceFormat;
                                }
                            }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().InfoAsync("扩展条码格式通用设置解析报错！", ex);
                            }
                        }
                        Setting.AddSettingItem("计件数量格式".Localize(), "计件数量格式").TextBlock(() =>
                        {
                            return PieceFormat;
                        });
                        Setting.AddSettingItem("称重条码校验".Localize(), "称重条码校验").TextBlock(() =>
                        {
                            // Each toggle shows on only for the exact value "1"; a missing or
                            // other value shows off.
                            return userConfigRepository.EqualsValue(UserConfigKeys.ProductWeightBarcodeVerify, "1") ? "开启".Localize() : "关闭".Localize();
                        });
                        Setting.AddSettingItem("收银小票称重商品数量固定为1".Localize(), "收银小票称重商品数量固定为1").TextBlock(() =>
                        {
                            return userConfigRepository.EqualsValue(UserConfigKeys.ScanWeighItemCntEqual1, "1") ? "开启".Localize() : "关闭".Localize();
                        });
                        Setting.AddSettingItem("收银小票隐藏称重商品单价".Localize(), "收银小票隐藏称重商品单价").TextBlock(() =>
                        {
                            return userConfigRepository.EqualsValue(UserConfigKeys.HIDE_WEIGHT_PRODUCT_PRICE, "1") ? "开启".Localize() : "关闭".Localize();
                        });
                    }

                    // The navigation button is added through LoadItems after the text items above.
                    Setting.LoadItems(group =>
                    {
                        group.AddSettingItem("前往设置条码秤".Localize(), "前往设置条码秤")
                            .Button("设置".Localize(), o =>
                            {
                                // The settings window is closed before the device event is raised.
                                // If no window is found, the event is still raised.
                                System.Windows.Window weui = WindowUtility.GetWindowBy(loadEventArgs.GetWindowOwner());
                                if (weui != null)
                                {
                                    weui.Close();
                                }
                                var extDevForm = new Domain.Events.ExtDeviceModuleArgs(Domain.Events.ExtDeviceEvent.OpenEditDialog);
                                new Domain.Events.ExtDeviceModuleEvent().RaiseEvent(extDevForm);
                            });
                    });
                }
                #endregion

                #region 条码秤格式

                // When this flag is "1", the editable format combo box is replaced by read-only
                // views of the stored barcode data formats.
                bool hideTcsFormat = userConfigRepository.EqualsValue(UserConfigKeys.SystemHideTcsBarcodeCorrelation, "1");
                if (!hideTcsFormat)
                {
                    var formatGroup = page.DefaultStyleGroup("条码秤格式".Localize(), "条码秤格式", true).SetSort(3);
                    // The first option is the localized "none" text, and it is also its value, so
                    // saving it writes that localized text into the setting.
                    List<string> dicBarcodeScaleFormats = new List<string>();
                    dicBarcodeScaleFormats.Add("无".Localize());
                    dicBarcodeScaleFormats.Add("FFWWWWWNNNNNC");
                    dicBarcodeScaleFormats.Add("FFWWWWWEEEEEC");
                    dicBarcodeScaleFormats.Add("FFWWWWWEEEEENNNNNC");
                    dicBarcodeScaleFormats.Add("FFWWWWWNNNNNEEEEEC");
                    dicBarcodeScaleFormats.Add("FFWWWWWNNNNNPPPPPC");
                    dicBarcodeScaleFormats.Add("FFWWWWWNNN.NNEEEE.EC");
                    // Shared by the value-change callback below. The first call is never reported,
                    // and every later call with a differing value is reported.
                    bool isFrist = true;

                    formatGroup.LoadItems(group =>
                        ((SettingItemViewModel<string>)group.AddSettingItem("秤码格式".Localize(), "秤码格式")
                            .ComboBox<string>(() =>
                            {
                                // Each option uses the same string for its display text and its
                                // stored value.
                                List<SettingComboBoxItemViewModel<string>.ComboBoxItem> items = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                                foreach (var item in dicBarcodeScaleFormats)
                                {
                                    items.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem()
                                    {
                                        DisplayText = item,
                                        Value = item
                                    });
                                }
                                return items;
                            }))
                    .SetGetValueCallBack(() =>
                    {
                        // An unset setting yields an empty string, which matches none of the
                        // listed options.
                        return settingRepository.GetValue(SystemSettingKey.BarcodeScaleFormat, "");
                    })
                    .SetSaveChangeCallBack((string data, out string msg) =>
                    {
                        // Saving always succeeds with an empty message. The event is raised after
                        // the write, so template re-registration sees the new format.
                        msg = "";
                        settingRepository.Set(SystemSettingKey.BarcodeScaleFormat, data);
                        // 触发收银小票重新注册模板
                        SystemModuleEvent.Current.RaiseEvent(new SystemModuleArgs(SystemModuleEventAction.RegisterOrderTemplate));
                        return true;
                    }).SetValueChangeCallBack((newValue, oldValue) =>
                    {
                        if (!isFrist && newValue != oldValue)
                        {
                            // The report payload has the form "systemsetting.<key>=<new value>",
                            // using the key's ToString and the newly selected format string.
                            string values = String.Format("systemsetting.{0}={1}", SystemSettingKey.BarcodeScaleFormat.ToString(), newValue);
                            DataReportServicesFactory.DataReportService.ReportValue(Domain.Objects.DataReportKey.EditBarcodeScaleFormat, values);
                        }
                        isFrist = false;
                    })
                            );
                }
                else
                {
                    IBarcodeDataFormatRepository barcodeDataFormatRepository = InstanceFactory.Current.GetInstance<IBarcodeDataFormatRepository>();
                    List<BarcodeDataFormat> barcodeDataFormats = barcodeDataFormatRepository.GetBarcodeDataFormats();
                    Domain.Objects.BarcodeDataFormat BarcodeDataFormat13Len = null; //重量13位 
                    Domain.Objects.BarcodeDataFormat BarcodeDataFormat18Len = null; //重量18位 
                    // A null or empty list leaves both formats null, so no format group is shown
                    // at all in this branch.
                    if (barcodeDataFormats != null && barcodeDataFormats.Any())
                    {
                        // Only the first entry of each codeType is used. Type 1 feeds the
                        // 13-length group and type 2 the 18-length group.
                        BarcodeDataFormat13Len = barcodeDataFormats.FirstOrDefault(o => o.codeType == 1);
                        BarcodeDataFormat18Len = barcodeDataFormats.FirstOrDefault(o => o.codeType == 2);
                    }
                    // The 13-length group is added only if a matching format exists, independently
                    // of the 18-length group.
                    if (BarcodeDataFormat13Len != null)
                    {
                        var formatGroup = page.DefaultStyleGroup("条码秤格式（13位）".Localize(), "条码秤格式（13位）", true).SetSort(4);
                        formatGroup.LoadItems(group =>
                        {
                            // Both stored-format groups attach the same kind of header view, each
                            // with its own new instance.
                            group.HeaderExtendContent(new BarcodeScaleSettingHeaderView());

                            group.AddSettingItem("秤码格式".Localize(), "秤码格式").TextBlock(() => BarcodeDataFormat13Len.codeFormat);

                            // A format containing "NNNNN" shows weight accuracy; any other format
                            // shows amount accuracy instead. "0.##" drops trailing zeros, so 2.50
                            // shows as "2.5". A null accuracy shows only the unit suffix.
                            if (BarcodeDataFormat13Len.codeFormat.Contains("NNNNN"))
                                group.AddSettingItem("重量精度".Localize(), "重量精度").TextBlock(() => (BarcodeDataFormat13Len.weightAccuracy?.ToString("0.##")) + "位".Localize());
                            else
                                group.AddSettingItem("金额精度".Localize(), "金额精度").TextBlock(() => (BarcodeDataFormat13Len.amountAccuracy?.ToString("0.##")) + "位".Localize());
                        });
                    }
                    if (BarcodeDataFormat18Len != null)
                    {
                        var formatGroup = page.DefaultStyleGroup("条码秤格式（18位）".Localize(), "条码秤格式（18位）", true).SetSort(5);
                        formatGroup.LoadItems(group =>
                        {
                            group.HeaderExtendContent(new BarcodeScaleSettingHeaderView());

                            group.AddSettingItem("秤码格式".Localize(), "秤码格式").TextBlock(() => BarcodeDataFormat18Len.codeFormat);
                            // Unlike the 13-length group, this one always shows both accuracies
                            // plus a fixed price-source text.
                            group.AddSettingItem("重量精度".Localize(), "重量精度").TextBlock(() => (BarcodeDataFormat18Len.weightAccuracy?.ToString("0.##")) + "位".Localize());
                            group.AddSettingItem("金额精度".Localize(), "金额精度").TextBlock(() => (BarcodeDataFormat18Len.amountAccuracy?.ToString("0.##")) + "位".Localize());
                            group.AddSettingItem("取价方式".Localize(), "取价方式").TextBlock(() => "采用标签上的价格".Localize());
                        });
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Groups added before the failure stay on the page. The exception is logged at
                // error level and not rethrown to the constructor.
                LoggerFactory.GetLogger().ErrorAsync("保存条码秤格式或条码秤参数", ex);
            }
        }
    }
}
