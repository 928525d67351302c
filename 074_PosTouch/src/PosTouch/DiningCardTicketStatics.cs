using PeltaLin.ApplicationServices;
using PeltaLin.Common;
using PeltaLin.Common.Extensions;
using PeltaLin.Domain;
using PeltaLin.Domain.Base;
using PeltaLin.Printing;
using PeltaLin.Resources;
using PeltaLin.TicketModule;
using PeltaLin.Tips;
using PeltaLin.UIEx;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Base;
using PeltaLin.UIKit.CefGlueWeb;
using PeltaLin.UIKit.Imp;
using PeltaLin.UIKit.TaleoWeb.Request;
using PeltaLin.UIKit.TaleoWeb.Response;
using PeltaLin.Web.Facade;
using PeltaLin.WPFControls;
using PeltaLin.WPFControls.ModalDialog;
using PeltaLin.WPFControls.Topbar;
using PeltaLin.WPFControls.TouchResponse;
using PeltaLin.WPFControls.Utility;
using System;
using System.Windows;

namespace PosTouch
{
    /// <summary>
    /// Marked serializable so instances can go through binary or similar serialization; any field
    /// type added here must also be serializable.
    /// </summary>
    [Serializable]
    class DiningCardTicketStatics
    {
        /// <summary>
        /// Held as decimal rather than an integer count, so fractional values are not rejected.
        /// </summary>
        public decimal ticketQuantity { get; set; }
        public decimal diningCardTicketTotalAmount { get; set; }
    }
}
