
/*
 * Shows the store view in a 696×740 form bound to the given TransferStoreViewModel, leaving
 * WindowState at the base class's value.
 */
namespace PosTouch.Views.Pages
{
    internal class StorePage : BaseWinFormPage<StoreView>
    {
        public StorePage(TransferStoreViewModel model) : base(true)
        {
            FormSize = new System.Drawing.Size(696, 740);
            PageViewModel = model;
        }

        public override StoreView RenderPageView()
        {
            return new StoreView();
        }
    }
}
