/*
 * Holds the main window's state as one shared instance, reached through Current, which exposes the
 * kitchen print and host settings view models for binding. InitToolData sets the version text and,
 * when an account is logged in, creates the host settings view model and writes the ticket print
 * size from the stored user option into the system settings. Init and RefreshProductForComboGro
 * both go through GetProductForComboGro, which turns each promotion combo group shown in a
 * category into a Product. It stores each one in the global CURRENTCOMBOGROPRODUCT dictionary,
 * keyed by group uid. A static lock keeps those rebuilds from running at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Services;
using PeltaLin.Domain;
using PeltaLin.HostService.ViewModels.Setting;
using PosTouch;

namespace PeltaLin.HostService.ViewModels
{
    public class MainWindowViewModel : Bindable
    {
        /// <summary>
        ///  主窗体对象
        /// </summary>
        internal MainWindow Window;

        /// <summary>
        /// 厨打设置
        /// </summary>
        KitchenPrintSettingsViewModel kitchenPrintSettingsViewModel;

        /// <summary>
        /// Assigning a new view model raises a change notification, so bindings to the kitchen
        /// print settings switch to the new instance.
        /// </summary>
        public KitchenPrintSettingsViewModel KitchenPrintSettingsViewModel
        {
            get { return kitchenPrintSettingsViewModel; }
            set 
            {
                kitchenPrintSettingsViewModel = value;
                RaiseNotifyPropertyChanged("KitchenPrintSettingsViewModel");
            }
        }


        /// <summary>
        /// 主机设置
        /// </summary>
        HostSettingsViewModel hostSettingsViewModel;

        /// <summary>
        /// InitToolData replaces this view model; if no account is logged in, it keeps its previous
        /// value, which is null on first use.
        /// </summary>
        public HostSettingsViewModel HostSettingsViewModel
        {
            get { return hostSettingsViewModel; }
            set
            {
                hostSettingsViewModel = value;
                RaiseNotifyPropertyChanged("HostSettingsViewModel");
            }
        }

        /// <summary>
        /// The constructor is private, so the only instance is the one created lazily by Current.
        /// </summary>
        private MainWindowViewModel() { }

        static MainWindowViewModel current;

        /// <summary>
        /// The first read creates the instance, and every later read returns that same object.
        /// </summary>
        public static MainWindowViewModel Current
        {
            get
            {
                if (current.IsNull())
                    current = new MainWindowViewModel();
                return current;
            }
        }

        /// <summary>
        /// InitToolData sets this to "V" followed by the client version, so a version of 2.3.1
        /// shows as "V2.3.1".
        /// </summary>
        public string ApplicationVersion
        {
            get;
            set;
        }

        /// <summary>
        /// With isRef false, this builds the combo products only while the global dictionary is
        /// still empty; any exception is swallowed so startup continues.
        /// </summary>
        public void Init()
        {

            try
            {
                GetProductForComboGro(9527L, false, true);
            }
            catch { }
        }

        public void InitToolData()
        {
            //初始化数据
            ApplicationVersion = "V" + PosClientContext.ApplicationVersion;

            //判断登陆 为了直接打开POS端 账号总是为null的
            if (SecurityContext.Account != null)
            {
                var hostSetting_vm = new HostSettingsViewModel();
                HostSettingsViewModel = hostSetting_vm;

                var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>(false);
                var local_user_option = userOptionRepository.GetInDB();


                // When no user option is stored locally, the ticket size setting is left as it is.
                if (local_user_option != null)
                {
                    try
                    {
                        //这里启动的时候一定要加上setSize 小票规格，不然打出来超宽
                        var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                        // The print size is stored as its string form under the TicketsPrinterSize
                        // key.
                        systemSettingRepository.Set(SystemSettingKey.TicketsPrinterSize, local_user_option.GetTicketPrintSize().ToString(), "小票规格设置".Localize());
                    }
                    catch
                    {
                        // A failure is only logged, so InitToolData still returns normally.
                        LoggerFactory.GetLogger().ErrorAsync("小票规格设置出错。".Localize());
                    }
                }

            }
        }

        public void RefreshProductForComboGro()
        {
            // Passing isRef true forces a rebuild even when the dictionary already holds products.
            GetProductForComboGro(9527L, true, true);
        }

        #region 获取产品图片
        /// <summary>
        /// The cUId argument becomes the categoryUId of every combo product built during this call.
        /// </summary>
        List<Product> GetProductForComboGro(long cUId, bool isRef, bool isAvailable)
        {
            try
            {
                // The lock makes Init and RefreshProductForComboGro write to the global caches one
                // at a time.
                lock (_comboGroLock)
                {
                    if (GlobalProperty.CURRENTCOMBOGROPRODUCT.Count <= 0 || isRef)
                    {
                        var promotionComboGroups = PosTouch.DAL.PromotionComboGroupService.GetPromotionComboGroupShowInCategory();
                        // When the service returns null or an empty list, both caches and
                        // PromotionComboGroups keep their previous contents.
                        if (promotionComboGroups != null && promotionComboGroups.Count > 0)
                        {
                            // Clears the list cache before repopulating. The dictionary is not
                            // cleared; a refresh overwrites the entry of each group it rebuilds.
                            GlobalProperty.CURRENTCOMBOGROPRODUCTLIST = null;
                            GlobalProperty.PromotionComboGroups = promotionComboGroups;
                            foreach (PromotionComboGroup pcg in promotionComboGroups)
                            {
                                // Each group is built inside its own try block, so one bad group
                                // is logged and the rest are still added.
                                try
                                {
                                    Product combo = BuildComboProduct(pcg, cUId);
                                    if (combo != null)
                                    { GlobalProperty.CURRENTCOMBOGROPRODUCT[pcg.uid] = combo; }
                                }
                                catch (Exception ex)
                                {
                                    LoggerFactory.GetLogger().ErrorAsync(
                                        $"构建组合商品失败，组合组ID: {pcg?.uid}, 错误信息: {ex.Message}", ex);
                                }
                            }
                        }
                    }

                    return GlobalProperty.CURRENTCOMBOGROPRODUCTLIST;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(
                    $"获取组合商品列表失败，cUId: {cUId}, isRef: {isRef}, isAvailable: {isAvailable}, 错误信息: {ex.Message}", ex);
                // On an outer failure this returns the list cache, or a new empty list if the
                // cache is null.
                return GlobalProperty.CURRENTCOMBOGROPRODUCTLIST ?? new List<Product>();
            }
        }

        /// <summary>
        /// Copies the group's fields onto a new Product. The thumbnail path inserts "_60x60" before
        /// the last dot, so "img/combo.png" becomes "img/combo_60x60.png". A path with no dot, or a
        /// null path, is used unchanged.
        /// </summary>
        internal static Product BuildComboProduct(PromotionComboGroup pcg, long cUId)
        {
            string comboImgPath = pcg.defaultImagePath;
            Product combo = new Product();
            combo.ShowInCategory = pcg.showInCategory;
            combo.uId = pcg.uid;
            combo.categoryUId = cUId;
            combo.name = pcg.comboName;
            combo.sellPrice = pcg.comboPrice;
            combo.supplierUId = pcg.promotionRuleUId;//组合组存促销Id
            combo.minPicPath = comboImgPath != null && comboImgPath.LastIndexOf('.') >= 0
                ? comboImgPath.Insert(comboImgPath.LastIndexOf('.'), "_60x60")
                : comboImgPath;
            combo.path = comboImgPath;
            return combo;
        }

        /// <summary>
        /// The lock object is static, so it is shared across all instances.
        /// </summary>
        private static readonly object _comboGroLock = new object();
        #endregion
    }
}
