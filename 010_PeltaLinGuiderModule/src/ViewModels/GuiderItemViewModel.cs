/*
 * Backs one selectable guider entry in a guider-choice list and turns it into the
 * guider-and-commission record for a sale. The constructor copies the guider's fields, decides
 * from the cart item's product whether labor-based bonuses apply, and builds four linked bonus
 * items. Their base comes either from the cart item's subtotal or from a supplied total. The
 * Select and Check commands toggle IsSelected and report through SelectAction. ResetBySaleGuider
 * loads an existing SaleGuider's commissions into the bonus items and into the sale, labor and
 * designate flags, whose setters keep each other consistent, and BuildToSaleGuider turns that same
 * state back into a SaleGuider.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.GuiderModule.Models;
using PeltaLin.GuiderModule.Views;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.GuiderModule.ViewModels
{
    /// <summary>
    /// 表示导购员的ViewModel类,用于指定商品导购员的列表项展示.
    /// </summary>
    public class GuiderItemViewModel : Bindable
    {
        /// <summary>
        /// 当前购物车项.
        /// </summary>
        V_TicketItem ShoppingcartItem;

        /// <summary>
        /// 获取或设置 已选中导购员项操作.
        /// </summary>
        /// <value>
        /// 已选中导购员项操作.
        /// </value>
        public Action<GuiderItemViewModel> SelectAction { get; set; }

        #region GuiderItemViewModel 属性


        /// <summary>
        /// 获取或设置页面展示来源.
        /// </summary>
        /// <value>
        /// 展导购员选择页面展示来源.
        /// </value>
        public string Station { get; set; }

        /// <summary>
        /// 初始化 <see cref="GuiderItemViewModel"/> 实例.
        /// </summary>
        /// <param name="guider">导购实体.</param>
        /// <param name="shoppingcartItem">当前购物车项.</param>
        /// <param name="total">交易额.</param>
        public GuiderItemViewModel(Guider guider, V_TicketItem shoppingcartItem = null, decimal? total = null)
        {
            // Starts empty; BuildToSaleGuider attaches this list to every commission it creates.
            guiderPositionUids = new List<long>();
            this.Guider = guider;
            // The guider must not be null: its fields are read here directly, so a null guider
            // throws NullReferenceException.
            this.GuiderUid = this.Guider.UId;
            this.Name = this.Guider.Name;
            this.GuiderJobNumber = this.Guider.JobNumber;
            // True only when a cart item is given, it has a product, and that product's noStock
            // equals 1; a null cart item or product gives false. LoadBonusItems and the check-flag
            // setters read this, so it must be set before LoadBonusItems runs at the end of the
            // constructor.
            this.EnableLaborBonus = shoppingcartItem?.BelongProduct?.noStock == 1;
            this.ShoppingcartItem = shoppingcartItem;
            // Goes through the GuiderStatus setter, which may also fill GuiderStatusForLeisure.
            this.GuiderStatus = this.Guider.GuiderStatus;

            this.Station = string.Empty;
            this.SelectCommand = new ActionCommand(this.Select);
            this.Checked = new ActionCommand(this.Check);
            // Fallback base for both achievement items, used only when no cart item was given.
            Subtotal = total;
            // Runs last because it reads EnableLaborBonus and sets SaleBonusChecked, whose setter
            // depends on EnableLaborBonus.
            LoadBonusItems();
        }

        /// <summary>
        /// 小计.
        /// </summary>
        public decimal? Subtotal { get; set; }

        /// <summary>
        /// 获取或设置 Guider.
        /// </summary>
        /// <value>
        /// 导购员实体.
        /// </value>
        public Guider Guider { get; set; }

        /// <summary>
        /// 对象UId.
        /// </summary>
        long guiderUid;
        public long GuiderUid
        {
            get { return this.guiderUid; }
            set
            {
                this.guiderUid = value;
                this.RaiseNotifyPropertyChanged("GuiderUid");
            }
        }

        /// <summary>
        /// 导购岗位UId列表.
        /// </summary>
        public List<long> guiderPositionUids;

        /// <summary>
        /// 导购名称.
        /// </summary>
        string name;
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.RaiseNotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 工号.
        /// </summary>
        string guiderJobNumber;
        public string GuiderJobNumber
        {
            get { return this.guiderJobNumber; }
            set
            {
                this.guiderJobNumber = value;
                this.RaiseNotifyPropertyChanged("GuiderJobNumber");
            }
        }

        /// <summary>
        /// 获取 导购员图片.
        /// </summary>
        /// <value>
        /// 导购员图片.
        /// </value>
        public ImageSource PhotoPath
        {
            get
            {

                // Computed on every read from the guider's path; a null Guider passes a null path,
                // and no change notification is raised for this property.
                return ResourceManager.GetImageSourceFormPath(Guider?.PhotoPath);
            }
        }

        /// <summary>
        /// 是否已经选中.
        /// </summary>
        bool isSelected;
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 是否指定.
        /// </summary>
        bool isDesignated;
        public bool IsDesignated
        {
            get { return this.isDesignated; }
            set
            {
                this.isDesignated = value;
                this.RaiseNotifyPropertyChanged("IsDesignated");
            }
        }
        #endregion

        #region GuiderItemViewModel 命令

        /// <summary>
        /// 选择导购员项命令.
        /// </summary>
        /// <value>
        /// 选择导购员项命令.
        /// </value>
        public IViewCommand SelectCommand { get; }

        /// <summary>
        /// 勾选导购员项命令.
        /// </summary>
        /// <value>
        /// 勾选导购员项命令.
        /// </value>
        public IViewCommand Checked { get; }

        /// <summary>
        /// 选中导购员项
        /// </summary>
        void Check()
        {
            // Only the Leisure industry version reacts to the check command; in other versions it
            // does nothing.
            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                IsSelected = !IsSelected;
                // Passes null when the toggle turned selection off, so the receiver can tell a
                // deselect from a select.
                this.SelectAction?.Invoke(IsSelected? this : null);
            }
        }

        /// <summary>
        /// 选中导购员项
        /// </summary>
        void Select()
        {
            // In Leisure, Select only ever turns selection on; an already selected item stays
            // selected.
            if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                if (!IsSelected)
                {
                    IsSelected =  true;
                }
            }
            else
            {
                // Outside Leisure, Select toggles, so a second press deselects.
                IsSelected = !IsSelected;
            }
            // The callback fires only when the item ends up selected. Example: outside Leisure,
            // pressing a selected item makes it unselected, and SelectAction is not called.
            if (IsSelected)
            {
                this.SelectAction?.Invoke(this);
            }
        }
        #endregion

        #region 导购员相关属性
        string guiderStatus;
        public string GuiderStatus
        {
            get
            {
                return this.guiderStatus;
            }
            set
            {
                this.guiderStatus = value;
                // True only for a non-null value that differs from the localized idle text. For
                // null, the null-conditional chain yields null and null == true is false; for the
                // idle text, Equals gives true. In both of those cases GuiderStatusForLeisure
                // keeps its previous value.
                if (!value?.Equals("闲".Localize()) == true)
                {
                    GuiderStatusForLeisure = value;
                }
                this.RaiseNotifyPropertyChanged("GuiderStatus");
            }
        }

        string guiderStatusForLeisure;

        /// <summary>
        /// 导购员状态(显示闲,忙).
        /// </summary>
        public string GuiderStatusForLeisure
        {
            get { return this.guiderStatusForLeisure; }
            set
            {
                this.guiderStatusForLeisure = value;
                this.RaiseNotifyPropertyChanged("GuiderStatusForLeisure");
            }
        }

        /// <summary>
        /// Set from the cart item's product in the constructor. It gates the labor bonus items, the
        /// labor commission and the sale commission's rule type. LaborAchievement.Enabled and
        /// LaborBonus.Enabled copy it only once, in LoadBonusItems.
        /// </summary>
        public bool EnableLaborBonus { get; set; }

        #endregion

        #region 导购奖金相关属性

        /// <summary>
        /// 加载提成类型项.
        /// </summary>
        private void LoadBonusItems()
        {
            // Both achievement items start with the same rate of 100.
            var thisLaborBonus = 100;

            // The base providers below are lambdas, so each base is read when the bonus item asks
            // for it, not here. Each commission item's base is its achievement item's BonusAmount,
            // which chains commission onto performance.
            BonusItems = new List<BonusItemViewModel>();
            //提成项(销售额百分比)
            this.SaleAchievement = new BonusItemViewModel(BonusMode.SaleAchievement, () => this.GetSaleAchievementBase());
            SaleAchievement.BonusRate = thisLaborBonus;
            //提成项(销售额递变)
            this.SaleBonus = new BonusItemViewModel(BonusMode.SaleBonus, () => SaleAchievement.BonusAmount);
            //提成项(数量百分比)
            this.LaborAchievement = new BonusItemViewModel(BonusMode.LaborAchievement, () => this.GetLaborAchievementBase());
            LaborAchievement.BonusRate = thisLaborBonus;
            // Labor items follow EnableLaborBonus and are disabled when the product does not
            // qualify.
            LaborAchievement.Enabled = EnableLaborBonus;
            //提成项(数量递变)
            this.LaborBonus = new BonusItemViewModel(BonusMode.LaborBonus, () => LaborAchievement.BonusAmount);
            LaborBonus.Enabled = EnableLaborBonus;
            // BonusItems holds the four items in the order sale achievement, sale bonus, labor
            // achievement, labor bonus.
            BonusItems.Add(SaleAchievement);
            BonusItems.Add(SaleBonus);
            BonusItems.Add(LaborAchievement);
            BonusItems.Add(LaborBonus);
            //默认选中提成方式(销售额递变);
            SaleBonusChecked = true;
            // Sale is the default mode, so the sale pair starts as the current items; nothing else
            // in this class reassigns them.
            CurrentAchievementBonusItem = SaleAchievement;
            CurrentBonusItem = SaleBonus;
          
            // Queried once here without allowing a cashier change and not refreshed later, whereas
            // OpenEditBonusNumberCommand checks again on every execution.
            ManualBonusRate = this.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.ManualBonusRate));
        }

        /// <summary>
        /// 奖金方式（金额、百分比）
        /// </summary>
        BonusItemViewModel currentAchievementBonusItem;
        public BonusItemViewModel CurrentAchievementBonusItem
        {
            get
            { return this.currentAchievementBonusItem; }
            set
            {
                this.currentAchievementBonusItem = value;
                this.RaiseNotifyPropertyChanged("CurrentAchievementBonusItem");
            }
        }

        /// <summary>
        /// 奖金方式（公式）
        /// </summary>
        BonusItemViewModel currentBonusItem;
        public BonusItemViewModel CurrentBonusItem
        {
            get
            {
                return this.currentBonusItem;
            }
            set
            {
                this.currentBonusItem = value;
                this.RaiseNotifyPropertyChanged("CurrentBonusItem");
            }
        }       

        /// <summary>
        /// 编辑类型是否允许被查看
        /// </summary>
        bool viewableEditBonusNumber;
        public bool ViewableEditBonusNumber
        {
            get
            {
                return this.viewableEditBonusNumber;
            }
            set
            {
                this.viewableEditBonusNumber = value;
                this.RaiseNotifyPropertyChanged("ViewableEditBonusNumber");
                // IsEditBonusNumber is derived from this field, so its change is announced here
                // too.
                this.RaiseNotifyPropertyChanged("IsEditBonusNumber");
            }
        }

        /// <summary>
        /// 编辑类型是否允许被查看
        /// </summary>
        public bool IsEditBonusNumber
        {
            get
            {
                // Always the inverse of ViewableEditBonusNumber.
                return !viewableEditBonusNumber;
            }
        }

        public IViewCommand OpenEditBonusNumberCommand
        {
            get
            {
                // A new command object is created on every read of the property.
                return new ActionCommand<bool>((databool) =>
                {
                    // The permission is checked at execution time with cashier change disallowed.
                    // On failure a localized notice is shown; otherwise the command returns
                    // without changing any state.
                    if (!this.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.ManualBonusRate)))
                    {
                        MessageBox.OKShow(null, "您没有手动修改提成权限！ \n如需此权限,请登陆后台-员工-收银员资料-编辑,在单据权限下勾选【手动修改提成】权限".Localize(), "提示".Localize());
                    }
                    return;
                });
            }
        }

        private bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            // Packs the permission key and the cashier-change flag into event args and raises the
            // event. It returns IsSuccessed as read right after RaiseEvent returns, so the result
            // reflects what the event's handlers wrote into the args.
            RequestCashierManagerEventArgs e = new RequestCashierManagerEventArgs();
            e.CashierAuthVerify = cashierAuthKey;
            e.EnableUseCashierManagerAuth = enableChangeCashier;
            new RequestCashierManagerEvent().RaiseEvent(e);
            return e.IsSuccessed;
        }

        /// <summary>
        /// 是否允许手动修改业绩比例
        /// </summary>
        bool manualBonusRate;
        public bool ManualBonusRate
        {
            get
            {
                return manualBonusRate;
            }
            set
            {
                this.manualBonusRate = value;
                this.RaiseNotifyPropertyChanged("ManualBonusRate");
            }
        }

        /// <summary>
        /// 获取或设置业绩项.
        /// </summary>
        /// <value>
        /// 业绩项.
        /// </value>
        List<BonusItemViewModel> bonusItems;
        public List<BonusItemViewModel> BonusItems
        {
            get
            {
                return this.bonusItems;
            }
            set
            {
                this.bonusItems = value;
                this.RaiseNotifyPropertyChanged("BonusItems");
            }
        }

        /// <summary>
        /// 业绩(销售额百分比)
        /// </summary>
        BonusItemViewModel saleAchievement;
        public BonusItemViewModel SaleAchievement
        {
            get
            {
                return this.saleAchievement;
            }
            set
            {
                this.saleAchievement = value;
                this.RaiseNotifyPropertyChanged("SaleAchievement");
            }
        }

        /// <summary>
        /// 设置提成(销售额递变).
        /// </summary>        
        BonusItemViewModel saleBonus;
        public BonusItemViewModel SaleBonus
        {
            get
            {
                return this.saleBonus;
            }
            set
            {
                this.saleBonus = value;
                this.RaiseNotifyPropertyChanged("SaleBonus");
            }
        }

        /// <summary>
        /// 设置业绩(数量百分比).
        /// </summary>
        BonusItemViewModel laborAchievement;
        public BonusItemViewModel LaborAchievement
        {
            get
            {
                return this.laborAchievement;
            }
            set
            {
                this.laborAchievement = value;
                this.RaiseNotifyPropertyChanged("LaborAchievement");
            }
        }

        /// <summary>
        /// 设置提成(数量递变).
        /// </summary>
        BonusItemViewModel laborBonus;
        public BonusItemViewModel LaborBonus
        {
            get
            {
                return this.laborBonus;
            }
            set
            {
                this.laborBonus = value;
                this.RaiseNotifyPropertyChanged("LaborBonus");
            }
        }

        bool saleBonusChecked;
        public bool SaleBonusChecked
        {
            get
            {
                return this.saleBonusChecked;
            }
            set
            {
                this.saleBonusChecked = value;
                // With labor bonuses enabled, clearing sale while labor is also off turns labor
                // on, so one mode stays checked. The field is written directly, so the
                // LaborBonusChecked setter's rules do not run.
                if (this.EnableLaborBonus && (!laborBonusChecked && !saleBonusChecked))
                {
                    laborBonusChecked = true;
                    this.RaiseNotifyPropertyChanged("LaborBonusChecked");
                }
                else if (!this.EnableLaborBonus)
                {
                    // Without labor bonuses, sale cannot be turned off. Example: with
                    // EnableLaborBonus false, setting SaleBonusChecked to false leaves it true.
                    this.saleBonusChecked = true;
                }
                this.RaiseNotifyPropertyChanged("SaleBonusChecked");
            }
        }

        bool laborBonusChecked;
        public bool LaborBonusChecked
        {
            get
            {
                return this.laborBonusChecked;
            }
            set
            {
                this.laborBonusChecked = value;

                if (this.EnableLaborBonus)
                {
                    // Mirrors the SaleBonusChecked rule: with labor enabled, clearing labor while
                    // sale is off turns sale on. With labor bonuses disabled the field can still
                    // become true, but BuildToSaleGuider then ignores it.
                    if (!saleBonusChecked && !laborBonusChecked)
                    {
                        saleBonusChecked = true;
                        this.RaiseNotifyPropertyChanged("SaleBonusChecked");
                    }
                }
                // Designation depends on labor, so unchecking labor also clears DesignateChecked.
                if (!value && designateChecked)
                {
                    designateChecked = false;
                    this.RaiseNotifyPropertyChanged("DesignateChecked");
                }
                this.RaiseNotifyPropertyChanged("LaborBonusChecked");
            }
        }

        bool designateChecked;
        public bool DesignateChecked
        {
            get
            {
                return designateChecked;
            }
            set
            {
                this.designateChecked = value;
                if (designateChecked)
                {
                    // Designating forces labor on through the field, skipping the
                    // LaborBonusChecked setter; clearing designation leaves labor as it is.
                    laborBonusChecked = true;
                }
                this.RaiseNotifyPropertyChanged("LaborBonusChecked");
                this.RaiseNotifyPropertyChanged("DesignateChecked");
            }
        }

        /// <summary>
        /// Restores this item from a saved SaleGuider: selection, designation and the manual
        /// commission values. The check flags are not reset first, so earlier state, such as the
        /// default sale check, carries over into the result.
        /// </summary>
        public void ResetBySaleGuider(SaleGuider saleGuider, int sortOrderNum, long? PositionUid = null)
        {
            #region 绩效提成相关
            if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.GuiderPerformance)
            {
                if (ShoppingcartItem?.BelongProduct != null)
                {
                    Category category = ObjectsContainer.GetObject<ICategoryRepository>().GetCategoryByUid(ShoppingcartItem.BelongProduct.categoryUId);
                    // A product whose category has categoryType 1 selects the guider only if some
                    // commission lists PositionUid among its position uids, with a null
                    // PositionUid compared as 0. If none matches, IsSelected is left unchanged
                    // rather than set to false; every other path below selects the guider.
                    if (category?.categoryType == 1)
                    {
                        // A null NewSchemeCommissions list matches no position.
                        if (saleGuider.NewSchemeCommissions?.Find(o => o.guiderPositionUids?.Contains(PositionUid ?? 0) == true) != null)
                        {
                            IsSelected = true;
                        }
                    }
                    else
                    {
                        IsSelected = true;
                    }
                }
                else
                {
                    IsSelected = true;
                }
            }
            else
            {
                IsSelected = true;
            }
            #endregion
            // Designation is kept only when labor bonuses are enabled; when true, its setter also
            // forces labor on.
            DesignateChecked = saleGuider.GuiderType == SaleGuiderType.DESIGNATED && EnableLaborBonus;
            // A null commission list leaves the bonus values and flags as they are.
            if (saleGuider.NewSchemeCommissions != null)
            {
                foreach (var bonus in saleGuider.NewSchemeCommissions)
                {
                    // SERVICE_WORK is read only when labor bonuses are enabled; otherwise it
                    // matches neither later branch and is ignored.
                    if (bonus.CommissionRuleSourceType == CommissionRuleSourceType.SERVICE_WORK && EnableLaborBonus)
                    {
                        if (bonus.CommissionForManual != null)
                        {
                            LaborAchievement.BonusRate = bonus.CommissionForManual.PerformancePercent;
                            // A zero percent means a fixed amount applies, so the amount is copied
                            // only then. Example: PerformancePercent 0 and PerformanceAmount 30
                            // give rate 0 and amount 30.
                            if (LaborAchievement.BonusRate == 0)
                            {
                                LaborAchievement.BonusAmount = bonus.CommissionForManual.PerformanceAmount;
                            }
                            LaborBonus.BonusRate = bonus.CommissionForManual.CommionPercent;
                            if (LaborBonus.BonusRate == 0)
                            {
                                LaborBonus.BonusAmount = bonus.CommissionForManual.CommionAmount;
                            }
                            // Each commission overwrites ViewableEditBonusNumber, so the last one
                            // in the list decides whether manual values are shown and later sent
                            // by BuildToSaleGuider.
                            ViewableEditBonusNumber = true;
                        }
                        else
                        {
                            ViewableEditBonusNumber = false;
                        }


                        // Labor is set before sale is cleared so that clearing sale does not trip
                        // the both-off rule. A later SERVICE_SELL or PRODUCT_SELL entry can turn
                        // sale back on, leaving both modes checked.
                        LaborBonusChecked = true;
                        SaleBonusChecked = false;


                    }
                    else if (bonus.CommissionRuleSourceType == CommissionRuleSourceType.SERVICE_SELL)
                    {
                        // SERVICE_SELL and PRODUCT_SELL fill the sale pair the same way;
                        // BuildToSaleGuider picks between the two types by EnableLaborBonus.
                        if (bonus.CommissionForManual != null)
                        {
                            SaleAchievement.BonusRate = bonus.CommissionForManual.PerformancePercent;
                            if (SaleAchievement.BonusRate == 0)
                            {
                                SaleAchievement.BonusAmount = bonus.CommissionForManual.PerformanceAmount;
                            }
                            SaleBonus.BonusRate = bonus.CommissionForManual.CommionPercent;
                            if (SaleBonus.BonusRate == 0)
                            {
                                SaleBonus.BonusAmount = bonus.CommissionForManual.CommionAmount;
                            }
                            ViewableEditBonusNumber = true;
                        }
                        else
                        {
                            ViewableEditBonusNumber = false;
                        }
                        SaleBonusChecked = true;
                    }
                    else if (bonus.CommissionRuleSourceType == CommissionRuleSourceType.PRODUCT_SELL)
                    {
                        if (bonus.CommissionForManual != null)
                        {
                            SaleAchievement.BonusRate = bonus.CommissionForManual.PerformancePercent;
                            if (SaleAchievement.BonusRate == 0)
                            {
                                SaleAchievement.BonusAmount = bonus.CommissionForManual.PerformanceAmount;
                            }
                            SaleBonus.BonusRate = bonus.CommissionForManual.CommionPercent;
                            if (SaleBonus.BonusRate == 0)
                            {
                                SaleBonus.BonusAmount = bonus.CommissionForManual.CommionAmount;
                            }
                            ViewableEditBonusNumber = true;
                        }
                        else
                        {
                            ViewableEditBonusNumber = false;
                        }
                        SaleBonusChecked = true;
                    }

                }
                //清空数据的时候人数组会有个空但是无法需要过滤掉这种没有提成人的时候勾选焦点在手工提成上
                if (this.LaborBonusChecked && saleGuider.NewSchemeCommissions.Count > 0)
                {
                    // Labor can be checked here without a SERVICE_WORK commission, for example
                    // through designation or earlier state. Unchecking it through the setter turns
                    // sale on if it was off and clears designation. Example: a designated guider
                    // with only a SERVICE_SELL commission ends with sale checked, labor unchecked
                    // and DesignateChecked false.
                    if (!saleGuider.NewSchemeCommissions.Any(o => o.CommissionRuleSourceType == CommissionRuleSourceType.SERVICE_WORK))
                    {
                        //重新判断
                        this.LaborBonusChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 构建导购.
        /// </summary>
        /// <returns>导购实体.</returns>
        public SaleGuider BuildToSaleGuider()
        {
            // Without a guider there is nothing to build, so callers receive null.
            if (this.Guider == null)
            {
                return null;
            }
            // The guider type is designated when the designate flag is set and random otherwise.
            var ticket = new SaleGuider()
            {
                GuiderUid = this.Guider.UId,
                GuiderName = this.Guider.Name,
                GuiderJobNumber = this.Guider.JobNumber,
                GuiderType = this.designateChecked ? SaleGuiderType.DESIGNATED : SaleGuiderType.RANDOM,
                NewSchemeCommissions = new List<NewSchemeCommission>()

            };
            // Labor needs both its check and EnableLaborBonus, since LaborBonusChecked can be true
            // while labor bonuses are disabled.
            if (this.LaborBonusChecked && EnableLaborBonus)
            {
                //员工工时(数量递变)
                ticket.NewSchemeCommissions.Add(new NewSchemeCommission()
                {
                    CommissionRuleSourceType = CommissionRuleSourceType.SERVICE_WORK,
                    CommissionForManual = !ViewableEditBonusNumber ? null : new CommissionForManual()
                    {
                        PerformancePercent = (this.LaborAchievement?.BonusRate).GetValueOrDefault(),
                        PerformanceAmount = (this.LaborAchievement?.BonusAmount).GetValueOrDefault(),
                        CommionAmount = (this.LaborBonus?.BonusAmount).GetValueOrDefault(),
                        CommionPercent = (this.LaborBonus?.BonusRate).GetValueOrDefault()
                    },
                    GuiderType = ticket.GuiderType,
                    guiderPositionUids = guiderPositionUids
                });
            }


            // For each commission, manual values are sent only when ViewableEditBonusNumber is
            // true; otherwise CommissionForManual is null. A null bonus item or value becomes 0
            // through GetValueOrDefault.
            if (this.SaleBonusChecked)
            {
                // The rule type follows EnableLaborBonus: SERVICE_SELL for qualifying products and
                // PRODUCT_SELL otherwise. These are the same two types ResetBySaleGuider reads
                // back into the sale pair.
                if (this.EnableLaborBonus)
                {
                    //内部服务销售
                    ticket.NewSchemeCommissions.Add(new NewSchemeCommission()
                    {
                        CommissionRuleSourceType = CommissionRuleSourceType.SERVICE_SELL,
                        CommissionForManual = !ViewableEditBonusNumber ? null : new CommissionForManual()
                        {
                            PerformancePercent = (this.SaleAchievement?.BonusRate).GetValueOrDefault(),
                            PerformanceAmount = (this.SaleAchievement?.BonusAmount).GetValueOrDefault(),
                            CommionAmount = (this.SaleBonus?.BonusAmount).GetValueOrDefault(),
                            CommionPercent = (this.SaleBonus?.BonusRate).GetValueOrDefault()
                        },
                        GuiderType = ticket.GuiderType,
                        guiderPositionUids = guiderPositionUids
                    });
                }
                else
                {
                    //外部服务销售
                    ticket.NewSchemeCommissions.Add(new NewSchemeCommission()
                    {
                        CommissionRuleSourceType = CommissionRuleSourceType.PRODUCT_SELL,
                        CommissionForManual = !ViewableEditBonusNumber ? null : new CommissionForManual()
                        {
                            PerformancePercent = (this.SaleAchievement?.BonusRate).GetValueOrDefault(),
                            PerformanceAmount = (this.SaleAchievement?.BonusAmount).GetValueOrDefault(),
                            CommionAmount = (this.SaleBonus?.BonusAmount).GetValueOrDefault(),
                            CommionPercent = (this.SaleBonus?.BonusRate).GetValueOrDefault()
                        },
                        GuiderType = ticket.GuiderType,
                        guiderPositionUids = guiderPositionUids
                    });
                }
            }
            // Holds one commission per checked mode that applies, so zero, one or two.
            return ticket;
        }

        #endregion

        /// <summary>
        /// Base for sale achievement: the cart item's subtotal when there is a cart item, else the
        /// total passed to the constructor. Example: with no cart item and a total of 200 the base
        /// is 200; with no total either, it is null.
        /// </summary>
        private decimal? GetSaleAchievementBase()
        {
            if (this.ShoppingcartItem == null)
            {
                return this.Subtotal;
            }
            return this.ShoppingcartItem.Subtotal;
        }

        /// <summary>
        /// Same rule as GetSaleAchievementBase, so the labor base also comes from the subtotal
        /// rather than from a quantity.
        /// </summary>
        private decimal? GetLaborAchievementBase()
        {
            if (this.ShoppingcartItem == null)
            {
                return this.Subtotal;
            }
            return this.ShoppingcartItem.Subtotal;
        }
    }
}
