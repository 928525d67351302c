/*
 * Adds two settable fields, an integer and a string, to the inherited registration request model.
 */
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class FreshAIToolRegisterRequestModel : AIToolRegisterRequestModel
    {
        public int matchingAlgorithm { get; set; }
        public string mappingManagementMode { get; set; }

        /// <summary>
        /// Only runs the base constructor, so matchingAlgorithm starts at 0 and
        /// mappingManagementMode at null.
        /// </summary>
        public FreshAIToolRegisterRequestModel()
            : base()
        {

        }
    }
}
