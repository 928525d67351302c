/*
 * Builds the product section of the system settings screen. The constructor passes the group view
 * model to LoadSettingItems, which adds switches and combo boxes to it in statement order. It
 * picks which items to add from PosClientContext: the industry version, the second industry
 * version, IsChineseFood, the current main view type and the application edition. Most items get a
 * DefaultResult handler that ties them to a SystemSettingKey with a default; one search item uses
 * a UserConfigKeys entry instead. The private helpers supply option lists when a combo box asks
 * for them, or add industry-specific items at fixed points in the sequence.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using PeltaLin.UIKit.Util;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.SystemModule.Settings
{
    /// <summary>
    /// Holds no fields and exposes no members beyond the constructor. Its only effect is the items
    /// it adds to the group view model it is given.
    /// </summary>
    internal class ProductSettingGroupViewModel
    {
        /// <summary>
        /// Fills the group as soon as the instance is created, so callers need nothing but the
        /// constructor. The group must be non-null, because LoadSettingItems calls it directly.
        /// </summary>
        public ProductSettingGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            LoadSettingItems(groupViewModel);
        }

        /// <summary>
        /// Runs one conditional block after another, with no early return. A context can match
        /// several blocks; Chain with the Retail second version, for example, adds the style,
        /// tag-group and detail items. The order of the blocks below is the order in which items
        /// are added.
        /// </summary>
        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            // Resolved before any branch runs, even though only the forced-tare save callback in
            // the scale section uses it. That lambda captures this local.
            var settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

            // The main UI style picker appears only for Chain, Unknow and GeneralMerchandise.
            // GetMainStyles supplies its options, and the stored value falls back to "Retail".
            if (PosClientContext.IndustryVersion == IndustryVersion.Chain
                        || PosClientContext.IndustryVersion == IndustryVersion.Unknow
                        || PosClientContext.IndustryVersion == IndustryVersion.GeneralMerchandise)
            {
                groupViewModel.AddSettingItem("主界面风格".Localize(), "主界面风格")
                   .LoadChildren(item => item.ComboBox(() => "", GetMainStyles)
                   .DefaultResultStringHandler(SystemSettingKey.MainUIStyleShown, defaultResult: "Retail")); 
            }
            // Stocktaking gets a separate style picker with the same two values, "Catering" and
            // "Retail". It is stored under TraditionalTakingStyle rather than MainUIStyleShown.
            if (PosClientContext.IndustryVersion == IndustryVersion.Stocktaking)
            {
                groupViewModel.AddSettingItem("传统盘点样式".Localize(), "传统盘点样式")
                      .LoadChildren(item => item.ComboBox(() => "", GetStocktakingStyles)
                       .DefaultResultStringHandler(SystemSettingKey.TraditionalTakingStyle, defaultResult: "Retail"));
            }

            // Only Chain with the Retail second version can load sales categories by product tag
            // group. Even then, a user config check on ProductTagGroupIsVisible can suppress it.
            if (PosClientContext.IndustryVersion == IndustryVersion.Chain &&
                PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Retail)
            {
                var userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
                // The item is added unless EqualsValue reports that ProductTagGroupIsVisible
                // equals "0". Any other stored value leaves the item in.
                if (!userConfigRepository.EqualsValue(UserConfigKeys.ProductTagGroupIsVisible, "0", true))
                {                    
                    // The combo box holds long tag-group uids from GetProductTagGroups, so it uses
                    // the long handler rather than a string one.
                    groupViewModel.AddSettingItem("按商品标签组加载销售分类".Localize(), "按商品标签组加载销售分类")
                                 .LoadChildren(item => item.ComboBox<long>(GetProductTagGroups)
                                 .DefaultResultLongHandler(SystemSettingKey.SalesCategoriesByProductTagGroup, 10007));
                }
            }

            // Merge-items switch, added for every industry, with its stored value defaulting to
            // on.
            groupViewModel.AddSettingItem("是否合并商品".Localize(), "是否合并商品")
                    .Remark("（该设置项已迁移至云后台，云后台已设置则以云后台为准）".Localize())
                    .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.MergeOrderItem, defaultResult: true);


            // Also added unconditionally. Only defaultValue "1" is passed here, unlike the
            // neighbouring switches, which also pass defaultResult.
            groupViewModel.AddSettingItem("在主页显示新增商品按钮".Localize(), "在主页显示新增商品按钮")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.DisplayAddProduct, defaultValue: "1");

            // The product number display on the main UI is limited to Unknow, Retail and
            // GeneralMerchandise.
            if (PosClientContext.IndustryVersion == IndustryVersion.Unknow
                        || PosClientContext.IndustryVersion == IndustryVersion.Retail
                        || PosClientContext.IndustryVersion == IndustryVersion.GeneralMerchandise)
            {
                groupViewModel.AddSettingItem("主界面显示货号".Localize(), "主界面显示货号")
                    .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.DisplayProductNoInMain, false, "1");
            }

            // The stock display switch exists only for Stocktaking and defaults to "0".
            if (PosClientContext.IndustryVersion == IndustryVersion.Stocktaking)
            {
                groupViewModel.AddSettingItem("在主页显示商品库存".Localize(), "在主页显示商品库存")
                     .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.DisplayProductStock, false, "0"); ;
            }

            // The selected-product image switch covers Unknow, Retail, GeneralMerchandise and
            // Chain, so Retail and Chain both get it here.
            if (PosClientContext.IndustryVersion == IndustryVersion.Unknow
                         || PosClientContext.IndustryVersion == IndustryVersion.Retail
                         || PosClientContext.IndustryVersion == IndustryVersion.GeneralMerchandise
                         || PosClientContext.IndustryVersion == IndustryVersion.Chain)
            {
                groupViewModel.AddSettingItem("在主页显示选中商品图片".Localize(), "在主页显示选中商品图片")
                    .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.DisplaySelectedProductImage, false, "0"); ;
            }
           
            // The last-receipt info switch is offered for Unknow, Chain and GeneralMerchandise but
            // not for Retail.
            if (PosClientContext.IndustryVersion == IndustryVersion.Unknow
                        || PosClientContext.IndustryVersion == IndustryVersion.Chain
                        || PosClientContext.IndustryVersion == IndustryVersion.GeneralMerchandise)
            {
                groupViewModel.AddSettingItem("主界面显示上单信息".Localize(), "主界面显示上单信息")
                         .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.ShowLastReceiptInfoInMainUI, false, "0");
            }

            // The master switch for product search is added for every industry, with default value
            // "1".
            groupViewModel.AddSettingItem("开启商品搜索".Localize(), "开启商品搜索")
                     .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsProductSearchEnable, false, "1");

            #region 商品搜索模式

            // The search-mode section is skipped for Unknow, Retail, Stocktaking, Chinese food and
            // the Restaurant_Lunchbox second version. Catering, for example, passes all five
            // tests.
            if (PosClientContext.IndustryVersion != IndustryVersion.Unknow
                        && PosClientContext.IndustryVersion != IndustryVersion.Retail
                        && !PosClientContext.IsChineseFood
                        && PosClientContext.IndustryVersion != IndustryVersion.Stocktaking
                        && PosClientContext.SecondIndustryVersion != SecondIndustryVersion.Restaurant_Lunchbox)
            {
                // The mode combo stores "0", "1" or "2" under ProductSearchMode, defaulting to
                // "0". The local is kept because the precision rows and the Catering barcode
                // switch below read its Value or subscribe to it for visibility, so it must be
                // created first.
                var cbProductSearchMode = groupViewModel.AddSettingItem(SystemSettingItemConstants.ProductSearchMode).CaptionExtend(new HelpIcon("模糊搜索：当仅有一个商品的条码/拼音码/品名完全匹配搜索关键词的时，则将此商品加入购物车；否则会将所有匹配的商品弹窗，需进行手动选择需要加入购物车的商品。\r\n\r\n仅精确搜索：当仅有一个商品的条码/拼音码/品名完全匹配搜索关键词的时，则将此商品加入购物车；否则会提示搜索失败。".Localize()))
                   .ComboBox<string>(() =>
                   {
                       return new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>()
                     {
                         new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "模糊搜索（默认）".Localize(), Value = "0"  },
                         new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "仅精确搜索".Localize(), Value = "1" },
                         new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "精确搜索+模糊搜索".Localize(), Value = "2" }

                     };
                   }).DefaultResultStringHandler(SystemSettingKey.ProductSearchMode, "0");
                // Builds five checkbox rows: pinyin, mnemonic code, barcode, product name and
                // product number. The first two also carry a mode combo. All five are wired to one
                // shared check that at least one stays ticked.
                groupViewModel.AddSettingItem(SystemSettingItemConstants.ProductSearchPrecisionOptions)
                    .SetVertical()
                    .LoadChildren(item =>
                    {
                        // These locals are declared outside the row lambdas so the visibility
                        // lambdas and the shared check at the end can reach every checkbox. They
                        // are assigned only inside the LoadChildren callbacks.
                        SettingCheckBoxItemViewModel pinyin = null;
                        SettingCheckBoxItemViewModel mnemonicCode = null;

                        SettingCheckBoxItemViewModel barcode = null;
                        SettingCheckBoxItemViewModel productName = null;
                        SettingCheckBoxItemViewModel productNo = null;

                        item.Row().LoadChildren(row =>
                        {
                            pinyin = row.CheckBox("拼音码".Localize()).DefaultResultBoolToIntHandler(SystemSettingKey.ProductSearchIsPinyin, defaultResult: false, defaultValue: "1");

                            // The per-field mode combo is stored under ProductSearchIsPinyinMode,
                            // defaulting to "0".
                            var pinyinMode = row.ComboBox<string>(() =>
                                                {
                                                    return new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>()
                                                    {
                                                        new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "模糊搜索".Localize(), Value = "0" },
                                                        new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "精确搜索".Localize(), Value = "1" }
                                                    };
                                                })
                                                .VisibleBy(pinyin, value => value && cbProductSearchMode.Value == "2")
                                                .VisibleBy(cbProductSearchMode, data => pinyin.Value && data == "2")
                                                .DefaultResultStringHandler(SystemSettingKey.ProductSearchIsPinyinMode, "0");
                        });

                        item.Row().LoadChildren(row =>
                        {
                            mnemonicCode = row.CheckBox("助记码".Localize()).DefaultResultBoolToIntHandler(SystemSettingKey.ProductSearchIsMnemonicCode, defaultResult: false, defaultValue: "1");

                            // Same pattern as the pinyin row: a mode combo under
                            // ProductSearchIsMnemonicCodeMode that is visible only while the
                            // checkbox is ticked and the search mode is "2".
                            var mnemonicCodeMode = row.ComboBox<string>(() =>
                                                        {
                                                            return new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>()
                                                            {
                                                                new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "模糊搜索".Localize(), Value = "0" },
                                                                new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "精确搜索".Localize(), Value = "1" }
                                                            };
                                                        })
                                                        .VisibleBy(mnemonicCode, value => value && cbProductSearchMode.Value == "2")
                                                        .VisibleBy(cbProductSearchMode, data => mnemonicCode.Value && data == "2")
                                                        .DefaultResultStringHandler(SystemSettingKey.ProductSearchIsMnemonicCodeMode, "0");
                        });

                        // Barcode, product name and product number are plain checkboxes, each
                        // saved as "1" when ticked, with no per-field mode.
                        item.Row().LoadChildren(row =>
                        {
                            barcode = row.CheckBox("条码".Localize()).DefaultResultBoolToIntHandler(SystemSettingKey.ProductSearchIsBarcode, defaultResult: false, defaultValue: "1");
                        });

                        item.Row().LoadChildren(row =>
                        {
                            productName = row.CheckBox("品名".Localize()).DefaultResultBoolToIntHandler(SystemSettingKey.ProductSearchIsPName, defaultResult: false, defaultValue: "1");
                        });

                        item.Row().LoadChildren(row =>
                        {
                            productNo = row.CheckBox("货号".Localize()).DefaultResultBoolToIntHandler(SystemSettingKey.ProductSearchIsSku, defaultResult: false, defaultValue: "1");
                        });

                        // The shared guard. After a change, if all five checkboxes are unticked,
                        // it queues an alert through PeltalinApplication.BeginInvoke and ticks
                        // barcode again. Unticking the last remaining box, say product name,
                        // therefore ends with barcode ticked. Both parameters are ignored; only
                        // the current Values matter.
                        System.Action<bool, bool> o = (obj, old) =>
                        {
                            if (!barcode.Value && !pinyin.Value && !productName.Value && !productNo.Value && !mnemonicCode.Value)
                            {
                                PeltalinApplication.BeginInvoke(() =>
                                {
                                    var message = InstanceFactory.Current.GetInstance<IMessageController>();
                                    message.Alert("至少选择一项".Localize());
                                    // Barcode is the box forced back on, whichever box was
                                    // unticked last.
                                    barcode.Value = true;
                                });
                            }
                        };

                        // These registrations dereference all five locals, so they depend on each
                        // row lambda above having already run. If LoadChildren deferred them, the
                        // locals would still be null here.
                        barcode.SetValueChangeForControlCallBack(o);
                        pinyin.SetValueChangeForControlCallBack(o);
                        productName.SetValueChangeForControlCallBack(o);
                        productNo.SetValueChangeForControlCallBack(o);
                        mnemonicCode.SetValueChangeForControlCallBack(o);

                    });


                // The not-found behaviour combo has two options, stored as "0" and "1" under
                // ProductSearchNotFoundMessageMode, defaulting to "0".
                groupViewModel.AddSettingItem(SystemSettingItemConstants.ProductSearchNotFoundMessageMode)
                              .ComboBox<string>(() =>
                              {
                                  return new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>()
                                  {
                                      new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "弹窗提示并可新增商品".Localize(), Value = "0"  },
                                      new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "3秒自动关闭提示并可继续搜索".Localize(), Value = "1" },
                                  };
                              })
                              .DefaultResultStringHandler(SystemSettingKey.ProductSearchNotFoundMessageMode, "0");

                // Only Catering gets the exact-barcode auto-pick switch. It is shown only while
                // the search mode is "0" or "2", the modes that include fuzzy search. It is saved
                // to user config, not system settings.
                if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
                {
                    groupViewModel.AddSettingItem(SystemSettingItemConstants.ProductSearchFuzzyBarcodePrecision)
                            .CaptionExtend(new HelpIcon("模糊搜索出多个结果时，如果开启则自动选中条码完整匹配的商品（如输入123，条码或者扩展条码为123），否则由用户选择！".Localize()))
                            .VisibilityBy(cbProductSearchMode, key => key == "0" || key == "2")
                            .Switch().DefaultUserConfigResultBoolToIntHandler(UserConfigKeys.ProductSearchFuzzyBarcodePrecision, defaultResult: true);
                }
            }

            #endregion

            // The image-click detail switch is excluded for Retail, Chinese food, Stocktaking,
            // Restaurant_Lunchbox and Chain. Unknow is not excluded here, unlike in the
            // search-mode section.
            if (PosClientContext.IndustryVersion != IndustryVersion.Retail 
                && !PosClientContext.IsChineseFood 
                && PosClientContext.IndustryVersion != IndustryVersion.Stocktaking
                && PosClientContext.SecondIndustryVersion != SecondIndustryVersion.Restaurant_Lunchbox
                && PosClientContext.IndustryVersion != IndustryVersion.Chain
                )
            {
                groupViewModel.AddSettingItem("主界面点击商品图片是否显示详情".Localize(), "主界面点击商品图片是否显示详情")
                    .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.ShowDetailForProductIamge, false, "1");

            }

            // The scale section runs for GeneralMerchandise, Catering, Chinese food or the
            // Restaurant_Lunchbox second version.
            if (PosClientContext.IndustryVersion == IndustryVersion.GeneralMerchandise
                        || PosClientContext.IndustryVersion == IndustryVersion.Catering
                        || PosClientContext.IsChineseFood
                        || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Restaurant_Lunchbox)
            {

                #region 电子秤

                // The same text serves as the item's caption. For Chinese food it is replaced by
                // the variant without the re-login note.
                string _hintMessage = "主界面是否显示称重模块（重新登陆后生效）".Localize();

                if (PosClientContext.IsChineseFood)
                {
                    _hintMessage = "主界面是否显示称重模块".Localize();
                }

                //1,开启电子秤功能开关
                var electronicScalePanel = groupViewModel
                                            .AddSettingItem(_hintMessage)
                                            .Switch(() =>
                                            {
                                                return false;
                                            })
                                            .DefaultResultBoolToIntHandler(SystemSettingKey.ElectronicScale_ShowScale, defaultResult: false,
                         defaultValue: PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Restaurant_Lunchbox ? "1" : "");


                //2,电子秤统一去皮
                groupViewModel.AddSettingItem("点单前强制校验去皮".Localize())
                              .CaptionExtend(new HelpIcon("开启后，员工每次登录POS，在首次销售称重商品前，必须使用秤具执行去皮操作，否则无法点单。".Localize()))
                              .VisibilityBy(electronicScalePanel, key => key)
                                .Switch(() =>
                                {
                                    return false;
                                })
                              .DefaultResultBoolToIntHandler(SystemSettingKey.ElectronicScale_ForcedZero, defaultResult: false)
                              .SetSaveChangeCallBack((bool obj, out string msg) =>
                              {
                                  msg = string.Empty;

                                  // Saves "1" only when this switch and the scale switch are both
                                  // on. For example, obj true with the scale switch off stores
                                  // "0".
                                  string value = obj && electronicScalePanel.Value ? "1" : "0";

                                  settingRepository.Set(SystemSettingKey.ElectronicScale_ForcedZero, value, "");

                                  return true;
                              });

                #endregion

            }

            // Catering-only items: image download and an edit-mode picker. The Chinese food and
            // Stocktaking block further down writes the same ProductEditMode key.
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
            {
                groupViewModel.AddSettingItem("下载商品图片".Localize(), "下载商品图片")
                  .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.ShowImage, defaultValue: PosClientContextWelvebex.Enabled ? "0" : "1");

                groupViewModel.AddSettingItem("商品编辑模式".Localize(), "商品编辑模式")
                     .ComboBox<string>(() =>
                     {
                         return new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>()
                           {
                             new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "点选".Localize(), Value = "点选".Localize()  },
                             new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "列表".Localize(), Value = "列表".Localize() }
                           };
                     })
                     .DefaultResultStringHandler(SystemSettingKey.ProductEditMode, !(!PosClientContextWelvebex.Enabled && PosClientContext.IndustryVersion != IndustryVersion.Catering) ? "点选".Localize() : "列表".Localize());
            }

            // The display-mode picker is hidden for Retail, GeneralMerchandise and the ChineseFood
            // industry version. Note this tests IndustryVersion, not the IsChineseFood flag used
            // elsewhere.
            if (PosClientContext.IndustryVersion != IndustryVersion.Retail
                       && PosClientContext.IndustryVersion != IndustryVersion.GeneralMerchandise
                       && PosClientContext.IndustryVersion != IndustryVersion.ChineseFood)
            {
                groupViewModel.AddSettingItem("商品显示模式".Localize(), "商品显示模式")
                      .ComboBox<string>(() =>
                      {
                          // Values "0" to "3" are always offered. Any non-Tally industry adds "4";
                          // Chain and Unknow add "5" and "7"; a matching ApplicationEdition adds
                          // "6". Chain thus sees 0, 1, 2, 3, 4, 5 and 7.
                          var list = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>()
                          {
                              new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "小图小字体".Localize(), Value = "0"  },
                              new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "中图小字体".Localize(), Value = "1" },
                              new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "大图小字体".Localize(), Value = "2"  },
                              new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "小图大字体".Localize(), Value = "3"  },
                          };

                          if (PosClientContext.IndustryVersion != IndustryVersion.Tally)
                          {
                              list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "中图大字体".Localize(), Value = "4" });
                          }

                          if (PosClientContext.IndustryVersion == IndustryVersion.Chain
                              || PosClientContext.IndustryVersion == IndustryVersion.Unknow)
                          {
                              list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "无图".Localize(), Value = "5" });
                              list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "无图大字体".Localize(), Value = "7" });
                          }

                          if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
                              list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "无图小尺寸".Localize(), Value = "6" });

                          return list;
                      })
                      .DefaultResultStringHandler(SystemSettingKey.MainUIStyle, defaultResult: "1");
            }

            //菜单模式
            if (PosClientContext.IndustryVersion == IndustryVersion.Chain)
            {
                groupViewModel.AddSettingItem("菜单模式字号".Localize(), "菜单模式字号")
                    .ComboBox<string>(() =>
                    {
                        var list = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();

                        list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "默认".Localize(), Value = "0" });
                        list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "大号".Localize(), Value = "1" });

                        return list;
                    })
                    .DefaultResultStringHandler(SystemSettingKey.PublicMainFontSize, "0");
            }

            // The tap-to-open-detail option requires one of three contexts: Chain in
            // ScanCodeModel, Catering, or Stocktaking with Restaurant_Lunchbox.
            if ((PosClientContext.IndustryVersion == IndustryVersion.Chain && PosClientContext.CurrentMainViewType == MainViewType.ScanCodeModel)
                || PosClientContext.IndustryVersion == IndustryVersion.Catering
                || (PosClientContext.IndustryVersion == IndustryVersion.Stocktaking && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Restaurant_Lunchbox))
            {
                groupViewModel.AddSettingItem("点选商品设置".Localize(), "点选商品设置")
                    .ComboBox<string>(() =>
                    {
                        var list = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                        list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "系统默认".Localize(), Value = "0" });
                        list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "称重商品，点击任何区域打开详情；其他商品按默认".Localize(), Value = "1" });
                        list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "所有商品，点击任何区域打开商品详情".Localize(), Value = "2" });
                        return list;
                    })
                    .DefaultResultStringHandler(SystemSettingKey.PublicOpenDetailOption, "0");
            }

            // The detail style is offered to Chain and to Stocktaking with Restaurant_Lunchbox,
            // and defaults to "1", the simplified view.
            if (PosClientContext.IndustryVersion == IndustryVersion.Chain
                || (PosClientContext.IndustryVersion == IndustryVersion.Stocktaking && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Restaurant_Lunchbox))
            {
                groupViewModel.AddSettingItem("商品详情样式".Localize(), "商品详情样式")
                            .ComboBox<string>(() =>
                            {
                                var list = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                                list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "默认商品详情(全部显示)".Localize(), Value = "0" });
                                list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "简化商品详情(不显示规格/口味/导购)".Localize(), Value = "1" });
                                return list;
                            })
                            .DefaultResultStringHandler(SystemSettingKey.PublicIsDetailStyle, defaultResult: "1");
            }

            // The order-total switch in product details is Chain-only, defaulting to "0".
            if (PosClientContext.IndustryVersion == IndustryVersion.Chain)
            {
                groupViewModel.AddSettingItem("商品详情显示整单总计".Localize(), "商品详情显示整单总计")
                               .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.PublicHasDetailShowTotallAmount, defaultResult: false, defaultValue: "0");
            }

            // The Chinese food items go here, so they are added before the edit-mode and coupon
            // items below.
            if (PosClientContext.IsChineseFood)
            {
                this.AddSystemSettingForChineseFood(groupViewModel);
            }

            // Same ProductEditMode key as the Catering block, with the options in the opposite
            // order. Here the default is the localized "列表" rather than "点选".
            if (PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.Stocktaking)
            {
                groupViewModel.AddSettingItem("商品编辑模式".Localize(), "商品编辑模式")
                     .ComboBox<string>(() =>
                     {
                         var list = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                         list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "列表".Localize(), Value = "列表".Localize() });
                         list.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "点选".Localize(), Value = "点选".Localize() });
                         return list;
                     })
                     .DefaultResultStringHandler(SystemSettingKey.ProductEditMode, defaultResult: "列表".Localize());
            }

            // The coupon quantity items and the wait-to-call switch are shared by Catering and
            // Chinese food.
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IsChineseFood)
            {
                //券扫码下单手动选择数量
                groupViewModel.AddSettingItem("券扫码下单手动选择数量".Localize(), "券扫码下单手动选择数量")
                              .Remark("券扫码下单时，如果此券码可核销的商品/套餐数量大于1时，则手动选择本次需核销的数量".Localize())
                              .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.CouponChooseQuantity, defaultResult: false);

                groupViewModel.AddSettingItem("券扫码下单默认张数".Localize(), "券扫码下单默认张数")
                               .ComboBox<string>(() =>
                               {
                                   return new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>()
                                     {
                                         new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "1张".Localize(), Value = "0" },
                                         new SettingComboBoxItemViewModel<string>.ComboBoxItem(){ DisplayText = "最大可用张数".Localize(), Value = "1" },
                                     };
                               })
                               .DefaultResultStringHandler(SystemSettingKey.CouponScanOrderCopies, "1");

                //下单后等叫
                groupViewModel.AddSettingItem("下单后等叫".Localize(), "下单后等叫")
                              .Remark("桌台落单后，是否允许将叫起的菜品再改为等叫".Localize())
                              .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsItemTakeAfterOrdering, defaultResult: false, defaultValue: "1");
            }

            // Sold-out handling for Stocktaking: a three-way display combo, defaulting to "0",
            // plus a switch that hides sold-out products from the list.
            if (PosClientContext.IndustryVersion == IndustryVersion.Stocktaking)
            {
                groupViewModel.AddSettingItem("商品沽清数量售罄时".Localize(), "商品沽清数量售罄时")
                               .ComboBox<string>(() =>
                               {
                                   var data = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();

                                   data.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "显示售罄标识".Localize(), Value = "0" });
                                   data.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "显示售罄标识并排序到最后".Localize(), Value = "1" });
                                   data.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "隐藏商品".Localize(), Value = "2" });

                                   return data;
                               })
                               .DefaultResultStringHandler(SystemSettingKey.SoldOutQuantityShownMode, "0");

                groupViewModel.AddSettingItem("商品销售售罄时".Localize(), "商品销售售罄时")
                              .Remark("关闭时显示售罄标识，开启后售罄商品将不展示在列表中".Localize())
                              .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsProductSellOutShownMode, defaultResult: false);
            }

            // The Catering extras are added last, after every other item in the group.
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
            {
                this.AddSystemSettingForCatering(groupViewModel);
            }
        }

        /// <summary>
        /// 添加饭店专属系统设置
        /// </summary>
        /// <param name="groupViewModel"></param>
        private void AddSystemSettingForChineseFood(SystemSettingGroupViewModel groupViewModel)
        {
            if (groupViewModel == null) return;
            //一行显示桌台数量
            groupViewModel.AddSettingItem("一行显示桌台数量".Localize(), "一行显示桌台数量")
                     .ComboBox<int>(() =>
                     {
                         var data = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();

                         data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "4", Value = 4 });
                         data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "5", Value = 5 });

                         // The option list is built each time the combo asks for it, from the
                         // owner window found through MenuRegisterManager.
                         var form = WindowUtility.GetFormBy(MenuRegisterManager.GetOwnerHandle());

                         // Counts 6 to 9 are offered when no form is found or the form is at least
                         // 1366 wide. A 1280-wide form gets only 4 and 5. The stored default is 4.
                         if (form == null || form?.Width >= 1366)
                         {
                             data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "6", Value = 6 });
                             data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "7", Value = 7 });
                             data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "8", Value = 8 });
                             data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "9", Value = 9 });
                         }

                         return data;
                     })
                    .DefaultResultIntHandler(SystemSettingKey.CountInARow, 4);

            //点单界面显示收银
            groupViewModel.AddSettingItem("点单界面显示收银".Localize(), "点单界面显示收银")
                    .ComboBox<int>(() =>
                    {
                        var data = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();

                        data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "关闭".Localize(), Value = 0 });
                        data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "开启".Localize(), Value = 1 });

                        return data;
                    })
                   .DefaultResultIntHandler(SystemSettingKey.IsDisplayCashier, 0);

            //点单界面显示已点商品信息
            groupViewModel.AddSettingItem("点单界面显示已点商品信息".Localize(), "点单界面显示已点商品信息")
                     .ComboBox<int>(() =>
                     {
                         var data = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();

                         data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "关闭".Localize(), Value = 0 });
                         data.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem() { DisplayText = "开启".Localize(), Value = 1 });

                         return data;
                     })
                    .DefaultResultIntHandler(SystemSettingKey.IsDisplayOrder, 0);

            //加入购物车后自动退出搜索商品
            groupViewModel.AddSettingItem("加入购物车后自动退出搜索商品".Localize(), "加入购物车后自动退出搜索商品")
                    .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsEscingAfterAddShoppingCart, defaultResult: false);

            //禁用主分机请求等待动画
            groupViewModel.AddSettingItem("禁用主分机等待动画".Localize(), "禁用主分机等待动画")
                 .Remark("开启后，主分机下单请求不触发界面的等待动画".Localize())
                 .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsMainAndSlaveWaittingAnimation, defaultResult: false, defaultValue: "0");
        }


        /// <summary>
        /// Catering stores the same IsDisplayOrder key as the Chinese food combo, but through a
        /// bool-to-int switch, so both write an integer value.
        /// </summary>
        private void AddSystemSettingForCatering(SystemSettingGroupViewModel groupViewModel)
        {
            if (groupViewModel == null) return;
            //点单界面显示已点商品信息
            groupViewModel.AddSettingItem("点单界面显示已点商品信息".Localize(), "点单界面显示已点商品信息")
                     .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsDisplayOrder, defaultResult: false);
        }

        /// <summary>
        /// Maps every tag group to its name and uid for the long-valued combo box. If
        /// GetAllProductTagGroup returns null, the null-conditional makes this method return null
        /// instead of an empty sequence.
        /// </summary>
        private IEnumerable<SettingComboBoxItemViewModel<long>.ComboBoxItem> GetProductTagGroups()
        {
            var tagRepository = ObjectsContainer.GetObject<IProductTagGroupRepository>(false);
            return tagRepository.GetAllProductTagGroup()?.Select(o => new SettingComboBoxItemViewModel<long>.ComboBoxItem() { DisplayText = o.name, Value = o.uid });
        }

        /// <summary>
        /// Always returns "Catering" and "Retail". "RetailDarkMain" is added only for Chain, so
        /// among the industries that reach this picker, only Chain sees it.
        /// </summary>
        private IEnumerable<SettingComboBoxItemViewModel<string>.ComboBoxItem> GetMainStyles()
        {
            var items = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
            items.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "菜单模式".Localize(), Value = "Catering" });

            items.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "扫码模式".Localize(), Value = "Retail" });

            if (PosClientContext.IndustryVersion == IndustryVersion.Chain)
            {
                items.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "扫码模式（深色）".Localize(), Value = "RetailDarkMain" });
            }
            return items;
        }

        /// <summary>
        /// The Stocktaking style picker offers the same two values as the main style list but never
        /// the dark variant.
        /// </summary>
        private IEnumerable<SettingComboBoxItemViewModel<string>.ComboBoxItem> GetStocktakingStyles()
        {
            var items = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
            items.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "菜单模式".Localize(), Value = "Catering" });

            items.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem() { DisplayText = "扫码模式".Localize(), Value = "Retail" });

            return items;
        }
    }
}
