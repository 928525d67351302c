/*
 * Response and init shapes for polling sync keys. Each response page holds entity keys with
 * timestamps, a postBackKey and a needQueryNextPage flag. The init data gives a starting
 * postBackKey and a maximum size for batch lookups by entity key.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QuerySyncEntityKeysResponeModel:NewJsonResult
    {
        public new Data data { get; set; }
        [Serializable]
        public class Data
        {
            public string postBackKey { get; set; }
            public int needQueryNextPage { get; set; }
            public List<SyncEntityKey> syncEntityKeys { get; set; }
        }
    }

    [Serializable]
    class SyncEntityKey 
    {
        public string key { get; set; }
        public DateTime datetime { get; set; }
    }    

    [Serializable]
    class SyncPollInitData
    {
        public int maxSizeOfQuerySyncByEntityKeys { get; set; }
        //第一次传无效必传空！
        public string postBackKey { get; set; }
    }
}
