/*
 * Wraps a Guider entity as a selectable list entry, copying its UId, name and job number into
 * properties that raise change notifications. When the item is given an owning
 * CustomerCreditViewModel, selecting it deselects every other entry in that owner's SelectGuiders
 * list, so at most one guider stays selected. Deselecting an entry, directly or through another
 * entry's selection, also clears its IsDesignated flag.
 */
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Customers
{
    /// <summary>
    /// 选择导购员控件对象
    /// </summary>
    public class GuiderItemViewModel : BaseWinFormViewModel<GuiderItemViewModel>
    {
        /// <summary>
        /// Optional back-reference to the owner; when it is null, selecting this item leaves the
        /// other entries untouched.
        /// </summary>
        public CustomerCreditViewModel _customerCreditViewModel;
        private long guiderUid;
        private string name;
        private string guiderJobNumber;
        private bool isSelected;
        private bool isDesignated;

        public GuiderItemViewModel(Guider guider, CustomerCreditViewModel customerCreditViewModel = null)
        {
            Guider = guider;
            // These values are copied once at construction, so later changes to the Guider object
            // are not reflected here.
            GuiderUid = guider.UId;
            Name = guider.Name;
            GuiderJobNumber = Guider.JobNumber;
            _customerCreditViewModel = customerCreditViewModel;
        }

        /// <summary>
        /// 实体类
        /// </summary>
        public Guider Guider { get; set; }
        /// <summary>
        /// 导购员Uid
        /// </summary>
        public long GuiderUid
        {
            get { return guiderUid; }
            set
            {
                guiderUid = value;
                NotifyPropertyChanged(o => o.GuiderUid);
            }
        }

        /// <summary>
        /// 导购员名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged(o => o.Name);
            }
        }

        /// <summary>
        /// 导购员工号
        /// </summary>
        public string GuiderJobNumber
        {
            get { return guiderJobNumber; }
            set
            {
                guiderJobNumber = value;
                NotifyPropertyChanged(o => o.GuiderJobNumber);
            }
        }

        /// <summary>
        /// 选中状态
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
                if (isSelected)
                {
                    if (_customerCreditViewModel != null)
                    {
                        foreach (var gvm in _customerCreditViewModel.SelectGuiders)
                        {
                            // Entries whose uid matches this one are skipped so this item keeps
                            // its flag; e.g. selecting uid 5 sets uid 3 and uid 7 to false, and
                            // their setters in turn clear their IsDesignated.
                            if (gvm.guiderUid != this.GuiderUid)
                            {
                                gvm.IsSelected = false;
                            }
                        }
                    }
                }
                //当导购不是true的时候，客人自定义选择的导购也要取消
                if (!isSelected)
                    IsDesignated = false;
                // Raised only after the other entries and IsDesignated have been updated.
                NotifyPropertyChanged(o => o.IsSelected);
            }
        }
        /// <summary>
        /// 是否为客定导购
        /// </summary>
        public bool IsDesignated { get => isDesignated; set { isDesignated = value; NotifyPropertyChanged(o => o.IsDesignated); } }
    }
}
