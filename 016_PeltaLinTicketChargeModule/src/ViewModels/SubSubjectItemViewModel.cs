/*
 * Wraps a SubSubjectInfo as read-only display values plus a selection flag, and reports every
 * selection change through RefrehAction.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    public class SubSubjectItemViewModel : Bindable
    {
        /// <summary>
        /// Called with this item each time IsSelect is set, even when the value does not change.
        /// </summary>
        public Action<SubSubjectItemViewModel> RefrehAction { get; set; }

        /// <summary>
        /// subSubjectInfo must be non-null, because its fields are read directly.
        /// </summary>
        public SubSubjectItemViewModel(SubSubjectInfo subSubjectInfo)
        {
            this.Uid = subSubjectInfo.uid;
            this.Name = subSubjectInfo.name;
            this.DebtTicketNumber = subSubjectInfo.debtTicketNumber;
            this.DebtMoney = subSubjectInfo.debtMoney;
        }

        public long Uid   // 子帐户 uid
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public decimal DebtTicketNumber
        {
            get;
            private set;
        }

        public decimal DebtMoney
        {
            get;
            private set;
        }

        private bool isSelect;

        public bool IsSelect
        {
            get { return isSelect; }
            // The callback runs before the property change notification is raised.
            set { isSelect = value; if (RefrehAction != null) RefrehAction(this); RaiseNotifyPropertyChanged("IsSelect"); }
        }
    }
}
