/*
 * Serializable API request that carries a single text field, txt.
 */
using System;

namespace PeltaLin.Domain.Objects.PayPlugin.RequestModels
{
    [Serializable]
    public class PayPluginRequestModel : BaseApiModel
    {
        public string txt { get; set; }
    }
}
