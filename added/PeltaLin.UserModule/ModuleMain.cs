using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Events.User;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.PluginManage;
using PeltaLin.UserModule.Models;

namespace PeltaLin.UserModule
{
    /// <summary>
    /// The user module: answers the programs' account sign-in request (RequestUserLoginEvent, raised
    /// by the starts of PosTouch, KDS, ScaleTool and HostService before the cashier log-in). With
    /// HasUserLogin the saved account signs in by itself; otherwise, or when that sign-in is refused,
    /// the sign-in page opens. The program goes on only when SecurityContext.Account is set.
    /// It also signs the account in again when the store server or the sync asks for it
    /// (RequestUserValidateEvent) and opens the industry chooser of the cashier log-in page
    /// (RequestSelectIndustryVersionEvent).
    /// </summary>
    public class ModuleMain : IModule
    {
        public const string ModuleName = "PeltaLin.UserModule";

        public bool Init()
        {
            // The saved account (the till's owner row) that the sign-in reads and keeps.
            InstanceFactory.Current.MapDelegateIfNotExit<IOwnerRepository>(() => new OwnerRepository());
            handler = OnRequestUserLogin;
            new RequestUserLoginEvent().AddEventHandler(handler, keepSubscriberReferenceAlive: true);
            validateHandler = OnRequestUserValidate;
            new RequestUserValidateEvent().AddEventHandler(validateHandler, keepSubscriberReferenceAlive: true);
            industryHandler = OnRequestSelectIndustryVersion;
            new RequestSelectIndustryVersionEvent().AddEventHandler(industryHandler, keepSubscriberReferenceAlive: true);
            return true;
        }

        /// <summary>
        /// Stops answering the sign-in request.
        /// </summary>
        public bool Reset()
        {
            if (handler != null)
            {
                new RequestUserLoginEvent().RemoveEventHandler(handler);
                handler = null;
            }
            if (validateHandler != null)
            {
                new RequestUserValidateEvent().RemoveEventHandler(validateHandler);
                validateHandler = null;
            }
            if (industryHandler != null)
            {
                new RequestSelectIndustryVersionEvent().RemoveEventHandler(industryHandler);
                industryHandler = null;
            }
            return true;
        }

        private System.Action<RequestUserLoginEventArgs> handler;
        private System.Action<RequestUserValidateEventArgs> validateHandler;
        private System.Action<RequestSelectIndustryVersionEventArgs> industryHandler;

        private void OnRequestUserLogin(RequestUserLoginEventArgs args)
        {
            var signIn = new AccountSignIn();
            string msg = null;
            if (args.HasUserLogin && signIn.SignInSavedAccount(args.RequestLoginIndustryVersion, out msg))
            {
                return;
            }
            UserViewController.Current.ShowLoginView(args, signIn, msg);
        }

        /// <summary>
        /// The account signed in again (061 StoreApiQueryTokenSignature.ReSignIn when the server no
        /// longer takes the token, SyncUserService when the sync's socket asks for a sign-in): the
        /// raisers read IsSuccessed back.
        /// </summary>
        private void OnRequestUserValidate(RequestUserValidateEventArgs args)
        {
            Owner user;
            args.IsSuccessed = SignInAgain(out user);
            args.User = user;
        }

        /// <summary>
        /// The saved account signs in again, without a window; refused, the sign-in page opens with
        /// the server's message. When nobody signs in there, the account signed in before stays, as
        /// the till and the sync go on with it, and the answer is false.
        /// </summary>
        internal bool SignInAgain(out Owner user)
        {
            var before = SecurityContext.Account;
            var signIn = new AccountSignIn();
            string msg;
            if (!signIn.SignInSavedAccount(null, out msg))
            {
                UserViewController.Current.ShowLoginView(new RequestUserLoginEventArgs { HasUserLogin = true }, signIn, msg);
            }
            user = SecurityContext.Account;
            if (user == null)
            {
                SecurityContext.Account = before;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The cashier log-in page's industry button (036 MainPage): the industry chooser, owned by
        /// the page's window.
        /// </summary>
        private void OnRequestSelectIndustryVersion(RequestSelectIndustryVersionEventArgs args)
        {
            UserViewController.Current.ShowIndustryVersionSelector(args);
        }
    }
}
