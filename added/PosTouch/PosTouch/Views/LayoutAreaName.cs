/*
 * Names the areas that layout views register with a page and that child views are rendered into.
 * BaseWPFPage and BaseWinFormPage key their area maps on these names, so each name maps to at most
 * one layout per page. Each name begins with the layout or page it belongs to.
 */
namespace PosTouch.Views
{
    /// <summary>
    /// The named areas a layout view registers with its page (IPage.RegisterArea) and the page renders
    /// child views into (IPage.RenderView).
    /// </summary>
    public enum LayoutAreaName
    {
        /// <summary>
        /// Values are implicit, numbered from 0 in declaration order.
        /// </summary>
        CustomerDisplayLayout_ProductCart,
        CustomerDisplayLayout_StoreInfo,
        DailyCashiserSummaries_Content,
        DailyCashiserSummaries_Header,
        DiningAreaManageView_Header,
        HandOverReport_Content,
        HandOverReport_Header,
        LeisureMainPage_ContentRight,
        LeisureMainPage_Header,
        LeisureMainPage_Right,
        NewDisplayLayout_NewSInfo,
        PriceSchedule_KeyBoard,
        ProductOfficeEditForRetailDomainKeyBoard,
        PurchaseStockAddWithKeyboardLayout_pContentBottom,
        RefundProductLayout_Content,
        RetailHome_Header,
        ShoppingcartWithCustomerLayout_pRight,
        Shoppingcart_Header,
        Shoppingcart_LeftArea,
        Shoppingcart_MenuArea,
        Shoppingcart_ProductArea,
        TicketItemLeftReminder_Guider,
        TicketItemLeftReminder_Pet,
        TicketItemLeftReminder_Reminder,
        TicketItemWorkPlaceLayout_Foot,
        TicketItemWorkPlaceLayout_Header,
        TicketItemWorkPlaceLayout_Left,
        TicketItemWorkPlaceLayout_Right,
        TransferScaleSettingsLayout_DeviceContent,
        TransferScaleSettingsLayout_ProductContent,
        WriteOffLayout_KeyBoardContent
    }
}
