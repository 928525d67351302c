/*
 * Extends the API result with a typed payload exposed under two property names.
 */
namespace PeltaLin.Infrastructure.Net.Http.Platform
{
    public class PeltaLinApiResult<TData> : PeltaLinApiResult
    {
        /// <summary>
        /// Result and Data both read and write this one field, so setting either changes the other.
        /// </summary>
        private TData data;
        public TData Result
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }
        public TData Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }
    }
}
