/*
 * Declares a tree of order service types that all derive from ProductOrderService. There is a
 * delivery branch and an in-store branch, each with two further subclasses, and all of them have
 * empty constructors and no members of their own. The file also holds the integer codes for order
 * states.
 */
namespace PosTouch.ProductOrder
{
    /// <summary>
    /// Extension and PeltaLin variants add nothing yet; they exist as separate types so each can be
    /// chosen or extended on its own.
    /// </summary>
    public class ExtendCustomerInStoreOrderService : CustomerInStoreOrderService
    {
        public ExtendCustomerInStoreOrderService()
        {
        }
    }
    public class PeltaLinCustomerInStoreOrderService : CustomerInStoreOrderService
    {
        public PeltaLinCustomerInStoreOrderService()
        {
        }
    }


    public class ExtendDeliveryOrderService : DeliveryOrderService
    {
        public ExtendDeliveryOrderService()
        {
        }

    }

    public class PeltaLinDeliveryOrderService : DeliveryOrderService
    {
        public PeltaLinDeliveryOrderService()
        {
        }

    }

    public class DeliveryOrderService : ProductOrderService
    {
        public DeliveryOrderService()
        {
        }

    }
    public class CustomerInStoreOrderService : ProductOrderService
    {
        public CustomerInStoreOrderService()
        {
        }

    }

    /// <summary>
    /// Integer order state codes: the values run 1 to 5, then 8 and 9, and 6 and 7 are not defined
    /// here.
    /// </summary>
    public class ProductOrderStateConstants
    {
        public const int OrderDataReceived = 1;
        public const int OrderShipped = 2;
        public const int OrderDeleted = 3;
        public const int OrderComplated = 4;
        public const int OrderPlatformReceived = 5;
        public const int OrderWaitingDispatch = 8;
        public const int OrderPlatformShipped = 9;
    }
}
