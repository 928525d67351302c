/*
 * Backs a confirmation dialog where the user picks preset reasons to build a remark for a
 * pending-order operation and chooses whether to print. The constructor adds a localized
 * confirmation suffix to the tip. It then loads the reasons of the given type from the repository
 * and wraps each one in a child view model that holds a reference back to the dialog. Each child's
 * command appends its Detail and "; " to the parent's Remark, so clicked reasons build up in click
 * order. PendingOrderOperateResult only carries the print flag and the remark text.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class MulPendingOrderItemRemarkViewModel : BaseWinFormViewModel<MulPendingOrderItemRemarkViewModel>
    {
        public UserOperationReasonType UserOperationReasonType;
        public MulPendingOrderItemRemarkViewModel(string showTip, UserOperationReasonType userOperationReasonType)
        {
            ShowTip = showTip + "，请再次确认".Localize();
            this.UserOperationReasonType = userOperationReasonType;
            var userOperationReasonList = ObjectsContainer.GetObject<IUserOperationReasonRepository>().GetUserOperationReasonsByType(userOperationReasonType);
            // A null or empty reason list leaves RemarkList empty, so the dialog shows no presets.
            if (userOperationReasonList!=null && userOperationReasonList.Count() >0)
            {
                foreach (var userOpReason in userOperationReasonList)
                {
                    this.RemarkList.Add(new MulPendingOrderRemarkViewMode(userOpReason.Uid, userOpReason.Detail, this));
                }
            } 
           
        }
        private ObservableCollection<MulPendingOrderRemarkViewMode> remarkList = new ObservableCollection<MulPendingOrderRemarkViewMode>();
        public ObservableCollection<MulPendingOrderRemarkViewMode> RemarkList
        {
            get { return remarkList; }
            set
            {
                remarkList = value;
                this.NotifyPropertyChanged(T => T.RemarkList);
            }
        }

        private string showTip;
        public string ShowTip
        {
            get { return showTip; }
            set
            {
                showTip = value;
                this.NotifyPropertyChanged(T => T.ShowTip);
            }
        }

        private string remark;
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                this.NotifyPropertyChanged(T => T.Remark);
            }
        }

        /// <summary>
        /// Starts as true, so printing stays on unless the user turns it off.
        /// </summary>
        private bool isPrint = true;
        public bool IsPrint
        {
            get { return isPrint; }
            set
            {
                isPrint = value;
                this.NotifyPropertyChanged(T => T.IsPrint);
            }
        }
    }

    public class MulPendingOrderRemarkViewMode : BaseWinFormViewModel<MulPendingOrderRemarkViewMode>
    {
        /// <summary>
        /// Back-reference to the owning dialog; the command below writes into its Remark.
        /// </summary>
        MulPendingOrderItemRemarkViewModel MulPendingOrderItemRemarkViewModel;
        public MulPendingOrderRemarkViewMode(long uid, string detail, MulPendingOrderItemRemarkViewModel tempViewModel)
        {
            Uid = uid;
            Detail = detail;
            MulPendingOrderItemRemarkViewModel = tempViewModel;
        }

        public long Uid { get; set; }
        private string detail;
        public string Detail
        {
            get { return detail; }
            set
            {
                detail = value;
                this.NotifyPropertyChanged(T => T.Detail);
            }
        }

        /// <summary>
        /// A new ActionCommand is built on each get and ignores its parameter. Starting from a null
        /// Remark, clicking "A" and then "B" gives "A; B; ", because C# concatenation treats null
        /// as empty.
        /// </summary>
        public IViewCommand AddReamrkCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    MulPendingOrderItemRemarkViewModel.Remark += Detail + "; ";
                });
            }
        }

    }

    public class PendingOrderOperateResult
    {
        public bool IsPrint { get; set; }
        public string RemarkContent { get; set; }
    }
}
