/*
 * Holds the state for a refund or reversal remark dialog and offers preset reasons that can be
 * appended to a free-form remark. The constructor runs Init, which copies the title, checkbox
 * settings and button texts from a RemarkDetail and works out the form kind from its FormType.
 * Init then loads the reasons from the user operation reason repository into RemarkList. Each
 * reason becomes a MulTicketRemarkViewMode that keeps a reference to its parent, so its command
 * can append text to the parent's RemarkMessage. The checkbox command flips IsChecked and passes
 * the new value to the detail's CheckAction callback.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.ViewModels
{
    public class TicketRefundRemarkViewModel : Bindable
    {
        /// <summary>
        /// Kept so that CheckBoxCommand can reach CheckAction later; it stays null when Init was
        /// given no detail.
        /// </summary>
        private RemarkDetail _remarkDetail;
        private bool isShowCheckBox;
        private bool isChecked;
        private string checkBoxText;
        private string title;
        private string remarkMessage;

        public TicketRefundRemarkViewModel(RemarkDetail remarkDetail)
        {
            Init(remarkDetail);
        }

        public void Init(RemarkDetail remarkDetail)
        {
            // A null detail leaves every display property at its default, but the reasons below
            // are still loaded.
            if (remarkDetail != null)
            {
                _remarkDetail = remarkDetail;
                Title = remarkDetail.RemarkTitle;
                IsChecked = remarkDetail.IsChecked;
                IsShowCheckBox = remarkDetail.IsShowCheckBox;
                CheckBoxText = remarkDetail.CheckBoxText;
                // FormType 2 sets IsRefund and FormType 1 sets IsReversed; any other value leaves
                // both false.
                IsRefund = remarkDetail.FormType == 2;
                RetryText = remarkDetail.RetryText;
                ConfirmText = remarkDetail.ConfirmText;
                IsReversed = remarkDetail.FormType == 1;
            }

            // The list is never cleared, so a second call to Init appends the same reasons again.
            var userOperationReasonRepository = ObjectsContainer.GetObject<IUserOperationReasonRepository>(false);
            var ticketRefundReversedReasons = userOperationReasonRepository.GetUserTicketRefundReversedReason();
            // A null or empty result skips the loop and leaves RemarkList empty.
            if (ticketRefundReversedReasons != null && ticketRefundReversedReasons.Count() > 0)
            {
                foreach (UserTicketRefundReversedReason reason in ticketRefundReversedReasons)
                {
                    RemarkList.Add(new MulTicketRemarkViewMode(reason.uid, reason.content, this));
                }
            }
        }

        //is Show checkbox
        public bool IsShowCheckBox
        {
            get { return isShowCheckBox; }
            set { RaiseNotifyPropertyChanged(ref isShowCheckBox, value); }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { RaiseNotifyPropertyChanged(ref isChecked, value); }
        }

        public string CheckBoxText
        {
            get { return checkBoxText; }
            set { RaiseNotifyPropertyChanged(ref checkBoxText, value); }
        }

        /// form type
        public bool IsRefund { get; set; }

        /// form type
        public bool IsReversed { get; set; }

        private ObservableCollection<MulTicketRemarkViewMode> remarkList = new ObservableCollection<MulTicketRemarkViewMode>();

        public ObservableCollection<MulTicketRemarkViewMode> RemarkList
        {
            get { return remarkList; }
            set { RaiseNotifyPropertyChanged(ref remarkList, value); }
        }

        public string Title
        {
            get { return title; }
            set { RaiseNotifyPropertyChanged(ref title, value); }
        }

        public string RemarkMessage
        {
            get { return remarkMessage; }
            set { RaiseNotifyPropertyChanged(ref remarkMessage, value); }
        }

        public string ConfirmText { get; set; }

        public string RetryText { get; set; }

        public bool IsShowRetry
        {
            get
            {
                // With a null RetryText the lifted comparison is false, so null and "" both hide
                // retry, while "Retry" shows it.
                return RetryText?.Length>0;
            }
        }

        public IViewCommand CheckBoxCommand
        {
            get
            {
                // A new command object is built on each read of the property.
                return new ActionCommand(delegate(object obj)
                {
                    // The value is toggled before the callback runs, so a false-to-true click
                    // calls CheckAction(true).
                    IsChecked = !IsChecked;
                    if (_remarkDetail != null && _remarkDetail.CheckAction != null)
                    {
                        _remarkDetail.CheckAction(IsChecked);
                    }
                });
            }
        }
    }

    /// <summary>
    /// One preset reason row, tied to the dialog that created it.
    /// </summary>
    public class MulTicketRemarkViewMode : Bindable
    {
        private TicketRefundRemarkViewModel ticketRefundRemarkViewModel;

        public MulTicketRemarkViewMode(long uid, string detail, TicketRefundRemarkViewModel tempViewModel)
        {
            Uid = uid;
            Detail = detail;
            ticketRefundRemarkViewModel = tempViewModel;
        }

        public long Uid { get; set; }

        private string detail;
        public string Detail
        {
            get { return detail; }
            set { RaiseNotifyPropertyChanged(ref detail, value); }
        }

        public IViewCommand AddReamrkCommand
        {
            get
            {
                return new ActionCommand(delegate(object obj)
                {
                    // If RemarkMessage is null, the concatenation treats it as empty; "A; " plus
                    // Detail "B" gives "A; B; ", and clicking again repeats the text.
                    ticketRefundRemarkViewModel.RemarkMessage += this.Detail + "; ";
                });
            }
        }

    }

    public class RemarkDetail
    {
        public int FormType { get; set; }

        public string RemarkTitle { get; set; }

        public bool IsChecked { get; set; }

        public bool IsShowCheckBox { get; set; }

        public string CheckBoxText { get; set; }

        public string ConfirmText { get; set; }

        public string RetryText { get; set; }

        /// <summary>
        /// A public field rather than a property; when it is null, clicking the checkbox only
        /// toggles IsChecked.
        /// </summary>
        public Action<bool> CheckAction;
    }
}
