/*
 * Lets the user pick order tags, grouped by tag group, and stores the chosen tag uids and names in
 * the payment context. Three collections share the same tag instances: the groups with their tags,
 * the committed selection matching the context's SelectedTagUIds, and a working draft. Each tag
 * carries Select and Unselect commands that edit the draft and apply the single-select rule of its
 * group. Confirm checks required groups, sends the draft's uids to the context and then commits
 * the draft locally. A snapshot of the committed selection is taken on each select, and closing
 * the page restores it unless confirm or unselect ran. HasBeenSet applies the required-group check
 * at checkout for three entrances and may open the editor once.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using PosTouch;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    public class TagEditViewModel : OrderOperateViewModel
    {
        /// <summary>
        /// Rebuilt from the tag service on every OnSelect, so tag instances are replaced each time.
        /// </summary>
        private readonly ObservableCollection<TagGroupViewModel> _tagGroups = new ObservableCollection<TagGroupViewModel>();

        /// <summary>
        /// Working draft changed by SelectTag and UnselectTag; OnConfirm sends this to the context.
        /// </summary>
        private readonly ObservableCollection<TagItemViewModel> _selectingTags = new ObservableCollection<TagItemViewModel>();

        /// <summary>
        /// Committed selection; set from the context's uids on select and from the draft on
        /// confirm.
        /// </summary>
        private readonly ObservableCollection<TagItemViewModel> _selectedTags = new ObservableCollection<TagItemViewModel>();


        public ReadOnlyObservableCollection<TagGroupViewModel> TagGroups { get; }

        public ReadOnlyObservableCollection<TagItemViewModel> SelectingTags { get; }
        public ReadOnlyObservableCollection<TagItemViewModel> SelectedTags { get; }

        public TagEditViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) : base(paymentPageViewModel, context)
        {
            TagGroups = new ReadOnlyObservableCollection<TagGroupViewModel>(_tagGroups);
            SelectingTags = new ReadOnlyObservableCollection<TagItemViewModel>(_selectingTags);
            SelectedTags = new ReadOnlyObservableCollection<TagItemViewModel>(_selectedTags);
            Caption = "Key_单据标签".Localize();
        }


        internal override void InitData()
        {
            // Calls OnSelect directly, so groups, selection and backup are built before the editor
            // is first shown.
            OnSelect();
        }


        protected override bool OnSelect()
        {
            // Cleared so that closing without confirming or unselecting restores the backup taken
            // below.
            _saveChanges = false;


            _tagGroups.Clear();
            _tagGroups.AddRange(GetTagGroupData());

            _selectedTags.Clear();


            // Tags are matched by uid only, and each match is flagged and added in group order.
            if (Context.SelectedTagUIds != null && Context.SelectedTagUIds.Any())
            {
                foreach (var tagGroup in TagGroups)
                {
                    foreach (var tag in tagGroup.TagItems)
                    {
                        if (Context.SelectedTagUIds.Contains(tag.TagUid))
                        {
                            tag.IsSelect = true;
                            _selectedTags.Add(tag);
                        }
                    }
                }
            }


            _selectingTags.Clear();
            // The draft starts as a copy of the committed selection, and every other tag's
            // IsSelect flag is cleared on the way.
            _selectingTags.AddRange(GetSelectedTags(_tagGroups, _selectedTags));

            BackupSelectedTagsData();

            return true;
        }

        protected override bool OnUnselect()
        {
            // The context is cleared first; if it refuses, the message is shown and no local state
            // changes.
            if (!Context.SetOrderTags(new List<long>(), out var errMsg))
            {
                Controller.ShowMessage(errMsg);
                return false;
            }

            Context.SetTags(null);
            _selectedTags.Clear();
            _selectingTags.Clear();
            _saveChanges = true;
            return true;
        }

        protected override bool OnConfirm()
        {
            if (!CheckSelectTagOfRequireGroup(SelectingTags, out var msg))
            {
                Controller.ShowMessage(msg);
                return false;
            }

            // A set, so each uid is sent once even if the draft held duplicates.
            var selectedTagUids = new HashSet<long>();
            if (_selectingTags.Any())
            {
                foreach (var tag in _selectingTags)
                {
                    selectedTagUids.Add(tag.TagUid);
                }
            }

            if (!Context.SetOrderTags(selectedTagUids, out var errMsg))
            {
                Controller.ShowMessage(errMsg);
                return false;
            }

            // The local commit happens only after the context accepts the uids, so the two stay in
            // step.
            _selectedTags.Clear();
            _selectedTags.AddRange(_selectingTags);

            Context.SetTags(_selectedTags.Select(o => o.Name));

            _saveChanges = true;
            return true;
        }


        /// <summary>
        /// True after OnConfirm or OnUnselect and reset by OnSelect; OnClosePage uses it to decide
        /// whether to restore the backup.
        /// </summary>
        private bool _saveChanges = false;

        protected override bool OnClosePage()
        {
            if (!_saveChanges)
            {
                RecoverySelectedTagsData();
            }
            return true;
        }



        /// <summary>
        /// Fails when any required group has no tag in the given set. The message lists the missing
        /// groups joined by "、": required groups A and B with nothing from either give "A、B", and
        /// the Substring call drops the trailing separator. Tags are matched by group uid only.
        /// </summary>
        private bool CheckSelectTagOfRequireGroup(IEnumerable<TagItemViewModel> selectedTags, out string msg)
        {
            msg = "";


            var requireGroups = TagGroups?.Where(item => item.IsRequire)?.ToList();
            if (requireGroups != null && requireGroups.Count > 0)
            {
                var errGroupNames = "";
                foreach (var requireGroup in requireGroups)
                {
                    if (selectedTags?.FirstOrDefault(item => item.TagGroupUid == requireGroup.TagGroupUid) == null)
                    {
                        errGroupNames += requireGroup.Name + "、";
                    }
                }

                if (!string.IsNullOrEmpty(errGroupNames))
                {
                    errGroupNames = errGroupNames.Substring(0, errGroupNames.Length - 1);
                    msg = string.Format("Key_标签组_F0_为必选组".Localize(), errGroupNames);
                    return false;
                }
            }


            return true;
        }




        public override bool HasBeenSet(out string msg)
        {
            msg = "";


            // Other entrances pass without checks.
            if (PaymentEntrance == PaymentEntrance.Default || 
                PaymentEntrance == PaymentEntrance.OnAccount|| 
                PaymentEntrance == PaymentEntrance.Opening)
            {
                var isSelecteTag = false;
                while (true)
                {
                    // With no required group loaded there is nothing to enforce; this check runs
                    // on each pass because Select rebuilds TagGroups.
                    if (TagGroups?.Where(o => o.IsRequire).ToList()?.Any() != true)
                    {
                        break;
                    }

                    var selectedTagUids = Context.SelectedTagUIds ?? new List<long>();
                    var allTags = new List<TagItemViewModel>();
                    foreach (var tagGroup in TagGroups)
                    {
                        if (tagGroup.TagItems != null)
                        {
                            allTags.AddRange(tagGroup.TagItems);
                        }
                    }


                    // The check uses the context's stored uids, not the draft, so only a confirmed
                    // selection satisfies it.
                    var selectedTags = allTags.Where(o => selectedTagUids.Contains(o.TagUid)).ToList();
                    if (CheckSelectTagOfRequireGroup(selectedTags, out msg))
                    {
                        break;
                    }

                    // The first failure opens the editor once; a failure after that returns false
                    // with the message from CheckSelectTagOfRequireGroup.
                    if (isSelecteTag) return false;
                    isSelecteTag = true;

                    Select();
                }

                return true;
            }

            return true;
        }



        /// <summary>
        /// Null arguments count as empty. A tag is kept when both its group uid and tag uid match,
        /// and every tag's IsSelect flag is set or cleared, so the result follows group and tag
        /// order rather than the order of selection.
        /// </summary>
        private List<TagItemViewModel> GetSelectedTags(IEnumerable<TagGroupViewModel> tagGroups, IEnumerable<TagItemViewModel> selectedTags)
        {
            if (tagGroups == null)
            {
                tagGroups = new List<TagGroupViewModel>();
                
            }
            if (selectedTags == null)
            {
                selectedTags = new List<TagItemViewModel>();
            }



            List<TagItemViewModel> result = new List<TagItemViewModel>();


            foreach (var tagGroup in tagGroups)
            {
                foreach (var tag in tagGroup.TagItems)
                {

                    if (selectedTags.Any(item => item.TagGroupUid == tag.TagGroupUid && item.TagUid == tag.TagUid))
                    {
                        tag.IsSelect = true;

                        result.Add(tag);
                    }
                    else
                    {
                        tag.IsSelect = false;
                    }
                }
            }

            return result;
        }

        private void SelectTag(TagItemViewModel targetTag)
        {
            // Already flagged and in the draft means nothing to do.
            if (targetTag.IsSelect && _selectingTags.Contains(targetTag)) return;

            targetTag.IsSelect = true;

            var tagGroup = _tagGroups.FirstOrDefault(item => targetTag.TagGroupUid == item.TagGroupUid);
            // The flag is already set by this point, so a tag whose group is not loaded stays
            // flagged but is not added to the draft.
            if (tagGroup == null) return;

            if (tagGroup.IsSingleSelect)
            {
                // Single-select group: the other draft tags of this group are unselected from a
                // copied list, so removing them from the draft does not disturb the loop, and then
                // the target is added.
                var tagItems = _selectingTags.Where(item => item.TagGroupUid == targetTag.TagGroupUid)?.ToList();
                if (tagItems != null && tagItems.Any())
                {
                    for (var i = tagItems.Count - 1; i >= 0; i--)
                    {
                        UnselectTag(tagItems[i]);
                    }
                }

                _selectingTags.Add(targetTag);
            }
            else
            {
                // Multi-select groups only add the tag when it is missing, so the draft holds no
                // duplicates.
                if (!_selectingTags.Contains(targetTag)) _selectingTags.Add(targetTag);
            }
        }

        private void UnselectTag(TagItemViewModel targetTag)
        {
            // Returns early only when the tag is both unflagged and absent; otherwise both the
            // flag and the draft entry are cleared.
            if (!targetTag.IsSelect && !_selectingTags.Contains(targetTag)) return;

            targetTag.IsSelect = false;

            _selectingTags.Remove(targetTag);
        }

        private List<TagGroupViewModel> GetTagGroupData()
        {
            var userTicketTagGroups = UserTicketTagService.GetAllEnableUserTicketTagGroups();
            // A synthetic group with uid 0, not required and of group type 0, is placed first to
            // hold tags whose groupUid is 0.
            var defaultGroup = new UserTicketTagGroup() { uid = 0, name = "默认".Localize(), isRequired = 0, groupType = 0, orderIndex = 0 };
            userTicketTagGroups.Insert(0, defaultGroup);

            var userTicketTags = UserTicketTagService.GetAllEnableUserTicketTags();

            var tagGroups = new List<TagGroupViewModel>();

            foreach (var group in userTicketTagGroups)
            {
                // Tags whose groupUid matches no group in the list are not shown.
                var tags = userTicketTags.Where(T => T.groupUid == group.uid);
                
                var vmTags = new List<TagItemViewModel>();

                foreach (var tag in tags)
                {
                    // Each tag gets commands bound to this view model's SelectTag and UnselectTag,
                    // so the draft and the single-select rule are enforced here.
                    vmTags.Add(new TagItemViewModel(tag)
                    {
                        SelectCommand = new ActionCommand<TagItemViewModel>(SelectTag),
                        UnselectCommand = new ActionCommand<TagItemViewModel>(UnselectTag),
                    });
                }

                var tagGroup = new TagGroupViewModel(group, vmTags);
                tagGroups.Add(tagGroup);
            }

            return tagGroups;
        }

        private List<TagItemViewModel> backupSelectedTags;
        private void BackupSelectedTagsData()
        {
            if (_selectedTags == null)
            {
                backupSelectedTags = new List<TagItemViewModel>();
                return;
            }
            // ToList takes a new list of the same tag instances, so later changes to _selectedTags
            // do not alter the backup.
            backupSelectedTags = _selectedTags.ToList();
        }

        /// <summary>
        /// Both the draft and the committed list return to the snapshot; tags' IsSelect flags are
        /// not touched here.
        /// </summary>
        private void RecoverySelectedTagsData()
        {
            _selectingTags.Clear();

            _selectingTags.AddRange(backupSelectedTags);

            _selectedTags.Clear();

            _selectedTags.AddRange(backupSelectedTags);
        }
    }




    /// <summary>
    /// isRequired and groupType become flags only when they equal 1; any other value gives false,
    /// which makes the group optional and multi-select. The tags are copied into a new collection
    /// at construction, null counts as empty, and the list is fixed afterwards.
    /// </summary>
    public class TagGroupViewModel : Bindable
    {
        public TagGroupViewModel(UserTicketTagGroup tagGroup, IEnumerable<TagItemViewModel> tags)
        {
            TagGroupUid = tagGroup.uid;
            Name = tagGroup.name;

            IsRequire = tagGroup.isRequired == 1;
            IsSingleSelect = tagGroup.groupType == 1;

            TagItems = new ReadOnlyObservableCollection<TagItemViewModel>(new ObservableCollection<TagItemViewModel>(tags ?? new List<TagItemViewModel>()));
        }

        public ReadOnlyObservableCollection<TagItemViewModel> TagItems { get; }


        public long TagGroupUid { get; }


        public string Name { get; }


        public bool IsRequire { get; }


        public bool IsSingleSelect { get; }
    }
}
