using PeltaLin.Core;
using PeltaLin.Domain.Events.User;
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
            return true;
        }

        private System.Action<RequestUserLoginEventArgs> handler;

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
    }
}
