/*
 * Plain data holder with public auto-properties for a status string, two single message strings, a
 * message array and one BusinessDistrictOrderDetail, with no logic or validation.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryBusinessDistrictOrderByNoResult
    {
        public string status
        {
            set;
            get;
        }

        
        public string message
        {
            set;
            get;
        }

        
        public string msg
        {
            set;
            get;
        }

        /// <summary>
        /// Nothing assigns defaults, so this array and every other property stay null until set,
        /// and readers must check before indexing.
        /// </summary>
        public string[] messages
        {
            set;
            get;
        }

        public BusinessDistrictOrderDetail result
        {
            set;
            get;
        }

    }
}
