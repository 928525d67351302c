/*
 * Holds a notice's title, text and icon kind as properties that raise change notifications through
 * the base view model. The two commands only forward to the NoticeClose and Oprate delegates the
 * owner assigns, and running one before its delegate is set does nothing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;
using System;

namespace PosTouch.ViewModels.Notice
{
    public class NoticeViewModel : BaseWinFormViewModel<NoticeViewModel>
    { private string title;

        public NoticeViewModel(NoticeMessageContent message) 
        {
            Title = message.Title;

            Content = message.Message;

            // The cast maps by underlying value, so an icon value with no matching member passes
            // through unchanged.
            NoticeIconType = (NoticeIconType)message.NoticeIconType;
        }

        public Action NoticeClose { get; set; }

        public Action Oprate { get; set; }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                NotifyPropertyChanged(T => T.Title);
            }
        }

     
        private string content;
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                NotifyPropertyChanged(T => T.Content);
            }
        }

        private NoticeIconType noticeIconType;
        public NoticeIconType NoticeIconType
        {
            get
            {
                return noticeIconType;
            }
            set
            {
                noticeIconType = value;
                NotifyPropertyChanged(T => T.NoticeIconType);
            }
        }

        /// <summary>
        /// Each read returns a new command, but the delegate is looked up when it runs, so
        /// assigning NoticeClose after binding still works.
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    NoticeClose?.Invoke();
                });
            }
        }

        public IViewCommand OprateCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    Oprate?.Invoke();
                });
            }
        }

    }

}
