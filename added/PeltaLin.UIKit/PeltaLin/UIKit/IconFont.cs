namespace PeltaLin.UIKit
{
    /// <summary>
    /// Names of icon-font glyphs; callers pass ToString() of a member as an icon name.
    /// </summary>
    public enum IconFont
    {
        Info,
        Warning,
        Notice,
        Cloud_error,
        Cloud_offline,
        Voice_notice,
        Course_CN,
        Arrival_notice,
        Self_service_order,
        Online_order,
        Range_orders,
        Bimaidayin,
        UIIoKeyboard,
        UIIoKeyboard2,
        I____,
        // The keyboard-shown icon of the product search selector (053 SearchProductSelectorView; I____ is its hidden state).
        ____,

        // Icons of the payment page's more-operations panel.
        CardDetail,
        CardPoints,
    }
}
