/*
 * Builds the ticket-printer settings group, offering a choice between a local network printer (an
 * IP plus quick-setting and IP-change dialogs) and a cloud printer (brand, SN, key, remark and
 * card number). Every item reads its initial value from settingRepository. The text items' own
 * save callbacks only accept the value. Persisting happens in SaveModule, attached to the
 * local-printer radio button, which for the cloud case first runs Save to register the printer
 * through FeieApiUtils or XprinterApiUtils. rd1 and rd2 must exist before the later items bind
 * their visibility to them, so LoadSettingItems creates the radio buttons first.
 */
using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.SystemModule.Settings.Config
{
    public class TicketPrintSettingDetailViewModel
    {
        /// <summary>
        /// Kept so the dialogs opened by the IP buttons can get their owner window.
        /// </summary>
        private SystemSettingLoadEventArgs loadEventArgs;
        /// <summary>
        /// Resolved through InstanceFactory when the instance is created and shared by every getter
        /// and save callback below.
        /// </summary>
        ISystemSettingRepository settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

        /// <summary>
        /// rd1 selects the local printer and rd2 the cloud printer; later items take their
        /// visibility from these two, and SaveModule branches on their Value.
        /// </summary>
        SettingRadioButtonItemViewModel rd1;
        SettingRadioButtonItemViewModel rd2;
        SettingTextBoxItemViewModel IpItem;
        SettingComboBoxItemViewModel<string> BrandItem;
        SettingTextBoxItemViewModel SnItem;
        SettingTextBoxItemViewModel KeyItem;
        SettingTextBoxItemViewModel RemarkItem;
        SettingTextBoxItemViewModel CardNoItem;

        public TicketPrintSettingDetailViewModel(SystemSettingGroupViewModel groupViewModel, SystemSettingLoadEventArgs loadEventArgs)
        {
            // Sets GroupMinHeight to zero before any items are added.
            groupViewModel.GroupMinHeight = 0;
            this.loadEventArgs = loadEventArgs;
            LoadSettingItems(groupViewModel);
        }

        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel
                .AddSettingItem("打印机类型".Localize("PeltaLin.SystemModule"), "打印机类型")
                .LoadChildren(item =>
                {
                    rd1 = item.RadioButton("本地打印机".Localize("PeltaLin.SystemModule"));
                    rd1.GroupName = "ticketPrintGruop";
                    // Checked when the stored TicketPrintModule equals "0"; rd2 below is checked
                    // when it equals "1". Its save callback, SaveModule, persists the whole group
                    // for either choice.
                    rd1.SetGetValueCallBack(() =>
                        this.settingRepository.EqualsValue(SystemSettingKey.TicketPrintModule, "0", "0"))
                       .SetSaveChangeCallBack(SaveModule);
                    rd2 = item.RadioButton("云打印机".Localize("PeltaLin.SystemModule"));
                    rd2.GroupName = "ticketPrintGruop";
                    rd2.SetGetValueCallBack(() => this.settingRepository.EqualsValue(SystemSettingKey.TicketPrintModule, "1", "0"))
                       .SetSaveChangeCallBack((bool obj, out string msg) =>
                       {
                           msg = string.Empty;
                           return true;
                       });
                });

            groupViewModel.AddSettingItem("设备IP".Localize("PeltaLin.SystemModule"), "设备IP")
                .VisibilityBy(rd1)
                .LoadChildren(item =>
                {
                    IpItem = item.TextBox(() => this.settingRepository.GetValue(SystemSettingKey.TicketPrinterIP, ""));
                    item.Button("快速设置".Localize("PeltaLin.SystemModule"), OnNetworkPrinterQuickSetting);
                    item.Button("修改IP".Localize("PeltaLin.SystemModule"), OnNetworkPrinterIpChange);
                });
            // IpItem is assigned inside the LoadChildren callback, so this line relies on that
            // callback having run already; otherwise IpItem would still be null here.
            IpItem.SetSaveChangeCallBack(SaveText);

            // The cast relies on SetValueChangeCallBack returning the combo item itself. When
            // nothing is stored, the getter yields the localized "无" text, which Save rejects as
            // no brand chosen.
            BrandItem = (SettingComboBoxItemViewModel<string>)groupViewModel.AddSettingItem("* 打印机品牌".Localize("PeltaLin.SystemModule"), "* 打印机品牌")
                .VisibilityBy(rd2)
                .ComboBox(() => this.settingRepository.GetValue(SystemSettingKey.TicketPrintBrand, "无".Localize("PeltaLin.SystemModule")), GetPrintNames)
                .SetValueChangeCallBack(TicketPrintDetailNameValueChanged);
            // Save both validates and registers the printer with the cloud API, so a brand change
            // contacts the remote service.
            BrandItem.SetSaveChangeCallBack(Save);

            SnItem = groupViewModel.AddSettingItem("* 打印机编号SN".Localize("PeltaLin.SystemModule"), "* 打印机编号SN")
                .VisibilityBy(rd2)
                .TextBox(() => this.settingRepository.GetValue(SystemSettingKey.TicketPrintSN, ""));
            // SN, key, remark and card number only pass validation here; SaveModule writes them
            // once the brand save succeeds.
            SnItem.SetSaveChangeCallBack(SaveText);
            KeyItem = groupViewModel.AddSettingItem("* 打印机识别码KEY".Localize("PeltaLin.SystemModule"), "* 打印机识别码KEY")
                .VisibilityBy(rd2)
                .TextBox(() => this.settingRepository.GetValue(SystemSettingKey.TicketPrintKey, ""));
            KeyItem.SetSaveChangeCallBack(SaveText);
            RemarkItem = groupViewModel.AddSettingItem("备注名称".Localize("PeltaLin.SystemModule"), "备注名称")
                .VisibilityBy(rd2)
                .TextBox(() => this.settingRepository.GetValue(SystemSettingKey.TicketPrintRemark, ""));
            RemarkItem.SetSaveChangeCallBack(SaveText);
            CardNoItem = groupViewModel.AddSettingItem("流量卡号".Localize("PeltaLin.SystemModule"), "流量卡号")
                .VisibilityBy(rd2)
                .TextBox(() => this.settingRepository.GetValue(SystemSettingKey.TicketPrintCardNo, ""));
            CardNoItem.SetSaveChangeCallBack(SaveText);
        }

        /// <summary>
        /// Returns true after persisting one of the two modes and false otherwise, passing on
        /// Save's message. If rd2 is selected but Save fails, control falls to the rd1 check; with
        /// rd1 unchecked, the method returns false with Save's message.
        /// </summary>
        private bool SaveModule(bool obj, out string msg)
        {
            msg = string.Empty;
            // Save runs only when rd2 is set, and it writes TicketPrintBrand itself on success, so
            // this branch stores the remaining cloud fields afterwards.
            if (rd2.Value && Save(BrandItem.Value, out msg))
            {
                settingRepository.Set(SystemSettingKey.TicketPrintModule, "1", "打印机类型");
                settingRepository.Set(SystemSettingKey.TicketPrintSN, SnItem?.Value, " 打印机编号SN");
                settingRepository.Set(SystemSettingKey.TicketPrintKey, KeyItem?.Value, "打印机识别码KEY");
                settingRepository.Set(SystemSettingKey.TicketPrintRemark, RemarkItem?.Value, "打印机备注名称");
                settingRepository.Set(SystemSettingKey.TicketPrintCardNo, CardNoItem?.Value, "打印机流量卡号");
                // The interpolation puts in the literal 1, giving the record
                // "systemsetting.TicketPrintModule=1".
                string record = $"systemsetting.{SystemSettingKey.TicketPrintModule.ToString()}={1}";
                PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportValue(Domain.Objects.DataReportKey.ModifySysSetting, record);
                record = $"systemsetting.{SystemSettingKey.TicketPrintBrand.ToString()}={BrandItem?.Value}";
                PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportValue(Domain.Objects.DataReportKey.ModifySysSetting, record);
                return true;
            }
            else if (rd1.Value)
            {
                // Only the module and IP are written in the local case; the stored cloud fields
                // are left as they were.
                settingRepository.Set(SystemSettingKey.TicketPrintModule, "0", "打印机类型");
                settingRepository.Set(SystemSettingKey.TicketPrinterIP, IpItem.Value, "网络小票机 IP");
                string record = $"systemsetting.{SystemSettingKey.TicketPrintModule.ToString()}={0}";
                PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportValue(Domain.Objects.DataReportKey.ModifySysSetting, record);
                record = $"systemsetting.{SystemSettingKey.TicketPrinterIP.ToString()}={IpItem.Value}";
                PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportValue(Domain.Objects.DataReportKey.ModifySysSetting, record);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Text items need no own validation or persistence; returning true with an empty message
        /// accepts any text.
        /// </summary>
        private bool SaveText(string obj, out string msg)
        {
            msg = string.Empty;
            return true;
        }

        private void OnNetworkPrinterQuickSetting(SystemSettingItemViewModel model)
        {
            NetworkPrinterQuickSettingPage page = new NetworkPrinterQuickSettingPage();
            NavigationWindowService.ShowDialogWindow(page, loadEventArgs.GetWindowOwner());
            // DialogResult is read after ShowDialogWindow returns, so this depends on that call
            // returning only once the dialog is closed. The IP changes only on Yes with a selected
            // printer.
            if (page.DialogResult == MessageBoxResult.Yes && page.SelectedPrinter != null && IpItem != null)
            {
                IpItem.Value = page.SelectedPrinter.Ip;
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().InfoAsync($"小票网口打印机快捷设置选择：{page.SelectedPrinter.ToString()}");
            }
        }
        private void OnNetworkPrinterIpChange(SystemSettingItemViewModel model)
        {
            // The dialog starts with the current IP, or an empty string when IpItem was never
            // created, and writes a successfully applied IP back through ApplySuccess.
            NetworkPrinterIpChangePage page = new NetworkPrinterIpChangePage(IpItem == null ? string.Empty : IpItem.Value);
            page.ApplySuccess = (ip) =>
            {
                if (IpItem != null)
                {
                    IpItem.Value = ip;
                }
            };
            NavigationWindowService.ShowDialogWindow(page, loadEventArgs.GetWindowOwner());
        }
        private void TicketPrintDetailNameValueChanged(string newValue, string oldValue)
        {
            // For the brand served by XprinterApiUtils, key and card number are disabled, which
            // matches Save skipping the key check and never sending a phone number for that brand.
            KeyItem.IsEnabled = CardNoItem.IsEnabled = newValue != "芯烨打印机";
        }

        /// <summary>
        /// Returns true at once unless rd2 is selected. It then checks the brand (not empty and not
        /// the localized "无" placeholder), the SN, and the key unless the brand is the one served
        /// by XprinterApiUtils. Next it deletes any existing registration for the SN and adds it
        /// again through that brand's API. A brand value matching neither case leaves result false,
        /// returning false with an empty message. Exceptions are logged and the current result is
        /// returned.
        /// </summary>
        private bool Save(string obj, out string msg)
        {
            msg = string.Empty;
            bool result = false;
            try
            {
                if (!rd2.Value)
                    return true;
                if (string.IsNullOrEmpty(obj) || obj == "无".Localize("PeltaLin.SystemModule"))
                {
                    msg = "请选择打印机品牌!".Localize("PeltaLin.SystemModule");
                    return false;
                }

                if (string.IsNullOrEmpty(SnItem?.Value))
                {
                    msg = "请输入打印机编号SN!".Localize("PeltaLin.SystemModule");
                    return false;
                }

                if (obj != "芯烨打印机" && string.IsNullOrEmpty(KeyItem?.Value))
                {
                    msg = "请输入打印机识别码KEY!".Localize("PeltaLin.SystemModule");
                    return false;
                }
                switch (obj)
                {
                    case "飞鹅打印机":
                        {
                            // The old registration is deleted first so that the add below
                            // registers the SN again with the current key, remark and phone
                            // number.
                            FeieApiUtils.DeletePrinters(new[] { SnItem?.Value });
                            FeieAddPrinterRequestItem printer = new FeieAddPrinterRequestItem();
                            printer.Key = KeyItem?.Value;
                            printer.Sn = SnItem?.Value;
                            printer.Remark = RemarkItem?.Value;
                            printer.PhoneNo = CardNoItem?.Value;
                            var addResultInfo = FeieApiUtils.AddPrinters(new[] { printer });
                            // Any entry in data.no fails the save, with the first entry as the
                            // message, even if IsSuccess is set; otherwise the API's own success
                            // flag and msg are used.
                            if (addResultInfo?.data?.no?.Any() == true)
                            {
                                msg = addResultInfo.data.no.FirstOrDefault();
                                return false;
                            }
                            result = addResultInfo?.IsSuccess ?? false;
                            msg = addResultInfo?.msg;
                            break;
                        }
                    case "芯烨打印机":
                        {
                            string deviceNo = SnItem != null ? SnItem.Value : null;
                            // Deletion is skipped when the SN is empty, and a null or empty SN is
                            // still put in the add request.
                            if (!string.IsNullOrEmpty(deviceNo))
                            {
                                DelPrinterRequest request = new DelPrinterRequest() { Snlist = new[] { deviceNo } };
                                XprinterApiUtils.DeletePrinters(request);
                            }
                            XpAddPrinterRequestItem printer = new XpAddPrinterRequestItem();
                            printer.Sn = SnItem?.Value;
                            printer.Name = RemarkItem?.Value;

                            XpAddPrinterRequest printerRequest = new XpAddPrinterRequest();
                            printerRequest.Items = new[] { printer };
                            var addResultInfo = XprinterApiUtils.AddPrinters(printerRequest);
                            if (addResultInfo == null)
                            {
                                msg = "芯烨打印机返回信息异常".Localize("PeltaLin.SystemModule");
                                return false;
                            }
                            // Any nonzero Code fails the save, with the API's Msg shown to the
                            // user.
                            if (addResultInfo.Code != 0)
                            {
                                msg = addResultInfo.Msg;
                                return false;
                            }
                            result = true;
                            break;
                        }
                }
                // The brand is stored only after the remote registration succeeds, so a failed
                // registration leaves the stored brand unchanged.
                if (result)
                    settingRepository.Set(SystemSettingKey.TicketPrintBrand, obj, "云打印机品牌");
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return result;
        }
        private List<SettingComboBoxItemViewModel<string>.ComboBoxItem> GetPrintNames()
        {
            // Display text is localized, but Value stays the untranslated brand string. Save and
            // TicketPrintDetailNameValueChanged compare against that raw value, so the stored
            // brand does not depend on the UI language.
            return new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>()
            {
                new SettingComboBoxItemViewModel<string>.ComboBoxItem{DisplayText = "飞鹅打印机".Localize("PeltaLin.SystemModule"),Value = "飞鹅打印机"},
                new SettingComboBoxItemViewModel<string>.ComboBoxItem{DisplayText = "芯烨打印机".Localize("PeltaLin.SystemModule"),Value = "芯烨打印机"},
            };
        }
    }
}
