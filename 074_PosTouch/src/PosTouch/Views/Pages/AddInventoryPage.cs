/*
 * Shows AddInventoryView in a 1024×768 WinForms page bound to the given view model, with the back
 * area drawn by the page itself.
 */
using PosTouch.ViewModels;
using PosTouch.Views.ChildViews.AddInventory;


namespace PosTouch.Views.Pages
{
    class AddInventoryPage : BaseWinFormPage<ElementHostView>
    {
        public AddInventoryPage(AddInventoryViewModel addInventoryViewModel)
            : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            // Takes the shopping cart page's window state when that page exists, otherwise starts
            // maximized.
            this.WindowState = ShoppingcartPage.Current?.WindowState ?? System.Windows.Forms.FormWindowState.Maximized;
            // In retail with the normal second industry version, BaseFormSetting.WindowState
            // overrides the state set just above.
            if (PeltaLin.Domain.Objects.PosClientContext.IndustryVersion== PeltaLin.Domain.Objects.IndustryVersion.Retail && PeltaLin.Domain.Objects.PosClientContext.SecondIndustryVersion == PeltaLin.Domain.Objects.SecondIndustryVersion.Normal)
            {
                this.WindowState = BaseFormSetting.WindowState;
            }
            

            PageViewModel = addInventoryViewModel;
            CustomBackRender = true;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new AddInventoryView());
        }
    }
}
