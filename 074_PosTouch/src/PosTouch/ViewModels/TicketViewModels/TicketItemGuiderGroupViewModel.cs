/*
 * Represents one selectable group of guider items in the ticket view, exposing its caption,
 * position id, item collection and selection flag as bindable properties. Selection is not applied
 * here: the command hands the chosen group to SelectGroupAction, which the owner assigns, and that
 * handler decides what IsSelected becomes.
 */
using System;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;
using PeltaLin.Core;
using PosTouch.Views;
using System.Windows;
using System.Media;

namespace PosTouch.ViewModels.TicketViewModels
{
    [Serializable]
    public class TicketItemGuiderGroupViewModel : BaseWinFormViewModel<TicketItemGuiderGroupViewModel>
    {
        private bool isSelected;
        /// <summary>
        /// Assigned by the owner; while it is null the select command does nothing.
        /// </summary>
        public Action<TicketItemGuiderGroupViewModel> SelectGroupAction;
        private string caption;
        private long positionUid;
        private ObservableCollection<TicketItemGuiderItemViewModel> guiders;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; NotifyPropertyChanged(o => o.IsSelected); }
        }
        public string Caption
        {
            get { return caption; }
            set { caption = value; NotifyPropertyChanged(o => o.Caption); }
        }
        public long PositionUid { 
            get { return positionUid; }
            set{ positionUid =value; NotifyPropertyChanged(o => o.PositionUid);}
        }
        public ObservableCollection<TicketItemGuiderItemViewModel> Guiders { 
            get{ return guiders;}
            set{ guiders = value; NotifyPropertyChanged(o => o.Guiders);}    
        }

        public IViewCommand GuiderGroupSelectCommand
        {
            get
            {
                // A new command is built on each read. It acts on the command parameter rather
                // than on this instance, and ignores null or a parameter of any other type.
                return new ActionCommand(obj =>
                {
                    if (obj != null
                        && obj is TicketItemGuiderGroupViewModel)
                    {
                        var grop = obj as TicketItemGuiderGroupViewModel;
                        SelectGroupAction?.Invoke(grop);
                    }
                });
            }
        }
    }
}
