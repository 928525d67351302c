/*
 * Sync result that carries one domain Customer through a property backed by a private field.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class SdkCustomerSync : JsonResult
    {
        private Customer sdkCustomer;

        public Customer SdkCustomer { get => sdkCustomer; set => sdkCustomer = value; }
    }
}
