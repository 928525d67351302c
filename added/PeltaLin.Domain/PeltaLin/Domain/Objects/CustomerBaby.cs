using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A baby registered for a customer.
    /// </summary>
    [Serializable]
    public class CustomerBaby
    {
    }
}
