/*
 * Declares OrderExtendForPayment, a public class with no members.
 */
namespace PeltaLin.Domain.Objects
{
    public class OrderExtendForPayment
    {

    }
}
