/*
 * Holds one ticket item remark (its text, its kind and its last update time) together with the
 * view locator that every view model carries.
 */
using System;
using PosTouch.Views;


namespace PosTouch.ViewModels.TicketViewModels
{
    public class TicketItemRemark : ITicketItemRemark, IViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        public TicketItemRemark()
        {
            // A new remark starts with the Nomarl kind.
            RemarkType = TicketItemRemarkType.Nomarl;
            // Today's date at midnight minus one hundred years, so a new remark's time is far
            // earlier than any recent timestamp.
            UpdateTime = System.DateTime.Today.AddYears(-100);
        }

        #region ITicketItemRemark 成员

        public string Content { get; set; }

        public virtual TicketItemRemarkType RemarkType { get; set; }

        public DateTime UpdateTime { get; set; }

        #endregion

        #region IViewModel 成员

        public IViewLocator ViewLocator { get; set; }

        #endregion

        #region INotifyPropertyChanged Helper
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        
    }
}
