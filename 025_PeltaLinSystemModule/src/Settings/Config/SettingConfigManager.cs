/*
 * Builds the system settings tree by adding pages to args.SettingConfig, each filled with groups
 * through chained calls that set a localized title, a key, a sort value and a loading callback.
 * Which pages and groups appear depends on args.RequestIndustry, args.RequestSecondIndustry and
 * PosClientContext.IsChineseFood. Most groups are filled by constructing a view model with the
 * group, or with the page when that view model adds groups of its own, and many of them also
 * receive args. Nothing is registered when args.Function is set; after the last page, a
 * PeltaLinSystem is constructed with the same args.
 */
namespace PeltaLin.SystemModule.Settings.Config
{
    using PeltaLin.Domain;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.UIKit.Controls;
    using PeltaLin.UIKit.Controls.Setting;
    using PeltaLin.SystemModule.Settings.Config.TVSetting;
    using System.Windows;
    using System.Windows.Automation.Peers;

    /// <summary>
    /// Holds no state; its single static entry point reads everything it needs from the event args
    /// it is given.
    /// </summary>
    internal class SettingConfigManager
    {
        /// <summary>
        /// Runs once per settings-load event. Page sort values run 1, 2, 3, 4, 5, 6, 8 and 9 here;
        /// a page appears only if its industry or client check passes.
        /// </summary>
        internal static void Register(SystemSettingLoadEventArgs args)
        {
            // Only the full settings tree is built here. A request for one function entry skips
            // all of it; TVSettingConfigManager.RegisterTicketPrintSetting, for example, acts only
            // when Function equals SystemSettingFunctionEntry.TVSetting.
            if (!string.IsNullOrEmpty(args.Function))
            {
                return;
            }

            // 通用设置
            args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("通用设置", "PeltaLin.SystemModule"), "通用设置")
                .SetSort(1)
                .LoadGroups(page =>
                {
                    // 界面设置
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("界面设置", "PeltaLin.SystemModule"), "界面设置", true)
                        .SetSort(1)
                        .LoadItems(group =>
                        {
                            // The view model instance is not stored, so only what its constructor
                            // does with the group has any effect; the same holds for every
                            // discarded `new ...ViewModel(...)` below.
                            new ProductSettingGroupViewModel(group);
                        });

                    // 响应盲扫的行业
                    if (args.RequestIndustry == IndustryVersion.Retail || args.RequestIndustry == IndustryVersion.Supermarket ||
                        args.RequestIndustry == IndustryVersion.Catering || args.RequestIndustry == IndustryVersion.Pharmacy || args.RequestIndustry == IndustryVersion.Leisure ||
                        args.RequestIndustry == IndustryVersion.Baking ||
                        (args.RequestSecondIndustry != null && args.RequestSecondIndustry == SecondIndustryVersion.Leisure) 
                        || args.RequestIndustry == IndustryVersion.Laundry || PosClientContext.IsChineseFood)
                    {
                        // 盲扫设置 
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("盲扫设置", "PeltaLin.SystemModule"), "盲扫设置", true).SetSort(2)
                             .LoadItems(group =>
                             {
                                 // This group is reached for Retail, Supermarket, Catering,
                                 // Pharmacy, Leisure, Baking and Laundry, for a second industry of
                                 // Leisure, or on a Chinese-food client. For example, a Kiosk
                                 // request with no second industry on another client skips it, so
                                 // sort 2 is empty and 会员设置 follows 界面设置 directly.
                                 new BlindScanSettingGroupViewModel(group);
                             });
                    }

                    // 会员设置
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("会员设置", "PeltaLin.SystemModule"), "会员设置", true).SetSort(3)
                              .LoadItems(group =>
                              {
                                  // Unlike the interface and blind-scan groups, the member and
                                  // guide groups also receive args, so they can read the request's
                                  // industry data.
                                  new CustomerSettingGroupViewModel(args, group);
                              });

                    //导购设置
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("导购设置", "PeltaLin.SystemModule"), "导购设置", true).SetSort(4)
                              .LoadItems(group =>
                              {
                                  new GuiderSettingGroupViewModel(args, group);
                              });

                    // 单据设置
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("单据设置", "PeltaLin.SystemModule"), "单据设置", true).SetSort(5)
                              .LoadItems(group =>
                              {
                                  // Sort 6 is not set on any group in this page; the step that
                                  // follows passes the whole page, not a group, to
                                  // PromptSettingGroupViewModel, and 其他设置 then takes sort 7.
                                  new TicketSettingGroupViewModel(group);
                              });

                                      // 提示音设置
                           new PromptSettingGroupViewModel(page);

                    // 其他设置
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("其他设置", "PeltaLin.SystemModule"), "其他设置", true).SetSort(7)
                              .LoadItems(group =>
                              {
                                  new OtherSettingGroupViewModel(args, group);
                              });

                });

            //小票打印设置
            args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("小票打印设置", "PeltaLin.SystemModule"), "小票打印设置")
                .SetSort(2)
                .LoadGroups(page =>
                {                    
                    //连接设置
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("连接设置", "PeltaLin.SystemModule"), "连接设置", true)
                        .SetSort(1)
                        .LoadItems(group =>
                        {                            
                                 // The connection group gets args, while the print-parameter group
                                 // below gets only the group and a false flag.
                                 new TicketPrintSettingGroupViewModel(args, group);
                        });

                    //打印相关
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("打印相关", "PeltaLin.SystemModule"), "打印相关", true)
                    .SetSort(2)
                    .LoadItems(group =>
                    {
                          new TicketPrintForParameterSettingGroupViewModel(group,false);
                    });

                    // AddGroup takes a custom view type and a view model that is built right here
                    // with args, instead of a loading callback. Its title and key repeat the
                    // page's own, and sort 3 places it after the two default-style groups.
                    page.AddGroup<TicketPrintListSettingView, TicketPrintListSettingViewModel>(
                                    LocalizeExtensions.Localize("小票打印设置", "PeltaLin.SystemModule"),
                                    "小票打印设置",
                                    new TicketPrintListSettingViewModel(args))
                                    .SetSort(3);
                });

            // 厨打设置
            if (args.RequestIndustry == IndustryVersion.Kiosk || args.RequestIndustry == IndustryVersion.Catering ||
                args.RequestIndustry == IndustryVersion.Baking)
            {
                // The kitchen-print page exists only for Kiosk, Catering and Baking; Baking also
                // gets the separate piping-room page nested below.
                args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("厨打设置", "PeltaLin.SystemModule"), "厨打设置")
                    .SetSort(3)
                    .LoadGroups(page =>
                    {
                        if (args.RequestIndustry == IndustryVersion.Kiosk)
                        {
                            // Kiosk gets an extra 厨打设置 group ahead of the common one. SetSort is
                            // never called on it, so its position falls to the group's default
                            // sort. Note that its view model takes (group, args), the reverse of
                            // the order used elsewhere.
                            page.DefaultStyleGroup(LocalizeExtensions.Localize("厨打设置", "PeltaLin.SystemModule"), "厨打设置", false)
                               .LoadItems(group =>
                               {
                                   new HostKitchenPrintSettingViewModel(group, args);
                               });
                        }

                        // Every industry that reaches this page has this group at sort 1, followed
                        // by the printer-list group at sort 2.
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("厨打设置", "PeltaLin.SystemModule"), "厨打设置", false)
                           .SetSort(1)
                           .LoadItems(group =>
                           {
                               new KitchenPrintSettingViewModel(group, args);
                           });

                        page.AddGroup<KitchenPrintListSettingView, KitchenPrintListSettingViewModel>(
                                        LocalizeExtensions.Localize("厨打设置", "PeltaLin.SystemModule"),
                                        "厨打设置",
                                        new KitchenPrintListSettingViewModel(args))
                                        .SetSort(2);
                    });

                // 裱花间打印机设置
                if (args.RequestIndustry == IndustryVersion.Baking)
                {
                    // This page uses the single-argument DefaultStylePage with a raw title, so
                    // unlike the other pages its title is not passed through Localize. It is
                    // reachable only for Baking because it sits inside the kitchen-page check.
                    args.SettingConfig.DefaultStylePage("裱花间打印设置")
                        .SetSort(3)
                        .LoadGroups(page =>
                        {
                            // This AddGroup overload takes one title string and no separate key.
                            // The list view model is built right away with args.
                            page.AddGroup<Settings.Config.BiaoHuaJianKDSetting.BiaoHuaJianKdsView, Settings.Config.BiaoHuaJianKDSetting.BiaoHuaJianKDSPrintListSettingViewModel>(
                                            "裱花间打印设置",
                                             new BiaoHuaJianKDSetting.BiaoHuaJianKDSPrintListSettingViewModel(args))
                                            .SetSort(3);
                        });
                }
            }

            //标签价签设置
            args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("标签价签设置", "PeltaLin.SystemModule"), "标签价签设置")
                .SetSort(4)
                .LoadGroups(page =>
                {
                    //连接设置
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("连接设置", "PeltaLin.SystemModule"), "连接设置", true)
                        .SetSort(1)
                        .LoadItems(group =>
                        {
                            // The label page mirrors the receipt page: a connection group that
                            // gets args, then a print-parameter group that gets only the group.
                            new LabelPrintGroupViewModel(args, group);
                        });

                    //打印相关
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("打印相关", "PeltaLin.SystemModule"), "打印相关", true)
                    .SetSort(2)
                    .LoadItems(group =>
                    {
                            new LabelPrintForParamSettingGroupViewModel(group);
                    });
                });

            // TV设置
            if (args.RequestIndustry == IndustryVersion.Catering)
            {
                // Only Catering gets the TV page, and here DefaultStyleGroup is chained straight
                // onto the page instead of going through LoadGroups. TVSettingConfigManager builds
                // the same page and group for the TVSetting function entry, and adds an auto-start
                // KDS switch on top.
                args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("TV设置", "PeltaLin.SystemModule"), "TV设置")
                       .SetSort(5)
                       .DefaultStyleGroup(LocalizeExtensions.Localize("TV设置", "PeltaLin.SystemModule"), "TV设置", true)
                       .SetSort(1)
                    .LoadItems(group =>
                    {
                           new TVSettingGroupViewModel(group);
                    });
            }

            // Chinese-food clients get no AI page at all, even though the same client always
            // qualifies for the blind-scan group above.
            if (!PosClientContext.IsChineseFood)
            {
                //AI识别设置
                args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("AI识别设置", "PeltaLin.SystemModule"), "AI识别设置")
                    .SetSort(6)
                    .LoadGroups(page =>
                    {
                        // 生鲜设备[条码秤] 涉及AI识别条码使用
                        if (args.RequestIndustry == IndustryVersion.Supermarket ||
                            args.RequestIndustry == IndustryVersion.Catering ||
                            args.RequestIndustry == IndustryVersion.Baking)
                        {
                            // The AI device group is limited to Supermarket, Catering and Baking.
                            // The face-recognition group below is added whenever the AI page
                            // itself exists.
                            page.DefaultStyleGroup(LocalizeExtensions.Localize("AI识别设备设置", "PeltaLin.SystemModule"), "AI识别设备设置", true).SetSort(1)
                                .LoadItems(group =>
                                {
                                    new ProductAISettingGroupViewModel(args, group);
                                });
                        }
                        // 人脸识别
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("AI人脸识别设置", "PeltaLin.SystemModule"), "AI人脸识别设置", true).SetSort(2)
                            .LoadItems(group =>
                            {
                                new FaceAISettingGroupViewModel(args, group);
                            });
                    });


            }

            // Supermarket gets ScaleSettingGroups, which is given only args, not a page or a
            // group. The same industry is excluded from the 通讯秤 and barcode-scale groups further
            // down.
            if (args.RequestIndustry == IndustryVersion.Supermarket)
            {
                //新增电子秤
                new ScaleSettingGroups(args);
            }

            //副显与主分机
            args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("副屏与主分机", "PeltaLin.SystemModule"), "副屏与主分机")
                .SetSort(8)
                .LoadGroups(page =>
                {
                    // Both branches add the same three view models and differ only in sort values.
                    // Chinese-food clients put 主分机 first (1) and then 副屏 (2) and 客显 (3); all other
                    // clients use 副屏 1, 客显 2 and 主分机 3.
                    if (PosClientContext.IsChineseFood)
                    {
                        //副屏设置
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("副屏设置", "PeltaLin.SystemModule"), "副屏设置", true)
                        .SetSort(2)
                        .LoadItems(group =>
                        {
                            new ScreenGroupViewModel(args, group);
                        });

                        //客显设置
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("客显设置", "PeltaLin.SystemModule"), "客显设置", true)
                         .SetSort(3)
                         .LoadItems(group =>
                         {
                             new CusDisplayGroupViewModel(group);
                         });

                        //主分机设置
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("主分机", "PeltaLin.SystemModule"), "主分机", true)
                        .SetSort(1)
                        .LoadItems(group =>
                        {                            
                                 new MultipleHostSettingGroupViewModel(args, group);
                        });
                    }
                    else
                    {
                        //副屏设置
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("副屏设置", "PeltaLin.SystemModule"), "副屏设置", true)
                        .SetSort(1)
                        .LoadItems(group =>
                        {
                            new ScreenGroupViewModel(args, group);
                        });

                        //客显设置
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("客显设置", "PeltaLin.SystemModule"), "客显设置", true)
                         .SetSort(2)
                         .LoadItems(group =>
                         {
                             new CusDisplayGroupViewModel(group);
                         });

                        //主分机设置
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("主分机", "PeltaLin.SystemModule"), "主分机", true)
                        .SetSort(3)
                        .LoadItems(group =>
                        {
                                new MultipleHostSettingGroupViewModel(args, group);
                        });
                    }

                });


            //其他硬件设置
            args.SettingConfig.DefaultStylePage(LocalizeExtensions.Localize("其他硬件设置", "PeltaLin.SystemModule"), "其他硬件设置")
                .SetSort(9)
                .LoadGroups(page =>
                {
                    // The RFID basket group is Laundry-only. Its view model is built right away
                    // with the group title as its only argument.
                    if (args.RequestIndustry == IndustryVersion.Laundry)
                        page.AddGroup<SettingGroupControl, RFIDBasketGroupViewModel>(LocalizeExtensions.Localize("RFID识别", "PeltaLin.SystemModule"), "RFID识别", new RFIDBasketGroupViewModel("RFID识别"))
                        .SetSort(1);

                    //读卡器
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("读卡器", "PeltaLin.SystemModule"), "读卡器", true)
                        .SetSort(2)
                        .LoadItems(group =>
                        {
                            // The card-reader group is added for every industry.
                            new CardReaderGroupViewModel(args, group);
                        });

                    // 监控视频字符叠加
                    if (args.RequestIndustry == IndustryVersion.Supermarket)
                        page.AddGroup<SettingGroupControl, PosToMonitorGroupViewModel>(LocalizeExtensions.Localize("监控视频字符叠加", "PeltaLin.SystemModule"), "监控视频字符叠加", new PosToMonitorGroupViewModel("监控视频字符叠加", args))
                        .SetSort(3);

                    // Restaurant, Laundry and Supermarket are excluded, so for example a Retail
                    // request gets both the 通讯秤 group and whatever BarcodeScaleGroupViewModel adds
                    // to the page.
                    if (args.RequestIndustry != IndustryVersion.Restaurant && args.RequestIndustry != IndustryVersion.Laundry && args.RequestIndustry != IndustryVersion.Supermarket)
                    {
                        //通讯秤
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("通讯秤", "PeltaLin.SystemModule"), "通讯秤", true)
                      .SetSort(4)
                      .LoadItems(group =>
                      {
                          new ElectScaleGroupViewModel(group);
                      });

                        // This view model is given the page, not a group, so any groups it creates
                        // are its own, with sort values set outside this method.
                        new BarcodeScaleGroupViewModel(page, args);
                    }

                    // 电子价签
                    if (args.RequestIndustry != IndustryVersion.Leisure)
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("电子价签", "PeltaLin.SystemModule"), "电子价签", true)
                    .SetSort(5)
                    .LoadItems(group =>
                    {
                        // The brace-less if covers the whole chained statement down to LoadItems,
                        // so for Leisure the 电子价签 group is not created at all.
                        new ElectPriceTagGroupViewModel(group);
                    });

                    //RFID餐牌
                    if(args.RequestIndustry == IndustryVersion.Kiosk || args.RequestIndustry == IndustryVersion.Catering)
                        page.DefaultStyleGroup(LocalizeExtensions.Localize("RFID餐牌", "PeltaLin.SystemModule"), "RFID餐牌", true)
                    .SetSort(6)
                    .LoadItems(group =>
                    {
                        // The RFID meal-plate group is Kiosk- and Catering-only; as above, the if
                        // covers the full chain.
                        new RFIDMealPlateGroupViewModel(group);
                    });

                    //税务打印
                    page.DefaultStyleGroup(LocalizeExtensions.Localize("税务打印", "PeltaLin.SystemModule"), "税务打印", true)
                          .SetSort(7)
                          .LoadItems(group =>
                          {
                              // The tax-print group, the scan-gun and keyboard group and the
                              // barcode-scanner group are added for every industry.
                              new TaxPrintGroupViewModel(group);
                          });

                    //扫码枪和键盘
                    page.DefaultStyleGroup(LocalizeExtensions.Localize(SystemSettingGroupNameConstants.ScanGunAndKeyboard, "PeltaLin.SystemModule"), SystemSettingGroupNameConstants.ScanGunAndKeyboard, true)
                    .SetSort(8)
                    .LoadItems(group =>
                    {
                        // The group name comes from SystemSettingGroupNameConstants and is
                        // localized, with the same constant as the key.
                        new ExtDeviceSetting.KeyboardOrScanGunBindingViewModel(group);
                    });

                    //一维二维码扫描器配置
                    page.DefaultStyleGroup(SystemSettingGroupNameConstants.BarcodeScanner, true).SetSort(9).LoadItems(group =>
                    {
                        // This group uses the two-argument DefaultStyleGroup overload with the
                        // constant alone, so unlike its neighbours the name is not passed through
                        // Localize.
                        new BarcodeScanner.BarcodeScannerBindingViewModel(group);                        
                    });
                });

            // PeltaLinSystem is built last, after all the pages above are registered, and uses the
            // same args.
            new PeltaLinSystem(args);
        }
    }
}
