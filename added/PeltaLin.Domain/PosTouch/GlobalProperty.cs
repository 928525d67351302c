using System;
using System.Collections.Generic;
using System.Drawing;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PosTouch
{
    /// <summary>
    /// The till's process-wide state that its screens set and the printing, checkout and sync
    /// code read: the current take-order mark numbers, the checkout switches, the ticket width,
    /// the ticket logo and the callbacks the main window hangs in for notices. Every member is
    /// set by the program; nothing is filled in here.
    /// </summary>
    public static class GlobalProperty
    {
        /// <summary>Ticket width the receipts are laid out for, as the printing code reads it.</summary>
        public static int TicketPrintSize { get; set; }

        public static Bitmap TICKETLOGO { get; set; }

        /// <summary>Customer of the sale in hand; set by the customer dialog.</summary>
        public static Customer CURRENTCUSTOMER { get; set; }

        /// <summary>Shop guide the sale is booked to.</summary>
        public static Guider CURRENTGUIDER { get; set; }

        /// <summary>Kind of AI plate scanning the till runs.</summary>
        public static AISettingsEnum AIScanEnumType { get; set; }

        public static List<PromotionComboGroup> PromotionComboGroups { get; set; }

        /// <summary>Combo product of each combo group in the sale, by group uid.</summary>
        public static Dictionary<long, Product> CURRENTCOMBOGROPRODUCT { get; set; } = new Dictionary<long, Product>();

        public static List<Product> CURRENTCOMBOGROPRODUCTLIST { get; set; }

        /// <summary>Ticket of the sale in hand (saved and restored with the cart's external info).</summary>
        public static V_Ticket CURRENTTICKET { get; set; }

        /// <summary>Weighed products the till generated itself, by product uid: they take no part in merging and splitting of lines.</summary>
        public static Dictionary<long, Product> WEIGHIINGPRODUCT_AUTO_GEN { get; set; }

        public static long CURRENTTAKEORDERMARKNO { get; set; }

        public static List<long> CURRENTTAKEORDERMARKNOS { get; set; }

        /// <summary>Case products waiting to be unpacked: product uid to quantity.</summary>
        public static Dictionary<long, decimal> AWAITCASEITEM { get; set; }

        /// <summary>Date an added (back-dated) order is booked on; null books it now.</summary>
        public static DateTime? AdditionalOrderDateTime { get; set; }

        public static bool ApplyCustomerPoint { get; set; }

        /// <summary>Set when the store's custom pay methods changed: the checkout screen is built anew once.</summary>
        public static bool NEWCUSTOMPAYMETHOD { get; set; }

        /// <summary>A new serial number for a store order.</summary>
        public static string NewSN
        {
            get { return PeltaLin.Domain.Services.Implementations.TicketSNBuilder.GetStoreOrderSn(); }
        }

        /// <summary>Point rule of the store (points needed to exchange a product ...).</summary>
        public static CustomerPointRule CUSTOMERPOINTRULE { get; set; }

        /// <summary>Component items of each case product, by case product uid.</summary>
        public static Dictionary<long, List<CaseProductItem>> CURRENTCASEPRODUCTITEM { get; set; }

        /// <summary>The store's options (sales below zero stock ...), as the user option repository holds them.</summary>
        public static UserOption UserOption
        {
            get { return PeltaLin.Infrastructure.ObjectsContainer.GetObject<IUserOptionRepository>().Get(); }
        }

        public static bool ApplyPassProduct { get; set; }

        public static bool EnableExchangeProduct { get; set; }

        public static bool IsChildStore { get; set; }

        public static bool IsKeyboard { get; set; }

        public static bool IsWinMax { get; set; }

        public static long VticketUid { get; set; }

        /// <summary>Address of the host the socket sync connects to.</summary>
        public static string WSIPADDRESS { get; set; }

        /// <summary>Shows the bulletin window; set by the main window.</summary>
        public static Action SHOWBULLETIN { get; set; }

        /// <summary>Shows pushed notices (list, width, height); set by the main window.</summary>
        public static Action<List<PopupMessage>, int, int> SHOWMSGWIN { get; set; }

        /// <summary>Shows how many print tasks wait in the queue; set by the main window.</summary>
        public static Action<int> ShowQueueToBePrinted { get; set; }

        /// <summary>
        /// Price limits of the signed-in cashier (lowest discount, largest amount taken off), read
        /// from the cashier repository; null when no cashier is signed in.
        /// </summary>
        public static CashierExt CURRENTCASHIEREXT
        {
            get
            {
                var cashier = SecurityContext.Cashier;
                if (cashier == null) return null;
                return PeltaLin.Infrastructure.ObjectsContainer.GetObject<ICashierRepository>(false).GetCashierExt(cashier.UId);
            }
        }

        /// <summary>
        /// The table the cashier started using (可开房): its area; an empty area means no table is started.
        /// </summary>
        public static StartUsingClause CURRENTSTARTUSINGCLAUSE { get; set; } = new StartUsingClause();
    }

    /// <summary>The started table's clause (GlobalProperty.CURRENTSTARTUSINGCLAUSE): the area it stands in.</summary>
    public class StartUsingClause
    {
        public string AreaUId { get; set; }
    }
}
