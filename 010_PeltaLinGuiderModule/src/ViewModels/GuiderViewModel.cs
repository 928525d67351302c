/*
 * Builds the grouped list of guiders a user picks from for one ticket item, and turns the picked
 * entries into SaleGuider records when the choice is confirmed. The constructor stores the ticket
 * item and total, builds the groups in LoadGuiderGroups by industry version, then marks entries
 * that match previously saved SaleGuiders through InitGuiders. Every entry placed in a group is
 * also in AllGuider.Guiders, which SelectedGuiders reads, while GuiderGroups holds what the view
 * shows. Sure builds CurrentSaleGuiders with SetSaleGuiders before closing the dialog, and a
 * static flag decides whether that list is also kept in the static cache.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.GuiderModule.ViewModels
{
    public class GuiderViewModel : Bindable
    {
        /// <summary>
        /// Set by the caller after construction; while it is null, Close and Sure leave the window
        /// open.
        /// </summary>
        public INavigationWindowService windowService { get; set; }

        public GuiderViewModel(List<SaleGuider> guiders,V_TicketItem tickteItem=null,decimal? total=null)
        {
            // TicketItem and Total must be assigned before LoadGuiderGroups, which passes them to
            // every GuiderItemViewModel and uses the product uid to query guiders.
            this.TicketItem = tickteItem;
            this.Total = total;
            LoadGuiderGroups();
            // Runs after the groups exist, because it restores earlier choices onto the entries
            // those groups hold.
            InitGuiders(guiders);
            CloseCommand = new ActionCommand(Close);
            SureCommand = new ActionCommand(Sure);
        }

        //初始化
        private void InitGuiders(List<SaleGuider> guiders)
        {
            // Does nothing when there are no saved guiders or no groups. An entry instance shared
            // by several groups is reset once for each group holding it, each time with that
            // group's index and PositionUid.
            if (guiders!=null &&  guiders.Any() && GuiderGroups!=null && GuiderGroups.Any())
            {
                foreach (var guiderGroupViewModel in GuiderGroups)
                {
                    if (guiderGroupViewModel.Guiders!=null&& guiderGroupViewModel.Guiders.Any())
                    {
                        for (int i = 0; i < guiderGroupViewModel.Guiders.Count; i++)
                        {
                            long uid = guiderGroupViewModel.Guiders[i].GuiderUid;
                            // Matching is by GuiderUid only, so one saved SaleGuider marks every
                            // entry for that guider across all groups.
                            var guiderItemViewModel= guiders.Find(o => o.GuiderUid == uid);
                            if (guiderItemViewModel!=null)
                            {
                                guiderGroupViewModel.Guiders[i].ResetBySaleGuider(guiderItemViewModel,i,guiderGroupViewModel.PositionUid);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Null is allowed; the queries then use a null product uid and category uid 0.
        /// </summary>
        private V_TicketItem TicketItem { get; set; }
        private decimal? Total { get; set; }

        /// <summary>
        /// Replaces GuiderGroups and AllGuider. In both KeBiYi branches AllGuider is filled but,
        /// except in the non-catering case of 随心搭, not added to GuiderGroups, so it works only as
        /// the full list behind SelectedGuiders.
        /// </summary>
        public void LoadGuiderGroups()
        {
            GuiderGroups = new ObservableCollection<GuiderGroupViewModel>();
            AllGuider = new GuiderGroupViewModel()
            {
                IsSelected = true,
                Caption = PosClientContext.IndustryVersion==IndustryVersion.KeBiYi? "参与人员".Localize():"全部".Localize(),
                Guiders = new ObservableCollection<GuiderItemViewModel>(),
            };
            // Three layouts follow: 随心搭 under KeBiYi groups by position or shows one flat list;
            // other KeBiYi versions group by tag with an untagged group first; any other industry
            // shows AllGuider first and one group per tag.
            if (PosClientContext.IndustryVersion == IndustryVersion.KeBiYi)
            {
                if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.随心搭)
                {
                    IGuiderRepository guiderRepository = ObjectsContainer.GetObject<IGuiderRepository>();

                    List<GuiderItemViewModel> guiders = guiderRepository.GetGuiders(TicketItem?.ProductUId)
                       .Select(o => new GuiderItemViewModel(o, TicketItem, Total)
                       {
                           SelectAction = SelectGuider
                       }).ToList();

                    // Without a ticket product the category uid falls back to 0, so the catering
                    // layout only applies when a real category of type 餐饮 is found.
                    var category = ObjectsContainer.GetObject<ICategoryRepository>().GetCategoryByUid(TicketItem?.BelongProduct?.categoryUId ?? 0);
                    if (category != null && category.categoryType == (int)CategoryType.餐饮)
                    {
                        var guiderTagMapping = guiderRepository.GetGuiderTagMappingAll();
                        var guiderTags = guiderRepository.GetGuiderTagAll();
                        var guiderPositions = guiderRepository.GetGuiderPositionAll();
                        // Appends each tag name the guider carries to Station, building a
                        // comma-joined string; a null Station concatenates as empty, so tags X
                        // then Y give "X,Y,".
                        foreach (GuiderTag item in guiderTags)
                        {
                            var tempGuiderTagMapping = guiderTagMapping.Where(t => t.guiderTagUid == item.uid);
                            var tempGuiderUidList = tempGuiderTagMapping.Select(t => t.guiderUid).ToList();

                            List<GuiderItemViewModel> tempGuiders = guiders.Where(t => tempGuiderUidList.Contains(t.Guider?.UId ?? 0)).ToList();
                            foreach (var guider in tempGuiders)
                            {
                                guider.Station += item.name + ",";
                            }
                        }
                        //Guider按相同station，分组
                        List<GuiderItemViewModel> otherPositionGuiders = new List<GuiderItemViewModel>();
                        // A guider belongs to the first position whose name occurs anywhere in
                        // Station; this is a substring test, so a position name that is part of a
                        // longer tag name also matches.
                        foreach (var guider in guiders)
                        {
                            bool hasBelong = false;
                            if (guider.Station != null)
                            {
                                foreach (var position in guiderPositions)
                                {
                                    if (guider.Station.Contains(position.name))
                                    {
                                        guider.guiderPositionUids.Add(position.uid);
                                        hasBelong = true;
                                        break;
                                    }
                                }
                            }
                            // Guiders matching no position are collected here and later copied
                            // into every position group.
                            if (!hasBelong)
                            {
                                otherPositionGuiders.Add(guider);
                            }
                        }
                        List<GuiderItemViewModel> hasPositionGuiders = new List<GuiderItemViewModel>();
                        // For each position, the group is built from guiders whose Station
                        // contains the position name plus a fresh copy of each unmatched guider.
                        foreach (var guiderPosition in guiderPositions)
                        {
                            List<GuiderItemViewModel> tempguiders = guiders.Where(t => t.Station != null && t.Station.Contains(guiderPosition.name)).ToList();
                            foreach (var g in otherPositionGuiders)
                            {
                                // A new instance per position, so each copy carries only this
                                // position's uid and can be selected independently.
                                GuiderItemViewModel temhasguider = new GuiderItemViewModel(g.Guider, TicketItem, Total)
                                {
                                    SelectAction = SelectGuider
                                };
                                tempguiders.Add(temhasguider);
                                AllGuider.Guiders.Add(temhasguider);

                            }
                            List<GuiderItemViewModel> temGuiders111 = new List<GuiderItemViewModel>();
                            foreach (var tempguider in tempguiders)
                            {
                                // Reference test: an instance already used by an earlier position
                                // is copied, so a guider tagged "X,Y," becomes one entry in group
                                // X holding uid X and a separate entry in group Y holding uid Y.
                                if (hasPositionGuiders.Find(o => o == tempguider) != null)
                                {
                                    GuiderItemViewModel temhasguider = new GuiderItemViewModel(tempguider.Guider, TicketItem, Total)
                                    {
                                        SelectAction = SelectGuider
                                    };
                                    // The Contains checks avoid adding the uid the first loop
                                    // already gave the original instance for its first matching
                                    // position.
                                    if (!temhasguider.guiderPositionUids.Contains(guiderPosition.uid))
                                    {
                                        temhasguider.guiderPositionUids.Add(guiderPosition.uid);
                                    }
                                    temGuiders111.Add(temhasguider);
                                    AllGuider.Guiders.Add(temhasguider);
                                }
                                else
                                {
                                    if (!tempguider.guiderPositionUids.Contains(guiderPosition.uid))
                                    {
                                        tempguider.guiderPositionUids.Add(guiderPosition.uid);
                                    }
                                    AllGuider.Guiders.Add(tempguider);
                                    temGuiders111.Add(tempguider);
                                }

                            }
                            GuiderGroupViewModel guiderGroup = new GuiderGroupViewModel()
                            {
                                Caption = guiderPosition.name,
                                PositionUid = guiderPosition.uid,
                                IsSelected = false,
                                Guiders = new ObservableCollection<GuiderItemViewModel>(temGuiders111)
                            };
                            // Positions with no guiders are left out of the view.
                            if (guiderGroup.Guiders.Count > 0)
                            {
                                GuiderGroups.Add(guiderGroup);
                            }
                            // Records the instances used so far so the next position copies them
                            // instead of reusing them.
                            hasPositionGuiders = hasPositionGuiders.Union(tempguiders).ToList();
                        }
                    }
                    else
                    {
                        // Non-catering items under 随心搭 get one flat list: AllGuider itself is the
                        // only group.
                        foreach (var item in guiders)
                        {
                            AllGuider.Guiders.Add(item);
                        }
                        GuiderGroups.Add(AllGuider);

                        return;
                    }
                }
                else
                {
                    IGuiderRepository guiderRepository = ObjectsContainer.GetObject<IGuiderRepository>();
                    
                    List<GuiderItemViewModel> guiders = guiderRepository.GetGuiders(TicketItem?.ProductUId)
                    .Select(o => new GuiderItemViewModel(o, TicketItem, Total)
                    {
                        SelectAction = SelectGuider
                    }).ToList();
                    // Starts as every guider; each tagged guider is removed below, leaving the
                    // untagged ones.
                    List<GuiderItemViewModel> guiders1 = new List<GuiderItemViewModel>();
                    foreach (var guider in guiders)
                    {
                        AllGuider.Guiders.Add(guider);
                        guiders1.Add(guider);
                    }
                    var guiderTagMapping = guiderRepository.GetGuiderTagMappingAll();
                    var guiderTags = guiderRepository.GetGuiderTagAll();
                    var guiderTagGroups = guiderRepository.GetGuiderTagGroup("角色");
                   
                    foreach (var item in guiderTags)
                    {
                        // For Reservation and HairDresser, when any "角色" tag groups exist, only
                        // tags belonging to one of those groups form groups; with none, every tag
                        // is used.
                        if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Reservation || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.HairDresser)
                        {
                            if (guiderTagGroups.Any())
                            {
                                var group = guiderTagGroups.Where(t => t.uid == item.groupUid).ToList();
                                if (group == null || group.Count == 0)
                                {
                                    continue;
                                }
                            }
                        }
                       

                        var tempGuiderTagMapping = guiderTagMapping.Where(t => t.guiderTagUid == item.uid);
                        var tempGuiderUidList = tempGuiderTagMapping.Select(t => t.guiderUid).ToList();

                        // Entries are the same instances as in AllGuider, so selecting one in any
                        // group selects it everywhere; a guider with a null Guider maps as uid 0.
                        List<GuiderItemViewModel> tempGuiders = guiders.Where(t => tempGuiderUidList.Contains(t.Guider?.UId ?? 0)).ToList();
                        GuiderGroupViewModel guiderGroup = new GuiderGroupViewModel()
                        {
                            Caption = item.name,
                            IsSelected = false,
                            Guiders = new ObservableCollection<GuiderItemViewModel>(tempGuiders)
                        };
                        if (guiderGroup.Guiders.Count>0)
                        {
                            GuiderGroups.Add(guiderGroup);
                        }
                        
                        // A guider in a skipped tag is not removed here, so it stays in the
                        // untagged group.
                        foreach (var tempGuider in tempGuiders)
                        {
                            guiders1.Remove(tempGuider);
                        }
                    }
                    GuiderGroupViewModel guiderGroup1 = new GuiderGroupViewModel()
                    {
                        Caption = "参与人员".Localize(),
                        IsSelected = false,
                        Guiders = new ObservableCollection<GuiderItemViewModel>(guiders1)
                    };
                    if (guiderGroup1.Guiders.Count > 0)
                    {
                        // The untagged group is placed first and only when it has members.
                        GuiderGroups.Insert(0, guiderGroup1);
                    }
                    
                    
                }

            }
            else
            { 
                IGuiderRepository guiderRepository = ObjectsContainer.GetObject<IGuiderRepository>();

                // One call returns the guiders for the product together with all tags and tag
                // mappings.
                guiderRepository.GetGuiderAndTagsAndTagMapping(TicketItem?.ProductUId, true, out IEnumerable<Guider> guiderOutList, out IEnumerable<GuiderTag> guiderTags, out IEnumerable<GuiderTagMapping> guiderTagMapping);
                List<GuiderItemViewModel> guiders = new List<GuiderItemViewModel>();
                // AllGuider.Guiders is empty at this point, so the rebuilt collection holds
                // exactly the loaded guiders.
                List<GuiderItemViewModel> allGuiders = new List<GuiderItemViewModel>(AllGuider.Guiders);
                foreach (var g in guiderOutList)
                {
                    GuiderItemViewModel guiderItemViewModel = new GuiderItemViewModel(g, TicketItem, Total)
                    {
                        SelectAction = SelectGuider
                    };
                    guiders.Add(guiderItemViewModel);
                    allGuiders.Add(guiderItemViewModel);
                }
                AllGuider.Guiders = new ObservableCollection<GuiderItemViewModel>(allGuiders);
                // AllGuider goes in first and is the only group created with IsSelected true.
                GuiderGroups.Add(AllGuider);
                foreach (var item in guiderTags)
                {
                    var tempGuiderTagMapping = guiderTagMapping.Where(t => t.guiderTagUid == item.uid);
                    var tempGuiderUidList = tempGuiderTagMapping.Select(t => t.guiderUid).ToList();

                    List<GuiderItemViewModel> tempGuiders = guiders.Where(t => tempGuiderUidList.Contains(t.Guider?.UId ?? 0)).ToList();
                    GuiderGroupViewModel guiderGroup = new GuiderGroupViewModel()
                    {
                        Caption = item.name,
                        IsSelected = false,
                        Guiders = new ObservableCollection<GuiderItemViewModel>(tempGuiders)
                    };
                    // Unlike the KeBiYi branches, tag groups are added even when empty.
                    GuiderGroups.Add(guiderGroup);
                }

            }
        }

        private ObservableCollection<GuiderGroupViewModel> guiderGroups;
        public ObservableCollection<GuiderGroupViewModel> GuiderGroups
        {
            get { return guiderGroups; }
            set
            {
                guiderGroups = value;
                RaiseNotifyPropertyChanged("GuiderGroups");
            }
        }

        private GuiderItemViewModel currentSelectGuider;
        /// <summary>
        /// Assigned through each entry's SelectAction; any non-null value also turns on
        /// IsShowDetail.
        /// </summary>
        public GuiderItemViewModel CurrentSelectGuider
        {
            get { return currentSelectGuider; }
            set
            {
                currentSelectGuider = value;
                IsShowDetail = currentSelectGuider != null;
                RaiseNotifyPropertyChanged("CurrentSelectGuider");
            }
        }

        private bool isShowDetail;
        public bool IsShowDetail
        {
            get { return isShowDetail; }
            set
            {
                isShowDetail = value;
                RaiseNotifyPropertyChanged("IsShowDetail");
            }
        }
        /// <summary>
        /// Handed to every GuiderItemViewModel as SelectAction so an entry can report itself as the
        /// current one.
        /// </summary>
        private void SelectGuider(GuiderItemViewModel guiderItemViewModel)
        {
            CurrentSelectGuider = guiderItemViewModel;
        }

        /// <summary>
        /// Holds every entry that can be selected, including per-position copies, so
        /// SelectedGuiders reads only this list.
        /// </summary>
        public GuiderGroupViewModel AllGuider { get; set; }

        public IViewCommand CloseCommand { get; }
        public IViewCommand SureCommand { get; }

        /// <summary>
        /// Sets DialogResult false before closing so the caller can tell a cancel from a
        /// confirmation.
        /// </summary>
        private void Close()
        {
            if (windowService != null)
            {
                windowService.CurrentWindow.DialogResult = false;
                windowService.CloseWindow();
            }
        }
        private void Sure()
        {
            // Built before the window check, so CurrentSaleGuiders is filled even when no window
            // service is set.
            CurrentSaleGuiders= SetSaleGuiders();
            if (windowService != null)
            {
                windowService.CurrentWindow.DialogResult = true;
                windowService.CloseWindow();
            }
        }

        public IEnumerable<GuiderItemViewModel> SelectedGuiders
        {
            get
            {
               // Returns a snapshot list; later selection changes do not alter it.
               return AllGuider.Guiders.Where(o => o.IsSelected).ToList();
            }
        }
        /// <summary>
        /// Static, so the setting is shared by every instance in the process.
        /// </summary>
        static bool isLoadGuiderListCache;

        //缓存
        static List<SaleGuider> saleGuidersCache = new List<SaleGuider>();
        /// <summary>
        /// Static and replaced by SetSaleGuiders; it becomes null when caching is off at confirm
        /// time.
        /// </summary>
        public static List<SaleGuider> SaleGuidersCache
        {
            get
            {                
                return saleGuidersCache;
            }
            set
            {
                saleGuidersCache = value;
            }
        }
        //是否启用缓存 默认为false
        public bool IsLoadGuiderListCache
        {
            get
            {
                // Returns only the in-memory value; the persisted setting is not read back here.
                return isLoadGuiderListCache;
            }
            set
            {
                isLoadGuiderListCache = value;
                // Persists "1" or "0" under IsLoadGuiderListCacheForLeisure each time the value is
                // set, even when it does not change.
                PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>().Set(SystemSettingKey.IsLoadGuiderListCacheForLeisure, isLoadGuiderListCache ? "1" : "0");
                RaiseNotifyPropertyChanged("IsLoadGuiderListCache");
            }
        }

        public List<SaleGuider> CurrentSaleGuiders { get; set; }
        /// <summary>
        /// Builds one SaleGuider per distinct guider from the selected entries and, by the caching
        /// flag, stores or clears the static cache.
        /// </summary>
        public List<SaleGuider> SetSaleGuiders()
        {
            List<SaleGuider> saleGuiders = new List<SaleGuider>();
            try
            {
                foreach (var item in SelectedGuiders)
                {
                    var saleGuider = item.BuildToSaleGuider();
                    // A guider can be selected twice when the catering layout gave it one entry
                    // per position; the second entry is merged into the first record.
                    var repeatSaleGuider = saleGuiders.Find(o => o.GuiderUid == item.Guider.UId);
                    if (repeatSaleGuider != null)
                    {
                        // Merges only when no existing commission already covers any of this
                        // entry's position uids. An entry with no position uids tests an empty
                        // list, Find returns null, and its commissions are merged.
                        if (repeatSaleGuider.NewSchemeCommissions.Find(o => (item?.guiderPositionUids ?? new List<long> { }).Any(uid => o.guiderPositionUids.Contains(uid))) == null)
                        {
                            // Union also drops commissions already present by the type's equality.
                            repeatSaleGuider.NewSchemeCommissions = repeatSaleGuider.NewSchemeCommissions.Union(saleGuider.NewSchemeCommissions).ToList();
                        }

                    }
                    else if (saleGuider != null)
                    {

                        saleGuiders.Add(saleGuider);
                    }

                }

                if (IsLoadGuiderListCache)
                {
                    saleGuidersCache = saleGuiders;
                }
                else
                {
                    // With caching off the cache is cleared to null, not to an empty list.
                    saleGuidersCache = null;
                }

            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown; the records built before the failure
                // are still returned and the cache is left as it was.
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                
            }
            return saleGuiders;
        }

    }
}
