using System;
using PeltaLin.Core;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The one-line entry window (EditDomainWindow, the WPF counterpart of frmEditDomain): its
    /// title; confirming closes it with true, closing (or Esc) with false, through CloseAction,
    /// which the window sets.
    /// </summary>
    public class EditDomainWindowViewModel : BaseWPFViewModel<EditDomainWindowViewModel>
    {
        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                NotifyPropertyChanged(o => o.Title);
            }
        }

        public Action<bool?> CloseAction { get; set; }

        public IViewCommand ConfirmCommand
        {
            get { return new ActionCommand(obj => CloseAction?.Invoke(true)); }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => CloseAction?.Invoke(false)); }
        }
    }
}
