/*
 * Builds the customer-display (second screen) settings group by registering switches, combo boxes
 * and a folder row on the supplied group view model, each bound to a SystemSettingKey with a
 * default value. Most items pass the dual-screen switch to EnableBy, so that one switch gates
 * them. Change callbacks write the new value through ISystemSettingRepository and raise
 * CustomerDisplayModuleEvent with the same key, so the display side learns which setting moved.
 * All items are built from the constructor. The folder row creates its children through
 * LoadChildren and stores the text box in the directory field, which the folder dialog and the
 * save callback then read.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using PeltaLin.SystemModule.Settings.Config.CustomerDisplaySetting;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 客显设置组ViewModel
    /// </summary>
    public class ScreenGroupViewModel
    {
        /// <summary>
        /// 设置组实例
        /// </summary>
        private SystemSettingGroupViewModel groupViewModel;

        /// <summary>
        /// 设置控件初始化事件参数
        /// </summary>
        private SystemSettingLoadEventArgs args;

        /// <summary>
        /// Path text box of the image/video folder row; it is null until that row's LoadChildren
        /// callback runs, and is reassigned each time the callback runs again.
        /// </summary>
        private SettingTextBoxItemViewModel directory = null;

        // 是否第一次设置(防止初始化赋值触发事件)
        private bool isFirst = true;
        //由于目录展开后，重新创建了对象，不能直接通过systemSetting取值，而应该直接通过资源库来获取
        private ISystemSettingRepository systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>(null, false, null);
        /// <summary>
        /// 客显设置组构造函数
        /// </summary>
        /// <param name="args">设置控件初始化事件参数</param>
        /// <param name="groupViewModel">设置组实例</param>
        public ScreenGroupViewModel(SystemSettingLoadEventArgs args, SystemSettingGroupViewModel groupViewModel)
        {
            // Both fields are set before LoadSettingItems because the dual-screen callback reads
            // args when it parents its alert.
            this.groupViewModel = groupViewModel;
            this.args = args;
            LoadSettingItems(groupViewModel);
        }

        /// <summary>
        /// 创建客显设置控件
        /// </summary>
        /// <param name="groupViewModel">设置组ViewModel</param>
        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            // Dual-screen switch bound to SecondScreenMode with default false; the returned item
            // is passed to EnableBy by most of the rows below.
            var dual = SystemSettingLinq.DefaultResultBoolToIntHandler(
                 groupViewModel.AddSettingItem(LocalizeExtensions.Localize("开启双屏", "PeltaLin.SystemModule"), "开启双屏")
                                       .Switch(), SystemSettingKey.SecondScreenMode, false, "1");
            // The first call of this callback only clears isFirst and never alerts, whatever its
            // values; later calls alert only when the value really changed, e.g. a later true to
            // false shows the restart notice.
            dual.SetValueChangeCallBack((newValue, oldValue) =>
            {
                // The message controller is resolved on every call and given the window owner from
                // args, so the alert opens over the settings window.
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);
                messageController.SetOwner(args.GetWindowOwner());
                if (oldValue != newValue && !isFirst)
                    messageController.Alert(LocalizeExtensions.Localize("修改双屏启动项，重启后才能生效！", "PeltaLin.SystemModule"));
                if (isFirst)
                    isFirst = false;
            });


            // Layout mode combo bound to Sys_CustomDisplay_Layout_Mode with default 0, offering 0
            // (default layout) and 1 (cart plus member).
            var layoutModeCombobox = SystemSettingLinq.DefaultResultIntHandler(
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("副屏布局模式", "PeltaLin.SystemModule"), "副屏布局模式").EnableBy(dual)
                                        .ComboBox(() => new SettingComboBoxItemViewModel<int>.ComboBoxItem[]
            {
                new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = LocalizeExtensions.Localize("默认布局", "PeltaLin.SystemModule"), Value = 0} ,
                new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = LocalizeExtensions.Localize("购物车+会员", "PeltaLin.SystemModule"), Value = 1}
     
            }), SystemSettingKey.Sys_CustomDisplay_Layout_Mode, 0);
            // Saves the chosen number as its decimal string, e.g. 1 becomes "1", then raises the
            // display event with the same key.
            layoutModeCombobox.SetValueChangeCallBack((newValue, oldValue) =>
            {
                ISystemSettingRepository systemSettingBll = ObjectsContainer.GetObject<ISystemSettingRepository>();
                systemSettingBll.Set(SystemSettingKey.Sys_CustomDisplay_Layout_Mode, newValue.ToString(), "副屏布局模式");
                CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(SystemSettingKey.Sys_CustomDisplay_Layout_Mode));
            });

            // Member-info switch with no change callback of its own; it is bound only through the
            // handler and is enabled by the dual switch.
            SystemSettingLinq.DefaultResultBoolToIntHandler(
                 groupViewModel.AddSettingItem(LocalizeExtensions.Localize("副屏显示会员信息", "PeltaLin.SystemModule"), "副屏显示会员信息").EnableBy(dual)
                                       .Switch(), SystemSettingKey.CustomerDisplayIsShowCustomerInfo, false, "1");


            // Stays null when the branch below is skipped, which happens only for the wholesale
            // industry with the WholesaleIdustry_Pro second version; the weight callback checks it
            // for null.
            SettingSwitchItemViewModel fixShopcartIn = null;
            //批发运营三期的固定左侧购物栏的功能由平台控制，端不再进行配置
            if (PosClientContext.IndustryVersion != IndustryVersion.Industry_Wholesale || PosClientContext.SecondIndustryVersion != SecondIndustryVersion.WholesaleIdustry_Pro)
            {
                // Fixed-cart switch bound to FixShopcartInCustomerDisplay with default false.
                fixShopcartIn=SystemSettingLinq.DefaultResultBoolToIntHandler(
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("固定左侧购物区域", "PeltaLin.SystemModule"), "固定左侧购物区域")
                .EnableBy(dual)
                .Switch(), SystemSettingKey.FixShopcartInCustomerDisplay, false);
                fixShopcartIn.SetValueChangeCallBack(
                    (newValue, oldValue) =>
                    {
                        ISystemSettingRepository systemSettingBll = ObjectsContainer.GetObject<ISystemSettingRepository>();
                        // The bool is stored as "1" or "0" before the event is raised.
                        systemSettingBll.Set(SystemSettingKey.FixShopcartInCustomerDisplay, newValue ? "1" : "0", "固定客显左侧购物栏");
                        CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(SystemSettingKey.FixShopcartInCustomerDisplay));
                    });
            }
            // The weight-display row exists only for the wholesale industry, so it can appear
            // while fixShopcartIn is null (wholesale Pro).
            if (PosClientContext.IndustryVersion == IndustryVersion.Industry_Wholesale)
                SystemSettingLinq.DefaultResultBoolToIntHandler(
                    groupViewModel.AddSettingItem(LocalizeExtensions.Localize("副屏显示电子秤实时重量信息", "PeltaLin.SystemModule"), "副屏显示电子秤实时重量信息").EnableBy(dual)
                    .Switch(), SystemSettingKey.Sys_CustomDisplay_DisplayWeight, false).SetValueChangeCallBack((newValue, oldValue) =>
                {
                    // Turning weight display on also turns the fixed cart switch on if that switch
                    // exists and is off; turning it off leaves the cart switch untouched.
                    if (newValue && fixShopcartIn != null && !fixShopcartIn.Value)
                        fixShopcartIn.Value = true;
                    // Stored as "1" or "0" under Sys_CustomDisplay_DisplayWeight, followed by the
                    // display event for that key.
                    ISystemSettingRepository systemSettingBll = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    systemSettingBll.Set(SystemSettingKey.Sys_CustomDisplay_DisplayWeight, newValue ? "1" : "0", "副屏显示电子秤实时重量信息");
                    CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(SystemSettingKey.Sys_CustomDisplay_DisplayWeight));
                });
            //点餐版：广告播放（默认不启用）
            string startColumnName = LocalizeExtensions.Localize("点餐播放广告", "PeltaLin.SystemModule");
            // Only the visible label changes by industry (coffee, catering, supermarket, else the
            // default); the key and the second AddSettingItem argument stay the same.
            if (PosClientContext.IndustryVersion == IndustryVersion.Coffee)
                startColumnName = LocalizeExtensions.Localize("开单副屏广告", "PeltaLin.SystemModule");
            else if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
                startColumnName = LocalizeExtensions.Localize("下单播放广告", "PeltaLin.SystemModule");
            else if (PosClientContext.IndustryVersion == IndustryVersion.Supermarket)
                startColumnName = LocalizeExtensions.Localize("结算播放广告", "PeltaLin.SystemModule");

            // Ad switch bound to Sys_CustomDisplay_StartAd; its last argument depends on industry,
            // "1" for Supermarket and "0" for all others.
            var Start = SystemSettingLinq.DefaultResultBoolToIntHandler(
                    groupViewModel.AddSettingItem(startColumnName, "点餐播放广告").EnableBy(dual)
                    .Switch(), SystemSettingKey.Sys_CustomDisplay_StartAd, false, PosClientContext.IndustryVersion == IndustryVersion.Supermarket ? "1" : "0");

            // Ad fit style combo with values 1 to 4 and default 0; unlike the rows above it is not
            // passed to EnableBy with the dual switch.
            SystemSettingLinq.DefaultResultIntHandler(groupViewModel.AddSettingItem(LocalizeExtensions.Localize("广告播放样式", "PeltaLin.SystemModule"), "广告播放样式")
            .ComboBox(() => new SettingComboBoxItemViewModel<int>.ComboBoxItem[]{
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("按原图显示", "PeltaLin.SystemModule"), Value = 1 },
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("比例变化，填满区域（可能被拉伸）", "PeltaLin.SystemModule"), Value = 2 },
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("比例不变，填充区域（可能出现空白）", "PeltaLin.SystemModule"), Value = 3 },
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("比例不变，填充区域（可能被裁剪）", "PeltaLin.SystemModule"), Value = 4 }
            }), SystemSettingKey.Sys_CustomDisplay_AdvertisingMode, 0).SetValueChangeCallBack(
                (newValue, oldValue) =>
                {
                    // Saved with an empty description, then the display event is raised for
                    // Sys_CustomDisplay_AdvertisingMode.
                    ISystemSettingRepository systemSettingBll = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    systemSettingBll.Set(SystemSettingKey.Sys_CustomDisplay_AdvertisingMode, newValue.ToString(), "");
                    CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(SystemSettingKey.Sys_CustomDisplay_AdvertisingMode));
                }
            );


            //广告播放等待时间
            var combobox = SystemSettingLinq.DefaultResultIntHandler(groupViewModel.AddSettingItem(LocalizeExtensions.Localize("播放等待时间", "PeltaLin.SystemModule"), "播放等待时间").ComboBox(() => new SettingComboBoxItemViewModel<int>.ComboBoxItem[]{
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("1秒", "PeltaLin.SystemModule"), Value = 1},
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("5秒", "PeltaLin.SystemModule"), Value = 5},
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("10秒", "PeltaLin.SystemModule"), Value = 10}}),
                SystemSettingKey.Sys_CustomDisplay_WaitingTime, 5);


            //图片更换时长
            var imagePlayingTime = SystemSettingLinq.DefaultResultIntHandler(groupViewModel.AddSettingItem(LocalizeExtensions.Localize("图片切换时间", "PeltaLin.SystemModule"), "图片切换时间").ComboBox(() => new SettingComboBoxItemViewModel<int>.ComboBoxItem[]{
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("2秒", "PeltaLin.SystemModule"), Value = 2},
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("5秒", "PeltaLin.SystemModule"), Value = 5},
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("10秒", "PeltaLin.SystemModule"), Value = 10},
                new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = LocalizeExtensions.Localize("15秒", "PeltaLin.SystemModule"), Value = 15}
            }), SystemSettingKey.Sys_CustomDisplay_Image_PlayingTime, 5);
            // This combo uses a save callback rather than a value-change callback; it writes the
            // seconds as a string, raises the display event, and always accepts the save with an
            // empty message.
            imagePlayingTime.SetSaveChangeCallBack((int time, out string msg) =>
            {
                ISystemSettingRepository systemSettingBll = ObjectsContainer.GetObject<ISystemSettingRepository>();
                systemSettingBll.Set(SystemSettingKey.Sys_CustomDisplay_Image_PlayingTime, time.ToString(), "");
                CustomerDisplayModuleEvent.Current.RaiseEvent(new CustomerDisplayModuleArgs(SystemSettingKey.Sys_CustomDisplay_Image_PlayingTime));
                msg = "";
                return true;
            });




            {
                // Folder row enabled by the dual switch; its children are built inside
                // LoadChildren, which also assigns the directory field.
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("图片/视频文件", "PeltaLin.SystemModule"), "图片/视频文件").EnableBy(dual).LoadChildren((item) =>
                {
                    // The initial text is read from the repository, not from a cached setting
                    // object, matching the note on systemSettingRepository.
                    directory = item.TextBox(() => systemSettingRepository.GetValue(SystemSettingKey.advImageDirectory, ""));
                    // Edits typed into the box are persisted and reported by ValueSaveChange.
                    directory.SetSaveChangeCallBack(ValueSaveChange);
                    // The button opens SetVideoImageDirectory, which depends on directory having
                    // been assigned by the line above.
                    item.Button(LocalizeExtensions.Localize("选择目录", "PeltaLin.SystemModule"), SetVideoImageDirectory);
                   
                });
            }
            // Attaches the customer-display remark below the group's items.
            groupViewModel.Remark(new CusDisplaySettingRemark());

        }

        /// <summary>
        /// 选择图片目录的文件夹控件
        /// </summary>
        /// <param name="obj"></param>
        private void SetVideoImageDirectory(SystemSettingItemViewModel obj)
        {
            // The dialog is disposed by the using block whether or not a folder was picked.
            using (var fbDlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbDlg.ShowNewFolderButton = false;
                // Opens at the path currently in the text box.
                fbDlg.SelectedPath = directory.Value;
                fbDlg.Description = LocalizeExtensions.Localize("请选择需要播放的广告图片/视频所在的文件夹", "PeltaLin.SystemModule");
                // Only OK changes anything; cancelling leaves both the text box and the stored
                // setting as they were.
                if (System.Windows.Forms.DialogResult.OK == fbDlg.ShowDialog())
                {
                    // The picked path goes into the text box and straight into the repository,
                    // without passing through ValueSaveChange, so no data report is sent on this
                    // path.
                    directory.Value = fbDlg.SelectedPath;
                    ISystemSettingRepository systemSettingBll = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    systemSettingBll.Set(SystemSettingKey.advImageDirectory, directory.Value, "副屏图片/视频路径");
                }
            }
        }


        /// <summary>
        /// 保存变动
        /// </summary>
        /// <param name="obj">图片/视频文件夹路径</param>
        /// <returns>是否成功保存变动</returns>
        private bool ValueSaveChange(string obj, out string msg)
        {
            // Sets msg first because it is an out parameter; it stays empty since this callback
            // never rejects a value.
            msg = string.Empty;
            // The stored value is read fresh from the repository and trimmed before comparing.
            var currentValue = systemSettingRepository.GetValue(SystemSettingKey.advImageDirectory, "").Trim();
            var tmpValue = obj.Trim();
            // A report is sent only when the trimmed values differ, e.g. stored "D:\Ads" and input
            // " D:\Ads " compare equal and send nothing.
            if (tmpValue != currentValue)
            {
                // The report text has the form systemsetting.advImageDirectory=<path>, using the
                // untrimmed input.
                var infoContent = string.Format("systemsetting.{0}={1}", SystemSettingKey.advImageDirectory.ToString(), obj);
                PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_SYSTEM_SETTING_OPERATE_INFO, infoContent);
            }
            // The untrimmed input is always saved, even when nothing was reported, so in the
            // example above " D:\Ads " is written with its spaces.
            systemSettingRepository.Set(SystemSettingKey.advImageDirectory, obj, "副屏图片/视频文件夹路径");
            // Always reports success to the text box.
            return true;
        }
    }
}
