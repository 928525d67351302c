/*
 * Holds one cached business data entry: a cache type, a numeric cache UID, the data and its state
 * as two JSON strings, and a BusinessDataState value. It only stores values; nothing here parses
 * the JSON or ties the state to the data.
 */
namespace PeltaLin.Domain.Objects
{
    using PeltaLin.Domain;
    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
    using PeltaLin.Infrastructure.Data.SqlBuilder.Update;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Four properties pass straight through to private backing fields and SqlState is
    /// auto-implemented, so every setter accepts any value, null strings included, without checks.
    /// </summary>
    public class BusinessDataCache
    {
        private BusinessDataCacheType _cacheType;
        private long _cacheUid;
        private string _dataJson;
        private string _stateJson;

        public BusinessDataCacheType CacheType
        {
            get
            {
                return this._cacheType;
            }
            set
            {
                this._cacheType = value;
            }
        }

        public long CacheUid
        {
            get
            {
                return this._cacheUid;
            }
            set
            {
                this._cacheUid = value;
            }
        }

        public string DataJson
        {
            get
            {
                return this._dataJson;
            }
            set
            {
                this._dataJson = value;
            }
        }

        public string StateJson
        {
            get
            {
                return this._stateJson;
            }
            set
            {
                this._stateJson = value;
            }
        }

        public BusinessDataState SqlState { get; set; }
    }
}
