/*
 * Declares a plain holder of two nullable integers with no logic of its own, so callers set and
 * read them directly.
 */
using System.Linq.Expressions;
using System.Windows;
using PeltaLin.Domain;
using PeltaLin.Infrastructure;
using PeltaLin.CheckoutManage;
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Persistence;
using FenreLor;
using System.Windows.Controls;
using Newtonsoft.Json;
using PeltaLin.ApplicationServices;
using PosBar;
namespace PosTouch.ViewModels.Payments
{
    class PassWordForCustomer
    {
        /// <summary>
        /// Null means no value was set, and a new instance starts with both properties null.
        /// </summary>
        public int? fromInput { get; set; }
        public int? fromCard { get; set; }
    }
}
