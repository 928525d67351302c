/*
 * Settings for an H5 page window, read from JSON: name, size, url, whether the url points to a zip
 * package, an integer startup position, expiry and a remote auth flag.
 */
using PeltaLin.UIKit.Controls;

using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class H5Page
    {
        public string name { get; set; }

        public double windowWidth { get; set; }

        public double windowLength { get; set; }

        /// <summary>
        /// url: 远程Url sharpWeb://pack/Content/index.html:本地Url
        /// </summary>
        public string url { get; set; }

        [JsonProperty("zipFile")]
        public bool ZipFile { get; set; }

        /// <summary>
        /// 1:Center,2:TopRight
        /// </summary>
        public int startupLocation { get; set; }

        public DateTime expire { get; set; }

        public bool useRemoteAuth { get; set; }

        /// <summary>
        /// Maps startupLocation to a window position: 1 gives Center, 2 gives TopRight, and any
        /// other value, including the default 0, gives Manual.
        /// </summary>
        public PeltaLinWindowStartupLocation GetPeltaLinWindowStartupLocation()
        {
            if (startupLocation == 1)
                return PeltaLinWindowStartupLocation.Center;
            else if (startupLocation == 2)
                return PeltaLinWindowStartupLocation.TopRight;
            return PeltaLinWindowStartupLocation.Manual;
        }
    }
}
