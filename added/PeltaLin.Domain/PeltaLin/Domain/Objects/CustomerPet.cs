using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A pet registered for a customer.
    /// </summary>
    [Serializable]
    public class CustomerPet
    {
    }
}
