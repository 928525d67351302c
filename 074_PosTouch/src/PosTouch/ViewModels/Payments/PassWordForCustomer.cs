using System.Linq.Expressions;
using System.Windows;
using PeltaLin.Domain;
using PeltaLin.Infrastructure;
using PeltaLin.CustomerPrivilegeCardModule;
using PeltaLin.CheckoutManage;
using PeltaLin.Domain.Utility;
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Persistence;
using FenreLor;
using PeltaLin.UIKit.Utitlity;
using PosCheckout.Common.Utility;
using PosTouch.Resources;
using System.Windows.Controls;
using Newtonsoft.Json;
using PeltaLin.ApplicationServices;
using PeltaLin.ApplicationServices.Interface;
using PosTouch.Common;
using PosBar;
using PosTouch.ViewModels.ShoppingCart;
namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// Plain holder with no logic; both values are nullable so either side can be left unset, and
    /// any comparison must handle null before matching.
    /// </summary>
    class PassWordForCustomer
    {
        /// <summary>
        /// Null means nothing was entered yet.
        /// </summary>
        public int? fromInput { get; set; }
        public int? fromCard { get; set; }
    }
}
