/*
 * Request that marks a meal complete by the given code.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class MealCompleteByCodeRequestModel : BaseApiModel
    {
        public string code { get; set; }
    }
}
