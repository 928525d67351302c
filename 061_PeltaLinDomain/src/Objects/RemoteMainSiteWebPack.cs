/*
 * Web pack for a remote url shown in a browser window of the given width and height. Each instance
 * gets a fresh GUID id, a null Expire and remote auth turned on.
 */
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.Domain.Objects
{
    public class RemoteMainSiteWebPack : WebPack
    {
        public RemoteMainSiteWebPack(string urlPath, double winWidth, double winHeight) : base(new BrowserWindowSettings{ Width = winWidth , Height = winHeight})
        {
            PackId = Guid.NewGuid().ToString();
            RemoteUrl = urlPath;
            PackName = "RemoteMainSiteWebPack";
            Expire = null;
            UseRemoteAuth = true;
            // Called last, after all the properties above are set.
            Init();
        }
    }
}
