/*
 * Returns the remaining image-recognition count after recognition logs are added.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class AddCustomerImageRecognitionResponseModel
    {
        /// <summary>
        /// 剩余次数
        /// </summary>
        public int imageRecognitionRemainingTimes { get; set; }
    }
}
