/*
 * Binds the write-off panel to a GroupPurchaseViewModel. The ShowItems collection fills the
 * scrollable panel's InnerPanel through GroupPurchaseItemTemplateSelector. Clicks on the close and
 * write-off buttons go to CloseCommand and WriteOffCommand.
 */
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.WriteOff;
namespace PosTouch.Views.ChildViews.WriteOff
{
    public partial class GroupPurchaseView : MetroUserControl, IWinFormView
    {
        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null or other-typed argument binds nothing, so the list stays empty and the
            // buttons stay unwired.
            if (viewModel != null && viewModel is GroupPurchaseViewModel)
            {
                GroupPurchaseViewModel viewModelT = viewModel as GroupPurchaseViewModel;
                /* Start */
                this.CreateItemsBinding(pContent.InnerPanel, viewModelT, o => o.ShowItems, new GroupPurchaseItemTemplateSelector(), true);
                this.CreateEventBinding(btnClose, ControlEventSource.Click, viewModelT.CloseCommand);
                this.CreateEventBinding(btnWriteOff, ControlEventSource.Click, viewModelT.WriteOffCommand);
                /* End */
            }
        }
    }
}
