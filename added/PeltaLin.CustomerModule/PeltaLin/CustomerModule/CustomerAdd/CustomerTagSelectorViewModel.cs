using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// The member tags to choose from in SelectCustomerTagPage (written from the page): the till's tag
    /// groups with their tags; a group marked required (isRequired 1) takes one tag only. The page's
    /// confirm calls SetSelectCustomerGroup, which keeps the chosen tags in SelectedTags for the caller.
    /// </summary>
    public class CustomerTagSelectorViewModel : Bindable
    {
        public CustomerTagSelectorViewModel(IEnumerable<long> selectedTagUids = null)
        {
            var selected = new HashSet<long>(selectedTagUids ?? Enumerable.Empty<long>());
            var repository = InstanceFactory.Current.GetInstance<ICustomerTagRepository>();
            var groups = repository.GetAll() ?? new List<CustomerTagGroup>();
            var tags = repository.GetCustomerTagAll() ?? new List<CustomerTag>();
            TagGroups = groups.Select(g => new CustomerTagGroupItem(g, tags.Where(t => t.groupUid == g.uid), selected)).ToList();
            SelectedTags = tags.Where(t => selected.Contains(t.Uid)).ToList();
        }

        public List<CustomerTagGroupItem> TagGroups { get; private set; }

        /// <summary>The tags chosen when the page was last confirmed.</summary>
        public List<CustomerTag> SelectedTags { get; private set; }

        /// <summary>Keeps the tags chosen on the page as the selection.</summary>
        public void SetSelectCustomerGroup()
        {
            SelectedTags = TagGroups.SelectMany(g => g.Tags).Where(t => t.IsSelect).Select(t => t.Tag).ToList();
            RaiseNotifyPropertyChanged("SelectedTags");
        }
    }

    /// <summary>One tag group of the selector.</summary>
    public class CustomerTagGroupItem : Bindable
    {
        public CustomerTagGroupItem(CustomerTagGroup group, IEnumerable<CustomerTag> tags, ICollection<long> selected)
        {
            Name = group.name;
            IsSingleSelect = group.isRequired == 1;
            Tags = tags.Select(t => new CustomerTagItem(t, this) { IsSelect = selected.Contains(t.Uid) }).ToList();
        }

        public string Name { get; private set; }

        public bool IsSingleSelect { get; private set; }

        public List<CustomerTagItem> Tags { get; private set; }
    }

    /// <summary>One tag of a group; choosing it in a single-choice group clears the group's other tags.</summary>
    public class CustomerTagItem : Bindable
    {
        private readonly CustomerTagGroupItem group;
        private bool isSelect;

        public CustomerTagItem(CustomerTag tag, CustomerTagGroupItem group)
        {
            Tag = tag;
            this.group = group;
            SelectCommand = new ActionCommand(Toggle);
        }

        public CustomerTag Tag { get; private set; }

        public string Name => Tag.Name;

        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }

        public IViewCommand SelectCommand { get; private set; }

        private void Toggle()
        {
            if (!IsSelect && group.IsSingleSelect)
            {
                group.Tags.ForEach(t => t.IsSelect = false);
            }
            IsSelect = !IsSelect;
        }
    }
}
