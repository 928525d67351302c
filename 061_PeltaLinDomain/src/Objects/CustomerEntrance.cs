/*
 * Customer entry paths: the default, or by entering a verification code.
 */
namespace PeltaLin.Domain.Objects
{
    public enum CustomerEntrance
    {
        Default,
        InputVerificationCode
    }
}
