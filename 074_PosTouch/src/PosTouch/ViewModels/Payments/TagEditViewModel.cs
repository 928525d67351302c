/*
 * Builds the tag-picking state for a payment page and passes the chosen tags back to it. Load
 * fetches the enabled ticket tag groups and tags from UserTicketTagManager, puts an extra group
 * with uid 0 in front, and wraps each group and its tags in nested view models. Each
 * TagItemViewModel keeps a reference to this view model. Its SelectCommand flips IsSelect and
 * calls Refresh, which keeps SelectTagItems in step with the flags. ConfirmCommand checks that
 * every group with IsRequire 1 has at least one selected item, then copies the selection into
 * pageViewModel.SelectTags.
 */
using PeltaLin.PaymentModule;
namespace PosTouch.ViewModels.Payments
{
    using log4net;
    using PeltaLin;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Core;
    using PosTouch.Views;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Windows.Forms;

    public partial class TagEditViewModel : TicketOperateViewModel
    {
        /// <summary>
        /// Set only by InitData, so it stays null until Load runs.
        /// </summary>
        private ObservableCollection<TagGroupViewModel> tagGroups;
        /// <summary>
        /// Holds the picks in click order. Refresh creates it on the first click, so it is null
        /// before that, and ConfirmCommand allows for that.
        /// </summary>
        private ObservableCollection<TagItemViewModel> selectTagItems;

        private List<UserTicketTagGroup> userTicketTagGroups = new List<UserTicketTagGroup>();
        private List<UserTicketTag> userTicketTags = new List<UserTicketTag>();
        public TagEditViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context) : base(pageViewModel, context)
        {

        }

        /// <summary>
        /// Each call rebuilds TagGroups from fresh view models, but SelectTagItems is not reset
        /// here.
        /// </summary>
        public override void Load()
        {
            InitData();
        }
        private void InitData()
        {

            userTicketTagGroups = UserTicketTagManager.GetAllEnableUserTicketTagGroups();
            //添加一个默认分组
            var defaultGroup = new UserTicketTagGroup()
            {
                uid = 0, 
                name = "默认".Localize(),
                isRequired = 0, 
                groupType = 0, 
                orderIndex = 0 
            };
            // Index 0 puts the uid-0 group first in the list, and tags whose groupUid is 0 are
            // listed under it.
            userTicketTagGroups.Insert(0, defaultGroup);
            userTicketTags = UserTicketTagManager.GetAllEnableUserTicketTags();

            ObservableCollection<TagGroupViewModel> groups = new ObservableCollection<TagGroupViewModel>();
            foreach (var group in userTicketTagGroups)
            {
                // A tag whose groupUid matches no enabled group and is not 0 ends up in no group
                // and cannot be picked.
                var temp = userTicketTags.Where(T => T.groupUid == group.uid);
                ObservableCollection<TagItemViewModel> tagItems = new ObservableCollection<TagItemViewModel>();
                foreach (var item in temp)
                {
                    // Each item copies its group's IsRequire and GroupType, so Refresh can apply
                    // the group's rule from the item alone.
                    tagItems.Add(new TagItemViewModel(this)
                    {
                        Uid = item.uid,
                        Name = item.name,
                        IsRequire = group.isRequired,
                        GroupType = group.groupType,
                        GroupUid = item.groupUid,
                    });
                }
                // The display name is the group name followed by two localized labels in brackets.
                // The first label comes from groupType, where 1 gives one label and any other
                // value gives the other. The second comes from isRequired in the same way.
                string groupName = string.Format("{0}({1}-{2})"
                    , group.name, (group.groupType == 1 ? "单选".Localize() : "多选".Localize())
                    , (group.isRequired == 1 ? "必选".Localize() : "非必选".Localize()));
                // Uid is the group's uid, and ConfirmCommand matches each selected item's GroupUid
                // against it.
                TagGroupViewModel gm = new TagGroupViewModel()
                {
                    Uid = group.uid,
                    GroupName = groupName,
                    IsRequire = group.isRequired,
                    GroupType = group.groupType,
                    TagItems = tagItems,
                };
                groups.Add(gm);
            }
            TagGroups = groups;
        }

        public ObservableCollection<TagGroupViewModel> TagGroups
        {
            get
            {
                return this.tagGroups;
            }
            set
            {
                this.tagGroups = value;
                this.NotifyPropertyChanged(o => o.TagGroups);
            }
        }

        public ObservableCollection<TagItemViewModel> SelectTagItems
        {
            get
            {
                return selectTagItems;
            }
            set
            {
                selectTagItems = value;
                this.NotifyPropertyChanged(o => o.SelectTagItems);
            }
        }

        /// <summary>
        /// Called by SelectCommand after the flag is flipped, so isSelect is the item's new state,
        /// not its old one.
        /// </summary>
        public void Refresh(TagItemViewModel item, bool isSelect)
        {
            if (SelectTagItems == null)
                SelectTagItems = new ObservableCollection<TagItemViewModel>();

            if (isSelect)
            {
                //单选
                if (item.GroupType == 1)
                {
                    // The list is copied with ToList before the loop, so removing items from
                    // SelectTagItems inside the loop is not a problem. For example, if group 5 has
                    // A picked and B is clicked, A's flag is cleared, A is removed and B is added,
                    // which leaves only B from that group.
                    List<TagItemViewModel> removeItems = SelectTagItems?.Where(T => T.GroupUid == item.GroupUid)?.ToList();
                    if(removeItems != null && removeItems.Count()>0)
                    {
                        for (int i = removeItems.Count - 1; i >= 0; i--)
                        {
                            removeItems[i].IsSelect = false;
                            SelectTagItems.Remove(removeItems[i]);
                        }
                        this.SelectTagItems.Add(item);
                    }
                    else
                       this.SelectTagItems.Add(item);
                }
                else
                {
                    // Any GroupType other than 1 allows several picks per group, and Contains
                    // stops the same item from being added twice.
                    if (!this.SelectTagItems.Contains(item))
                        this.SelectTagItems.Add(item);
                }
            }
            else
            {
                // Clearing a pick removes only this item and leaves other picks in its group
                // alone.
                if (this.SelectTagItems.Contains(item))
                    this.SelectTagItems.Remove(item);
            }
        }

        /// <summary>
        /// Each read of the property builds a new command instance.
        /// </summary>
        public override IViewCommand ConfirmCommand 
        { 
            get 
            { 
                return new ActionCommand(obj => 
                {
                    var requireGroup = TagGroups?.Where(T => T.IsRequire == 1)?.ToList();
                    if (requireGroup !=null && requireGroup.Count > 0 )
                    {
                        string GroupNames = "";
                        foreach (var item in requireGroup)
                        {
                            // A required group counts as satisfied if any selected item has the
                            // group's Uid as its GroupUid.
                            var t = SelectTagItems?.FirstOrDefault(T => T.GroupUid == item.Uid);
                            if (t == null)
                                GroupNames += item.GroupName + "、";
                        }
                        if(!string.IsNullOrEmpty(GroupNames))
                        {
                            // Drops the trailing separator, so two missing groups G1 and G2 give
                            // "G1、G2" instead of "G1、G2、".
                            GroupNames = GroupNames.Substring(0,GroupNames.Length-1);
                            AppMessageBox.Show(string.Format("标签组{0}为必选组，请确认！".Localize(),GroupNames), FormStartPosition.CenterScreen);
                            // Returning here leaves the page's SelectTags as it was.
                            return;
                        }
                    }

                    // The page gets its own collection, so later Refresh calls do not change it,
                    // though it holds the same item instances.
                    ObservableCollection<TagItemViewModel> selectItems = new ObservableCollection<TagItemViewModel>();
                    if (SelectTagItems != null && SelectTagItems.Count > 0)
                    {
                        foreach (var item in SelectTagItems)
                        {
                            selectItems.Add(item);
                        }
                    }
                    pageViewModel.SelectTags = selectItems;
                    pageViewModel.PaymentOpratePageData = this.pageViewModel;
                });
            }
        }
        /// <summary>
        /// Only TagItems raises a change notification. The other properties are plain
        /// auto-properties, so setting them after binding does not notify.
        /// </summary>
        public class TagGroupViewModel : BaseWinFormViewModel<TagGroupViewModel>
        {
            private ObservableCollection<TagItemViewModel> tagItems;
            public TagGroupViewModel()
            {

            }
            public ObservableCollection<TagItemViewModel> TagItems
            {
                get
                {
                    return this.tagItems;
                }
                set
                {
                    this.tagItems = value;
                    this.NotifyPropertyChanged(o => o.TagItems);
                }
            }
            public long Uid { get; set; }

            public string GroupName { get; set; }
            public int IsRequire { get; set; }
            public int GroupType { get; set; }
        }
        /// <summary>
        /// Each item carries a copy of its group's data and a reference to its TagEditViewModel.
        /// </summary>
        public class TagItemViewModel : BaseWinFormViewModel<TagItemViewModel>
        {
            private bool isSelect = false;
            public TagItemViewModel(TagEditViewModel model)
            {
                parentModel = model;
            }
            /// <summary>
            /// Set only by the constructor and used by SelectCommand to report toggles.
            /// </summary>
            TagEditViewModel parentModel { get; set; }
            public bool IsSelect
            {
                get
                {
                    return this.isSelect;
                }
                set
                {
                    this.isSelect = value;
                    this.NotifyPropertyChanged(o => o.IsSelect);
                }
            }
            public long Uid { get; set; }

            public int IsRequire { get; set; }

            public string Name { get; set; }
            public int GroupType { get; set; }
            public long GroupUid { get; set; }
            

            public IViewCommand SelectCommand
            {
                get
                {
                    return new ActionCommand(obj =>
                    {
                        // IsSelect is flipped before Refresh is called, so Refresh receives the
                        // new value.
                        IsSelect = !IsSelect;
                        parentModel.Refresh(this,IsSelect);
                    });
                }
            }

        }
    }
}
