using System;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PosTouch.ViewModels.MessageCenter
{
    /// <summary>
    /// A message center list that tells how many messages it holds (ServiceExpirationViewModel: the expiring services).
    /// </summary>
    public interface IMessageCounter
    {
        int MessageCount { get; }
    }

    /// <summary>
    /// One expiring service of the store (ServiceExpirationViewModel's pages): the service log it shows; LoadPage
    /// reloads the list after the item changes.
    /// </summary>
    public class ServiceExpirationItemViewModel : BaseWinFormViewModel<ServiceExpirationItemViewModel>
    {
        public ServiceExpirationItemViewModel(ServiceExpirationLog log)
        {
            Log = log;
        }

        public ServiceExpirationLog Log { get; private set; }

        public string Name
        {
            get { return Log?.name; }
        }

        public DateTime? EndDatetime
        {
            get { return Log?.endDatetime; }
        }

        public Action LoadPage { get; set; }
    }

    /// <summary>
    /// The detail window of a print history record (PrintHistoryDetailWindow, which gives it its window).
    /// </summary>
    public class PrintHistoryDetailViewModel : BaseWinFormViewModel<PrintHistoryDetailViewModel>
    {
        public WindowEx PrintHistoryDetailWindow;
    }

    /// <summary>
    /// The notifications of the message center (NotificationView); the view uses no member of it.
    /// </summary>
    public class NotificationViewModel : BaseWinFormViewModel<NotificationViewModel>
    {
    }

    /// <summary>
    /// The best-before reminders of the message center (QualityGuaranteePeriodRemindWPFView); the view uses no member
    /// of it.
    /// </summary>
    public class QualityGuaranteePeriodRemindViewModel : BaseWinFormViewModel<QualityGuaranteePeriodRemindViewModel>
    {
    }
}
