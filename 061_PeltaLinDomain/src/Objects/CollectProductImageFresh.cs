/*
 * Names and places modified AI images under /images/modified/{lower-case account}/{yyyyMMdd}/.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class CollectProductImageFresh : CollectAIImage
    {
        public CollectProductImageFresh()
        {
            Floder = "modified";
        }

        public void SetImageName(string key)
        {
            ImageName = $"{key}_{DateTime.Now.ToString("yyyyMMddHHmmss")}.jpg";
        }

        /// <summary>
        /// Unlike CollectProductImage, always overwrites ImagePath and returns only the folder,
        /// without ImageName.
        /// </summary>
        public override string FormatPath()
        {
            ImagePath = $"/images/{Floder}/{SecurityContext.Account.Account.ToLower()}/{DateTime.Now.ToString("yyyyMMdd")}/";
            return ImagePath;
        }
    }
}
