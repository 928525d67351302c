/*
 * Declares owner sign-in by account and password, or with a cashier number and password. Each
 * returns the result through out, and deviceUid is "pcinit" when the caller leaves it out. It also
 * declares a demo account query.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IOwnerServices : IBaseServices
    {
        bool SignIn(string account, string password, out UserSignInResult signInResult, string deviceUid = "pcinit");
        bool SignInWithCashier(string account, string cashierNumber, string cashierPassword, out UserSignInResult signInResult, string deviceUid = "pcinit");

        IEnumerable<DemoAccount> QueryDemoAccounts();
    }
}
