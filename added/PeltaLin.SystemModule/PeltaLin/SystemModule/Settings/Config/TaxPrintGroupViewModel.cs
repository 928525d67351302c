using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 其他硬件设置 —— 税务打印: the electronic invoice on the receipt (SystemSettingKey.ElectronicInvoice, "1"
    /// by default, read by the receipt templates) and its QR code (SystemSettingKey.TicketPrintInvoiceQRCodeEnable,
    /// "1" by default, read by the payment settings).
    /// </summary>
    internal class TaxPrintGroupViewModel
    {
        public TaxPrintGroupViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.AddSettingItem("电子发票".Localize("PeltaLin.SystemModule"), "电子发票")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.ElectronicInvoice, false, "1");

            groupViewModel.AddSettingItem("小票打印开票二维码".Localize("PeltaLin.SystemModule"), "小票打印开票二维码")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.TicketPrintInvoiceQRCodeEnable, false, "1");
        }
    }
}
