/*
 * Splits the control into three display slots (header, center and bottom) and fills them from a
 * reminder view model. RegisterAreas gives the current page the three area names. RenderView maps
 * each name onto its slot through DoRenderView. ViewBinding unwraps the incoming view model, makes
 * it the control's data context and asks the page to render a new child view into each registered
 * area. CurrentPage must be assigned before RegisterAreas or ViewBinding is called.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.ViewModels.Ticket.TicketItemForRetail;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForPet
{
    /// <summary>
    /// TicketItemLeftReminderLayout.xaml 的交互逻辑
    /// </summary>
    public partial class TicketItemLeftReminderLayout : UserControl, IWPFLayout
    {
        public TicketItemLeftReminderLayout()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Calling this while CurrentPage is still null throws a NullReferenceException, so the
        /// page has to be injected first.
        /// </summary>
        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, LayoutAreaName.TicketItemLeftReminder_Guider, LayoutAreaName.TicketItemLeftReminder_Reminder, LayoutAreaName.TicketItemLeftReminder_Pet);
        }

        /// <summary>
        /// Guider goes to header, Reminder to center and Pet to bottom; any other area name falls
        /// to the default branch and nothing is rendered.
        /// </summary>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            switch (areaName)
            {
                case LayoutAreaName.TicketItemLeftReminder_Guider:
                    this.DoRenderView(header, view, viewModel);
                    break;
                case LayoutAreaName.TicketItemLeftReminder_Reminder:
                    this.DoRenderView(center, view, viewModel);
                    break;
                case LayoutAreaName.TicketItemLeftReminder_Pet:
                    this.DoRenderView(bottom, view, viewModel);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Acts only on a TicketItemForRetailItemViewModel whose inner ViewModel is a
        /// TicketItemReminderViewModel; for null or any other type, DataContext and the three areas
        /// keep whatever they held before.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is TicketItemForRetailItemViewModel)
            {
                var ticketItemRetailModel = viewModel as TicketItemForRetailItemViewModel;
                if (ticketItemRetailModel.ViewModel != null && ticketItemRetailModel.ViewModel is TicketItemReminderViewModel)
                {
                    TicketItemReminderViewModel model = ticketItemRetailModel.ViewModel as TicketItemReminderViewModel;
                    this.DataContext = model;
                    // The header gets only the guider multi-select sub-model, while the center and
                    // bottom views share the whole reminder model, so edits in either view act on
                    // the same instance.
                    CurrentPage.RenderView(LayoutAreaName.TicketItemLeftReminder_Guider, new TicketItemGuiderMultiSelectView(), model.TicketItemGuiderMultiSelectViewModel);
                    CurrentPage.RenderView(LayoutAreaName.TicketItemLeftReminder_Reminder, new TicketItemReminderView(), model);
                    CurrentPage.RenderView(LayoutAreaName.TicketItemLeftReminder_Pet, new TicketItemPetSelectView(), model);
                }
            }
        }
    }
}
