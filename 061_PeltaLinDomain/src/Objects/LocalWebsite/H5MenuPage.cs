/*
 * Builds a browser-window web pack from a WebPackMenu. The window's size and start location come
 * from the menu, the URL goes to ZipUrl or RemoteUrl depending on IsZipWebPack, and Init runs only
 * after all fields are set.
 */
using PeltaLin.UIKit.Controls;
using System.Web.Security;

namespace PeltaLin.Domain.Objects.LocalWebsite
{
    /// <summary>
    /// 自定义h5小应用
    /// </summary>
    public class H5MenuPage : WebPack
    {
        public H5MenuPage(WebPackMenu packMenu) : base(new BrowserWindowSettings { Height = packMenu.WindowHeight, Width = packMenu.WindowWidth,  WindowStartupLocation = (PeltaLinWindowStartupLocation)packMenu.WindowStartupLocation })
        {
            PackId = GetPackId(packMenu);
            if (packMenu.IsZipWebPack)
            {
                ZipUrl = packMenu.Url;
            }
            else
            {
                RemoteUrl = packMenu.Url;
            }
            PackName = packMenu.MenuTitle;
            Expire = null;
            UseRemoteAuth = packMenu.UseRemoteAuth;
            Init();
        }

        /// <summary>
        /// 获取自定义web包id
        /// </summary>
        /// <param name="packMenu"></param>
        /// <returns></returns>
        private static string GetPackId(WebPackMenu packMenu)
        {
            // PackId is the MD5 hex of window title, menu title, URL and version joined, so
            // changing any one gives a different id.
            string content = packMenu.WindowTitle + packMenu.MenuTitle + packMenu.Url + packMenu.WebpackVersion;

            var hash = FormsAuthentication.HashPasswordForStoringInConfigFile(content, "MD5");
            return hash;
        }
    }
}
