using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The member whose face picture ICustomerServices.CustomerFaceManage adds or edits.
    /// No caller reads a member of it.
    /// </summary>
    [Serializable]
    public class CustomerFaceLogin
    {
    }
}
