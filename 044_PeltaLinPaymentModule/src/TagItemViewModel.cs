using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 标签数据
    /// </summary>
    public class TagItemViewModel : Bindable
    {
        /// <summary>
        /// Backing field for IsSelect; the setter raises the change notification under the name
        /// "IsSelect".
        /// </summary>
        private bool isSelect;

        /// <summary>
        /// Copies uid, name and group uid from the tag once; later changes to the tag are not
        /// reflected in these read-only properties.
        /// </summary>
        public TagItemViewModel(UserTicketTag tag)
        {
            _tag = tag;
            TagUid = tag.uid;
            Name = tag.name;
            TagGroupUid = tag.groupUid;
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                // The notified name matches the property name, so a binding to "IsSelect"
                // receives the notification from this setter.
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }

        /// <summary>
        /// 标签uid
        /// </summary>
        public long TagUid { get; }

        /// <summary>
        /// 标签名称
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 所属标签组uid
        /// </summary>
        public long TagGroupUid { get; }

        /// <summary>
        /// 选中命令
        /// </summary>
        public IViewCommand SelectCommand { get; set; }

        /// <summary>
        /// 取消选中命令
        /// </summary>
        public IViewCommand UnselectCommand { get; set; }

        private UserTicketTag _tag { get; set; }

    }
}
