/*
 * Contract for any object that can report its account as a string.
 */
namespace PeltaLin
{
    internal interface IUser
    {
        string GetAccount();
    }
}
