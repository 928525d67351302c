/*
 * Holds the bindable state for choosing guiders for a ticket item and setting each chosen guider's
 * achievement and commission figures. GuiderGroupViewModel only bundles a caption, a position UID
 * and an observable list of GuiderItemViewModel for binding. Each GuiderItemViewModel is built
 * from a Guider, an optional ticket item and an optional subtotal, and its constructor calls
 * LoadBonusItems to create four linked BonusItem objects. ResetBySaleGuider then copies an
 * existing SaleGuider's selection, designation and manual commission figures into those items, and
 * BuildToSaleGuider turns the current choices back into a new SaleGuider. The sale, labor and
 * designate check flags share state through their setters, which re-check one bonus kind whenever
 * a change would leave both unchecked.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Auth;
using PosTouch.ViewModels.TicketViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.GuiderModule.ViewModels
{
    /// <summary>
    /// 鎿嶄綔鍛榳iewModel
    /// </summary>
    public class GuiderGroupViewModel : Bindable
    {
        /// <summary>
        /// 鏄惁閫変腑
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// 鏄惁閫変腑
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// 鍚嶇О
        /// </summary>
        private string caption;
        /// <summary>
        /// 鍚嶇О
        /// </summary>
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
                RaiseNotifyPropertyChanged("Caption");
            }
        }
        /// <summary>
        /// Position UID of the group; it is only stored and announced here and is not read by the
        /// item view models.
        /// </summary>
        private long positionUid;
        public long PositionUid
        {
            get
            {
                return positionUid;
            }
            set
            {
                positionUid = value;
                RaiseNotifyPropertyChanged("PositionUid");
            }
        }
        /// <summary>
        /// Guiders shown under this group; replacing the whole collection raises a change notice,
        /// while adding or removing items relies on the collection's own notices.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<GuiderItemViewModel> guiders;
        public System.Collections.ObjectModel.ObservableCollection<GuiderItemViewModel> Guiders
        {
            get
            {
                return guiders;
            }
            set
            {
                guiders = value;
                RaiseNotifyPropertyChanged("Guiders");
            }
        }
    }
    /// <summary>
    /// 鎿嶄綔鍛榳iewModel
    /// </summary>
    public class GuiderItemViewModel : Bindable
    {
        /// <summary>
        /// guider must not be null, since its UId, Name, JobNumber and GuiderStatus are read at
        /// once; shoppingcartItem and total may be null and only feed the bonus base and
        /// EnableLaborBonus.
        /// </summary>
        public GuiderItemViewModel(Guider guider, V_TicketItem shoppingcartItem = null, decimal? total = null)
        {
            // Starts empty so BuildToSaleGuider always passes a list, never null, into each
            // commission it creates.
            guiderPositionUids = new List<long>();
            Guider = guider;
            GuiderUid = Guider.UId;
            Name = Guider.Name;
            GuiderJobNumber = Guider.JobNumber;
            // Labor bonus is allowed only when the item's product has noStock equal to 1; a null
            // item or product gives a null comparison, which is false. This must be set before
            // LoadBonusItems, which reads it.
            EnableLaborBonus = shoppingcartItem?.BelongProduct?.noStock==1;

            // Stored before LoadBonusItems so the bonus base delegates find it; they read it each
            // time they run, not once here.
            this.ShoppingcartItem = shoppingcartItem;
            GuiderStatus = Guider.GuiderStatus;

            this.Station = string.Empty;

            // SelectCommand and Checked differ in how they toggle IsSelected and what they pass to
            // SelectAction; see Select and Check.
            this.SelectCommand = new ActionCommand(this.Select);
            Checked = new ActionCommand(Check);
            // Fallback bonus base used when there is no ticket item or its Subtotal is null.
            Subtotal = total;
            LoadBonusItems();
        }

        /// <summary>
        /// Optional ticket item whose Subtotal, when present, is the base amount for both
        /// achievement items, and whose product decides EnableLaborBonus and the category check in
        /// ResetBySaleGuider.
        /// </summary>
        private V_TicketItem ShoppingcartItem = null;

        /// <summary>
        /// Callback set by the owner; Select passes this item when it ends up selected, and Check
        /// passes this item or null.
        /// </summary>
        public Action<GuiderItemViewModel> SelectAction { get; set; }

        public string Station { get; set; }

        public decimal? Subtotal { get; set; }

        public Guider Guider { get; set; }

        private long guiderUid;

        /// <summary>
        /// 缂栧彿
        /// </summary>
        public long GuiderUid
        {
            get
            {
                return guiderUid;
            }

            set
            {
                guiderUid = value;
                RaiseNotifyPropertyChanged("GuiderUid");
            }
        }

        /// <summary>
        /// Position UIDs attached to every commission that BuildToSaleGuider creates; the list is
        /// public and is filled from outside this class.
        /// </summary>
        public List<System.Int64> guiderPositionUids;


        private string name;

        /// <summary>
        /// 鍚嶇О
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        private string guiderJobNumber;

        /// <summary>
        /// 缂栧彿
        /// </summary>
        public string GuiderJobNumber
        {
            get
            {
                return guiderJobNumber;
            }

            set
            {
                guiderJobNumber = value;
                RaiseNotifyPropertyChanged("GuiderJobNumber");
            }
        }


        /// <summary>
        /// 鐓х墖鍦板潃
        /// </summary>
        public System.Windows.Media.ImageSource PhotoPath
        {
            // Resolved again on every read; no change notice is raised for it, so a new Guider
            // photo shows only when the binding reads it again.
            get { return ResourceManager.GetImageSourceFormPath(Guider?.PhotoPath); }
        }

        /// <summary>
        /// 鏄惁閫変腑
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// 鏄惁閫変腑
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        private bool isDesignated;
        public bool IsDesignated
        {
            get
            {
                return isDesignated;
            }
            set
            {
                isDesignated = value;
                RaiseNotifyPropertyChanged("IsDesignated");
            }
        }




        /// <summary>
        /// 閫変腑鍛戒护
        /// </summary>
        public IViewCommand SelectCommand { get; }

        /// <summary>
        /// 閫変腑
        /// </summary>
        public IViewCommand Checked { get; }

        /// <summary>
        /// Acts only in the Beauty industry version: it flips IsSelected and reports this item when
        /// now selected or null when now cleared. In every other version it does nothing.
        /// </summary>
        private void Check()
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.Beauty)
            {
                this.IsSelected = !IsSelected;
                SelectAction?.Invoke(this.IsSelected ? this : null);
            }
        }

        /// <summary>
        /// 閫変腑
        /// </summary>
        private void Select()
        {
            // In Beauty, Select only ever turns selection on, so tapping a selected item leaves it
            // selected; in other versions it toggles.
            if (PosClientContext.IndustryVersion == IndustryVersion.Beauty)
            {
                if (!IsSelected)
                    this.IsSelected = true;
            }
            else
            {
                this.IsSelected = !this.IsSelected;
            }

            // SelectAction is invoked only when the item ends up selected; deselecting through
            // Select reports nothing.
            if (IsSelected)
            {
                SelectAction?.Invoke(this);

            }
        }


        /// <summary>
        /// 鎿嶄綔鍛樼姸鎬?
        /// </summary>
        private string guiderStatus;
        /// <summary>
        /// Setting any non-null value other than the literal "闲" also copies it into
        /// GuiderStatusForLeisure; setting "闲" or null leaves that property at its last value.
        /// </summary>
        public string GuiderStatus
        {
            get { return guiderStatus; }
            set
            {
                guiderStatus = value;
                // value?.Equals returns null for a null value, and null == false is false, so null
                // is treated like "闲" and not copied.
                if (value?.Equals("闲") == false)
                {
                    GuiderStatusForLeisure = value;
                }
                RaiseNotifyPropertyChanged("GuiderStatus");
            }
        }


        /// <summary>
        /// 鎿嶄綔鍛樼姸鎬?(闂?)
        /// </summary>
        private string guiderStatusForLeisure;
        /// <summary>
        /// Keeps the last status that was not "闲", as copied by the GuiderStatus setter.
        /// </summary>
        public string GuiderStatusForLeisure
        {
            get { return guiderStatusForLeisure; }
            set
            {
                guiderStatusForLeisure = value;
                RaiseNotifyPropertyChanged("GuiderStatusForLeisure");
            }
        }


        /// <summary>
        /// Fixed at construction from the ticket item's product; it gates the labor items, the
        /// check flag rules and which commission kinds BuildToSaleGuider writes.
        /// </summary>
        public bool EnableLaborBonus { get; set; }

        /// <summary>
        /// 缂栬緫鎻愭垚
        /// </summary>
        private bool viewableEditBonusNumber;

        /// <summary>
        /// Achievement item currently shown; LoadBonusItems sets it to SaleAchievement and nothing
        /// else in this class changes it.
        /// </summary>
        private BonusItem currentAchievementBonusItem;

        /// <summary>
        /// Bonus item currently shown; LoadBonusItems sets it to SaleBonus and nothing else in this
        /// class changes it.
        /// </summary>
        private BonusItem currentBonusItem;

        /// <summary>
        /// 鎵嬪姩鎻愭垚
        /// </summary>
        private bool manualBonusRate;

        /// <summary>
        /// 鎻愭垚椤?
        /// </summary>
        private List<BonusItem> bonusItems;

        /// <summary>
        /// 閿€鍞笟缁?
        /// </summary>
        private BonusItem saleAchievement;

        /// <summary>
        /// 閿€鍞彁鎴?
        /// </summary>
        private BonusItem saleBonus;

        /// <summary>
        /// 鎶€鎾笟缁?
        /// </summary>
        private BonusItem laborAchievement;

        /// <summary>
        /// 鎶€鎾彁鎴?
        /// </summary>
        private BonusItem laborBonus;

        /// <summary>
        /// 閿€鍞彁鎴?
        /// </summary>
        private bool saleBonusChecked;

        /// <summary>
        /// 鎶€鎾彁鎴?
        /// </summary>
        private bool laborBonusChecked;

        /// <summary>
        /// 鎸囨淳
        /// </summary>
        private bool designateChecked;

        public BonusItem CurrentAchievementBonusItem
        {
            get
            {
                return currentAchievementBonusItem;
            }
            set
            {
                currentAchievementBonusItem = value;
                RaiseNotifyPropertyChanged("CurrentAchievementBonusItem");
            }
        }

        public BonusItem CurrentBonusItem
        {
            get
            {
                return currentBonusItem;
            }
            set
            {
                currentBonusItem = value;
                RaiseNotifyPropertyChanged("CurrentBonusItem");
            }
        }

        /// <summary>
        /// 琛ㄦ牸鏄惁鍙: 缂栬緫 
        /// </summary>

        public bool ViewableEditBonusNumber
        {
            get
            {
                return viewableEditBonusNumber;
            }
            // Setting this also announces IsEditBonusNumber, since that property is derived from
            // this field and has no setter of its own.
            set
            {
                viewableEditBonusNumber = value;
                RaiseNotifyPropertyChanged("ViewableEditBonusNumber");
                RaiseNotifyPropertyChanged("IsEditBonusNumber");
            }
        }

        /// <summary>
        /// 琛ㄦ牸涓哄彧璇?
        /// </summary>
        public bool IsEditBonusNumber
        {
            // Always the opposite of ViewableEditBonusNumber.
            get { return !viewableEditBonusNumber; }
        }

        /// <summary>
        /// 缂栬緫
        /// </summary>
        public IViewCommand OpenEditBonusNumberCommand
        {
            // A new command object is built on every read of this property.
            get
            {
                return new ActionCommand<bool>((obj) =>
                {
                    // Checks the current cashier's 有手动修改提成 right; when it is missing, a message
                    // box explains how to grant it and the command stops.
                    if (!CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.有手动修改提成, false, 1)))
                    {
                        MessageBox.OKShow(null, "您没有手动修改提成权限！ \n如需此权限,请登陆后台-员工-收银员资料-编辑,在单据权限下勾选【手动修改提成】权限", "提示");
                        return;
                    }
                });
            }
        }

        /// <summary>
        /// 鏄惁鎻愭垚灞炰簬鎵嬪姩
        /// </summary>
        public bool ManualBonusRate
        {
            // Filled once in LoadBonusItems from the cashier's 有手动修改提成 right; it does not follow
            // later changes to that right.
            get
            {
                return manualBonusRate;
            }
            set
            {
                manualBonusRate = value;
                RaiseNotifyPropertyChanged("ManualBonusRate");
            }
        }

        /// <summary>
        /// Holds the same four instances as the SaleAchievement, SaleBonus, LaborAchievement and
        /// LaborBonus properties, in that order, so edits through either path affect the same
        /// objects.
        /// </summary>
        public List<BonusItem> BonusItems
        {
            get
            {
                return bonusItems;
            }
            set
            {
                bonusItems = value;
                RaiseNotifyPropertyChanged("BonusItems");
            }
        }

        /// <summary>
        /// 閿€鍞笟缁?
        /// </summary>
        public BonusItem SaleAchievement
        {
            get
            {
                return saleAchievement;
            }
            set
            {
                saleAchievement = value;
                RaiseNotifyPropertyChanged("SaleAchievement");
            }
        }

        /// <summary>
        /// 閿€鍞彁鎴?
        /// </summary>
        public BonusItem SaleBonus
        {
            get
            {
                return saleBonus;
            }
            set
            {
                saleBonus = value;
                RaiseNotifyPropertyChanged("SaleBonus");
            }
        }

        /// <summary>
        /// 鎶€鎾笟缁?
        /// </summary>
        public BonusItem LaborAchievement
        {
            get
            {
                return laborAchievement;
            }
            set
            {
                laborAchievement = value;
                RaiseNotifyPropertyChanged("LaborAchievement");
            }
        }

        /// <summary>
        /// 鎶€鎾彁鎴?
        /// </summary>
        public BonusItem LaborBonus
        {
            get
            {
                return laborBonus;
            }
            set
            {
                laborBonus = value;
                RaiseNotifyPropertyChanged("LaborBonus");
            }
        }

        /// <summary>
        /// 閿€鍞彁鎴?
        /// </summary>
        public bool SaleBonusChecked
        {
            get
            {
                return saleBonusChecked;
            }
            // With labor enabled, clearing sale while labor is also clear re-checks labor. With
            // labor disabled, any value ends as true, so sale stays checked.
            set
            {
                saleBonusChecked = value;
                // Example: labor enabled, labor false, set sale false; the first branch sets
                // laborBonusChecked to true and announces it.
                if (EnableLaborBonus && !laborBonusChecked && !saleBonusChecked)
                {
                    laborBonusChecked = true;
                    RaiseNotifyPropertyChanged("LaborBonusChecked");
                }
                else if (!EnableLaborBonus)
                {
                    // Labor disabled: assigning false is overridden here, so a later read still
                    // returns true.
                    saleBonusChecked = true;
                }
                RaiseNotifyPropertyChanged("SaleBonusChecked");
            }
        }

        /// <summary>
        /// 鎶€鎾彁鎴?
        /// </summary>
        public bool LaborBonusChecked
        {
            get
            {
                return laborBonusChecked;
            }
            // Clearing labor while sale is clear re-checks sale when labor is enabled; clearing
            // labor also clears designation, since a designated guider must have labor checked.
            set
            {
                laborBonusChecked = value;
                // Example: labor enabled, sale false, set labor false; sale is set back to true so
                // one kind stays checked.
                if (EnableLaborBonus && !saleBonusChecked && !laborBonusChecked)
                {
                    saleBonusChecked = true;
                    RaiseNotifyPropertyChanged("SaleBonusChecked");
                }
                // Runs even when labor is disabled, so clearing labor always drops designation.
                if (!value && designateChecked)
                {
                    designateChecked = false;
                    RaiseNotifyPropertyChanged("DesignateChecked");
                }
                RaiseNotifyPropertyChanged("LaborBonusChecked");
            }
        }

        /// <summary>
        /// 鎸囨淳
        /// </summary>
        public bool DesignateChecked
        {
            get
            {
                return designateChecked;
            }
            // Checking designate forces labor on by writing the field directly, so the labor
            // setter's side effects do not run; clearing designate leaves labor as it was.
            set
            {
                designateChecked = value;
                if (designateChecked)
                {
                    laborBonusChecked = true;
                }
                // Announced in both cases, even when labor did not change.
                RaiseNotifyPropertyChanged("LaborBonusChecked");
                RaiseNotifyPropertyChanged("DesignateChecked");
            }
        }

        /// <summary>
        /// 鍒濆鍖栨彁鎴?
        /// </summary>
        private void LoadBonusItems()
        {
            // Starting rate for both achievement items; their bonus items then take their base
            // from these achievement items' BonusAmount.
            decimal bonusMultiplier = 100;
            BonusItems = new List<BonusItem>();
            // Base is read on each call: the ticket item's Subtotal when it has one, else the
            // Subtotal passed to the constructor.
            SaleAchievement = new BonusItem(BonusMode.SaleAchievement, () => ShoppingcartItem?.Subtotal ?? Subtotal);
            SaleAchievement.BonusRate = bonusMultiplier;
            // Sale commission is based on the sale achievement's BonusAmount, not directly on the
            // subtotal, so changing the achievement changes this base too.
            SaleBonus = new BonusItem(BonusMode.SaleBonus, () => SaleAchievement.BonusAmount);
            LaborAchievement = new BonusItem(BonusMode.LaborAchievement, () => ShoppingcartItem?.Subtotal ?? Subtotal);
            LaborAchievement.BonusRate = bonusMultiplier;
            // Both labor items are enabled only when EnableLaborBonus is true; the sale items are
            // left at their default.
            LaborAchievement.Enabled = EnableLaborBonus;
            LaborBonus = new BonusItem(BonusMode.LaborBonus, () => LaborAchievement.BonusAmount);
            LaborBonus.Enabled = EnableLaborBonus;
            BonusItems.Add(SaleAchievement);
            BonusItems.Add(SaleBonus);
            BonusItems.Add(LaborAchievement);
            BonusItems.Add(LaborBonus);
            // Goes through the setter, so with labor disabled it stays true, and with labor
            // enabled labor stays unchecked because sale is now checked.
            SaleBonusChecked = true;
            CurrentAchievementBonusItem = SaleAchievement;
            CurrentBonusItem = SaleBonus;
            // Queried once per item; it decides only the initial value of ManualBonusRate.
            ManualBonusRate = CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.有手动修改提成, false, 1));
        }

        /// <summary>
        /// 閲嶇疆
        /// </summary>
        public void ResetBySaleGuider(SaleGuider saleGuider, int sortOrderNum, long? PositionUid = null)
        {
            // In the NailBeauty second industry version, an item whose product's category has
            // categoryType 1 is selected only when some commission lists the given position; every
            // other case selects the item.
            if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.NailBeauty)
            {
                if (ShoppingcartItem?.BelongProduct != null)
                {
                    // Looks up the product's category through the repository from
                    // ObjectsContainer; a null result falls to the else branch and selects the
                    // item.
                    var c = ObjectsContainer.GetObject<ICategoryRepository>().GetCategoryByUid(ShoppingcartItem.BelongProduct.categoryUId);
                    if (c != null && c.categoryType == 1)
                    {
                        //鑰佸笀甯﹂〕
                        var cm = saleGuider.NewSchemeCommissions?.Find(o =>
                        {
                            // A null PositionUid is matched as 0; a commission with no position
                            // list never matches, and a null commission list leaves cm null so the
                            // item stays as it was.
                            if (o.guiderPositionUids != null)
                                return o.guiderPositionUids.Contains(PositionUid ?? 0);
                            return false;
                        });
                        if (cm != null)
                        {
                            this.IsSelected = true;
                        }
                    }
                    else
                    {
                        this.IsSelected = true;
                    }
                }
                else
                {
                    this.IsSelected = true;
                }
            }
            else
            {
                // Outside NailBeauty the item is always selected, whatever the commissions hold.
                this.IsSelected = true;
            }
                


            // Designation holds only when the saved guider was designated and labor is enabled;
            // setting it true also checks labor through the DesignateChecked setter.
            DesignateChecked = saleGuider.GuiderType == SaleGuiderType.Designate && EnableLaborBonus;
            // Each saved commission overwrites the matching pair of bonus items; when several
            // exist, the last one processed decides ViewableEditBonusNumber.
            if (saleGuider.NewSchemeCommissions != null)
            {
                foreach (var item in saleGuider.NewSchemeCommissions)
                {
                    // Labor commissions are skipped entirely when labor is disabled, so their
                    // figures and flags are not loaded.
                    if (item.CommissionRuleSourceType == CommissionRuleSourceType.Labor && EnableLaborBonus)
                    {
                        if (item.CommissionForManual != null)
                        {
                            // A zero percent means the saved figure is a fixed amount, so the
                            // amount is copied instead; a non-zero percent leaves BonusAmount to
                            // the item.
                            LaborAchievement.BonusRate = item.CommissionForManual.PerformancePercent;
                            if (LaborAchievement.BonusRate == 0)
                            {
                                LaborAchievement.BonusAmount = item.CommissionForManual.PerformanceAmount;
                            }
                            LaborBonus.BonusRate = item.CommissionForManual.CommionPercent;
                            if (LaborBonus.BonusRate == 0)
                            {
                                LaborBonus.BonusAmount = item.CommissionForManual.CommionAmount;
                            }

                            // Manual figures exist, so the editable figure table is shown; with no
                            // manual figures it is hidden.
                            ViewableEditBonusNumber = true;
                        }
                        else
                        {
                            ViewableEditBonusNumber = false;
                        }
                        // Labor is checked before sale is cleared; the other order could re-check
                        // labor from the sale setter rather than leaving it checked directly.
                        LaborBonusChecked = true;
                        SaleBonusChecked = false;
                    }
                    else if (item.CommissionRuleSourceType == CommissionRuleSourceType.SaleDetail)
                    {
                        // Same copy rules as the labor branch, applied to the sale achievement and
                        // sale commission items.
                        if (item.CommissionForManual != null)
                        {
                            SaleAchievement.BonusRate = item.CommissionForManual.PerformancePercent;
                            if (SaleAchievement.BonusRate == 0)
                            {
                                SaleAchievement.BonusAmount = item.CommissionForManual.PerformanceAmount;
                            }
                            SaleBonus.BonusRate = item.CommissionForManual.CommionPercent;
                            if (SaleBonus.BonusRate == 0)
                            {
                                SaleBonus.BonusAmount = item.CommissionForManual.CommionAmount;
                            }

                            ViewableEditBonusNumber = true;
                        }
                        else
                        {
                            ViewableEditBonusNumber = false;
                        }
                        // Checking sale leaves labor as it was, so a guider can end with both
                        // kinds checked.
                        SaleBonusChecked = true;
                    }
                    else if (item.CommissionRuleSourceType == CommissionRuleSourceType.Achievement)
                    {
                        // Handled exactly like SaleDetail; BuildToSaleGuider writes Achievement
                        // only when labor is disabled and SaleDetail otherwise.
                        if (item.CommissionForManual != null)
                        {
                            SaleAchievement.BonusRate = item.CommissionForManual.PerformancePercent;
                            if (SaleAchievement.BonusRate == 0)
                            {
                                SaleAchievement.BonusAmount = item.CommissionForManual.PerformanceAmount;
                            }
                            SaleBonus.BonusRate = item.CommissionForManual.CommionPercent;
                            if (SaleBonus.BonusRate == 0)
                            {
                                SaleBonus.BonusAmount = item.CommissionForManual.CommionAmount;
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
                // Labor may be checked with no labor commission, for example from designation or
                // the sale setter; when the saved guider has commissions but none of them is
                // labor, labor is cleared again.
                if (LaborBonusChecked && saleGuider.NewSchemeCommissions.Count > 0)
                {
                    // Clearing labor here also clears designation and, if sale is unchecked,
                    // re-checks sale through the LaborBonusChecked setter.
                    if (!saleGuider.NewSchemeCommissions.Any(o => o.CommissionRuleSourceType == CommissionRuleSourceType.Labor))
                        LaborBonusChecked = false;
                }
            }
        }

        /// <summary>
        /// 杞崲涓簊aleGuider
        /// </summary>
        /// <returns></returns>
        public SaleGuider BuildToSaleGuider()
        {
            // Guider has a public setter, so it can be null after construction; the caller then
            // gets null instead of a SaleGuider.
            if (Guider == null)
            {
                return null;
            }
            // The commission list starts empty; a guider with neither labor nor sale checked is
            // returned with no commissions.
            SaleGuider sg = new SaleGuider()
            {
                GuiderUid = Guider.UId,
                GuiderName = Guider.Name,
                GuiderJobNumber = Guider.JobNumber,
                GuiderType = DesignateChecked ? SaleGuiderType.Designate : SaleGuiderType.Indiscriminate,
                NewSchemeCommissions = new List<NewSchemeCommission>(),
            };
            // A labor commission is written only when labor is both checked and enabled; a checked
            // flag alone is not enough.
            if (this.LaborBonusChecked && this.EnableLaborBonus)
            {
                sg.NewSchemeCommissions.Add(new NewSchemeCommission()
                {
                    CommissionRuleSourceType = CommissionRuleSourceType.Labor,
                    CommissionForManual = ViewableEditBonusNumber ? new CommissionForManual()
                    {
                        //鎻愭垚璁剧疆
                        PerformancePercent = this.LaborAchievement?.BonusRate ?? 0,
                        PerformanceAmount = this.LaborAchievement?.BonusAmount ?? 0,
                        CommionAmount = this.LaborBonus?.BonusAmount ?? 0,
                        CommionPercent = this.LaborBonus?.BonusRate ?? 0

                    } : null,
                    GuiderType = sg.GuiderType,
                    guiderPositionUids = guiderPositionUids
                });
            }
            // Manual figures are attached only when ViewableEditBonusNumber is true; otherwise
            // CommissionForManual is null.
            if (this.SaleBonusChecked)
            {
                // The sale commission's source type depends on whether labor is enabled:
                // SaleDetail when it is, Achievement when it is not; ResetBySaleGuider reads both
                // back into the same sale items.
                if (this.EnableLaborBonus)
                {
                    sg.NewSchemeCommissions.Add(new NewSchemeCommission()
                    {
                        CommissionRuleSourceType = CommissionRuleSourceType.SaleDetail,
                        CommissionForManual = ViewableEditBonusNumber ? new CommissionForManual()
                        {
                            //鎻愭垚璁剧疆
                            PerformancePercent = this.SaleAchievement?.BonusRate ?? 0,
                            PerformanceAmount = this.SaleAchievement?.BonusAmount ?? 0,
                            CommionAmount = this.SaleBonus?.BonusAmount ?? 0,
                            CommionPercent = this.SaleBonus?.BonusRate ?? 0
                        } : null,
                        GuiderType = sg.GuiderType,
                        guiderPositionUids = guiderPositionUids
                    });
                }
                else
                {
                    // Labor disabled: SaleBonusChecked always reads true here, so every guider
                    // built without labor gets this Achievement commission.
                    sg.NewSchemeCommissions.Add(new NewSchemeCommission()
                    {
                        CommissionRuleSourceType = CommissionRuleSourceType.Achievement,
                        CommissionForManual = ViewableEditBonusNumber ? new CommissionForManual()
                        {
                            //鎻愭垚璁剧疆
                            PerformancePercent = this.SaleAchievement?.BonusRate ?? 0,
                            PerformanceAmount = this.SaleAchievement?.BonusAmount ?? 0,
                            CommionAmount = this.SaleBonus?.BonusAmount ?? 0,
                            CommionPercent = this.SaleBonus?.BonusRate ?? 0
                        } : null,
                        GuiderType = sg.GuiderType,
                        guiderPositionUids = guiderPositionUids
                    });
                }
            }
            // Example: labor enabled, designated, labor and sale both checked; the result is
            // Designate with a Labor and a SaleDetail commission.
            return sg;
        }

        /// <summary>
        /// Passes both arguments straight to Authenticator and returns its answer; LoadBonusItems
        /// and OpenEditBonusNumberCommand both call it with false and the 有手动修改提成 check.
        /// </summary>
        private bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {

            return Authenticator.CashierAuthentication(enableChangeCashier, cashierAuthKey);

        }
    }
}
