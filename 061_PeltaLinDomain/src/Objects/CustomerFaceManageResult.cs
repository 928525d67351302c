/*
 * A result type that adds messages, result and status strings to what ApiResult carries.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerFaceManageResult : ApiResult
    {
        public string messages { get; set; }

        public string result { get; set; }

        public string status { get; set; }
    }
}
