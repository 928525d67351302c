/*
 * Holds the display state of one credit payer for a payment. The name, phone and whether the type
 * is "children" come from the subject info given at construction, which must not be null.
 * SetDebtInfo later fills the credit limit, the used amount, and which of Password or Code entry
 * is enabled, and sets DebtInfo last. DebtInfo's change notification is the only one bound views
 * get for those values. Password and Code are the only publicly settable values, and they take
 * user input.
 */
using System;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule
{
    public class CreditPaymentConsumerViewModel : Bindable
    {
        private string _name;
        private string _tel;
        private string _password;
        private string _code;

        /// <summary>
        /// Backing field for DebtInfo; it stays null until SetDebtInfo runs.
        /// </summary>
        private Domain.Objects.QueryDebtInfo debtInfo;

        /// <summary>
        /// The Name and Tel setters raise notifications even here, before any view can have bound
        /// to this instance.
        /// </summary>
        internal CreditPaymentConsumerViewModel(Domain.Objects.PersonDebtSubjectInfo personDebtSubjectInfo)
        {
            if (personDebtSubjectInfo is null)
                throw new ArgumentNullException(nameof(personDebtSubjectInfo));
            PersonDebtSubjectInfo = personDebtSubjectInfo;

            this.Name = PersonDebtSubjectInfo.name;
            this.Tel = PersonDebtSubjectInfo.tel;
            // The type comparison is an exact, case-sensitive string match, so only "children"
            // sets IsChildren, and the value never changes afterwards.
            this.IsChildren = PersonDebtSubjectInfo.type == "children";
        }

        internal Domain.Objects.PersonDebtSubjectInfo PersonDebtSubjectInfo { get; }

        ///<summary>店内已用额度</summary>
        public decimal UsedAmount { get; private set; }

        ///<summary>会员信用额度</summary>
        public decimal CreditAmount { get; private set; }

        public string Name
        {
            get => _name;
            private set
            {
                _name = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string Tel
        {
            get => _tel;
            private set
            {
                _tel = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public bool IsPasswordEnabled { get; private set; } = false;

        public string Code
        {
            get => _code;
            set
            {
                _code = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public bool IsCodeEnabled { get; private set; } = false;

        public bool IsChildren { get; }

        public Domain.Objects.QueryDebtInfo DebtInfo
        {
            get => debtInfo;
            private set
            {
                debtInfo = value;
                RaiseNotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Precondition: queryDebtInfo is not null, since its fields are read. CreditAmount,
        /// UsedAmount and the Is*Enabled flags raise no change notification, so bound views only
        /// see them through DebtInfo's notification, which fires last.
        /// </summary>
        internal void SetDebtInfo(Domain.Objects.QueryDebtInfo queryDebtInfo)
        {
            // When the subject-level arrears value is present, the limit is subject available
            // credit plus subject arrears, with a missing available credit counted as 0. For
            // example, 300 + 200 gives a CreditAmount of 500. Otherwise the limit is the top-level
            // availableCredit plus amountInArrear.
            if (queryDebtInfo.subjectAmountInArrear != null)
                this.CreditAmount = queryDebtInfo.subjectAvailableCredit.GetValueOrDefault() + queryDebtInfo.subjectAmountInArrear.GetValueOrDefault();
            else
                this.CreditAmount = queryDebtInfo.availableCredit + queryDebtInfo.amountInArrear;
            // UsedAmount always takes the top-level arrears, even when CreditAmount came from the
            // subject-level figures.
            this.UsedAmount = queryDebtInfo.amountInArrear;
            // Any validateType other than 1 or 2 leaves both inputs disabled, and the two flags
            // can never both be true.
            this.IsPasswordEnabled = queryDebtInfo.validateType == 1;
            this.IsCodeEnabled = queryDebtInfo.validateType == 2;
            this.DebtInfo = queryDebtInfo;
        }

    }
}
