/*
 * Request and response shapes for mini-program images: the request adds a cashier uid to
 * BaseApiModel, and each result type extends ApiResult with a result object that holds either an
 * image path or a base64 code string.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class MiniAppImagePathModel : BaseApiModel
    {

        /// <summary>
        /// cashierUid
        /// </summary>
        public long cashierUid { get; set; }



    }

    [Serializable]
    public class MiniAppImagePathResult : ApiResult
    {
        public ImageData result { get; set; }
    }

    [Serializable]
    public class MiniCodeResult : ApiResult
    {
        public ImageCodeData result { get; set; }
    }


    [Serializable]
    public class ImageData
    {
        /// <summary>
        /// imagePath
        /// </summary>
        public string imagePath { get; set; }

    }

    [Serializable]
    public class ImageCodeData
    {
        /// <summary>
        /// base64code
        /// </summary>
        public string base64code { get; set; }

    }
}
