/*
 * Two prompt kinds with implicit values: MessageBox is 0 and PasswordBox is 1.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PaymentMessageType
    {
        MessageBox,
        PasswordBox
    }
}
