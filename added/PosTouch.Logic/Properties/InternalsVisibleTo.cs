// PosTouch.Logic holds the logic half of the PosTouch exe; the exe's screens and the modules that
// call its internal types (WaitingWorkerThread, CaseProductItemForRetailService, AppConvertFormatter ...) see them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PosTouch")]
[assembly: InternalsVisibleTo("PeltaLin.ProductPackModule")]
[assembly: InternalsVisibleTo("PeltaLin.ProductModule")]
[assembly: InternalsVisibleTo("Peltalin.ProductSeparableModule")]
[assembly: InternalsVisibleTo("PeltaLin.LabelPriceTagModule")]
[assembly: InternalsVisibleTo("PeltaLin.ProductBatchModule")]
[assembly: InternalsVisibleTo("PeltaLin.PromotionCouponModule")]
[assembly: InternalsVisibleTo("PeltaLin.TicketChargeModule")]
[assembly: InternalsVisibleTo("PeltaLin.TicketModule")]
[assembly: InternalsVisibleTo("PeltaLin.ShoppingcartModule")]
[assembly: InternalsVisibleTo("PeltaLin.DepositModule")]
[assembly: InternalsVisibleTo("PeltaLin.BeverageDepositModule")]
[assembly: InternalsVisibleTo("PeltaLin.WriteCardModule")]
[assembly: InternalsVisibleTo("PeltaLin.ExtDeviceModule")]
[assembly: InternalsVisibleTo("PeltaLin.WebOrderModule")]
[assembly: InternalsVisibleTo("PeltaLin.ScaleManageModule")]
[assembly: InternalsVisibleTo("PeltaLin.CustomerModule")]
[assembly: InternalsVisibleTo("PeltaLin.CashierManagerModule")]
[assembly: InternalsVisibleTo("PeltaLin.Tests")]
[assembly: InternalsVisibleTo("PeltaLin.ReportModule")]
