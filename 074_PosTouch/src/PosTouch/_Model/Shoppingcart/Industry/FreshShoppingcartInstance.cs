using PeltaLin.HostService.CommandService;
using PosTouch.Common;
using Newtonsoft.Json;
using PeltaLin.Domain;
using PeltaLin.Domain.Constant;
using PeltaLin.Domain.Constant.Enum;
using PosTouch._Model.DomainService;
using ObneTo;
using PosTouch._Model.DimensionAssistant;
using PeltaLin.ApplicationServices;
using PeltaLin.CheckoutManage;
using Touch.View.Popup;
using PeltaLin.Domain.Constant.UI;
using PeltaLin.Domain.Constant.Manifest;
using PosTouch.Extension;
using PeltaLin.InfrastructureService.DbWrapper;
using PeltaLin.Persistence.Migrations.PosPalsSync;
using PeltaLin.InfrastructureService.PortObjectFlow;
using PeltaLin.Infrastructure;
using PeltaLinDAL.DAL;
using PeltaLinUtly.Common;
using PosTouch._Model.CountingScalesManager;
using PosTouch._Model.PortObjectManager.TrafficLight;
namespace PosTouch._Model.Shoppingcart.Industry
{
    /// <summary>
    /// Inherits all cart behaviour from ShoppingcartInstance unchanged and adds no members, so a
    /// fresh-produce cart currently acts exactly like the standard cart.
    /// </summary>
    public class FreshShoppingcartInstance : ShoppingcartInstance
    {
        /// <summary>
        /// The empty constructor only runs the base class's parameterless constructor.
        /// </summary>
        public FreshShoppingcartInstance()
        {

        }
    }
}
