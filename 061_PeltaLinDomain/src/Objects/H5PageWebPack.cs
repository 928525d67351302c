/*
 * Turns an H5Page into a WebPack: window height comes from windowLength, and the url becomes
 * ZipUrl or RemoteUrl by the ZipFile flag. Init is called only after every pack property has been
 * copied.
 */
using System.Web.Security;

using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Objects
{
    public class H5PageWebPack : WebPack
    {
        public H5PageWebPack(H5Page h5Page)
            : base(new BrowserWindowSettings
            {
                Height = h5Page.windowLength,
                Width = h5Page.windowWidth,
                WindowStartupLocation = h5Page.GetPeltaLinWindowStartupLocation()
            })
        {
            PackId = GetPackId(h5Page);
            if (h5Page.ZipFile)
                ZipUrl = h5Page.url;
            else
                RemoteUrl = h5Page.url;
            
            H5Page = h5Page;
            PackName = h5Page.name;
            Expire = h5Page.expire;
            UseRemoteAuth = h5Page.useRemoteAuth;
            Init();
        }

        public H5Page H5Page { get; private set; }

        /// <summary>
        /// The id is the MD5 hex hash of url, name and expire joined as text, so equal inputs give
        /// equal ids; expire is formatted with the current culture.
        /// </summary>
        private static string GetPackId(H5Page h5Page)
        {
            var str = h5Page.url + h5Page.name + h5Page.expire;
            var str2 = FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5");
            return str2;
        }
    }
}
