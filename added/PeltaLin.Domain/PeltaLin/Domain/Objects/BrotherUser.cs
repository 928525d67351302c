using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A store account of the same chain, as the store API's user lists return it
    /// (queryAllBrotherUsers, getChainStoreInfos ...): its ids and its company (store) name.
    /// </summary>
    [Serializable]
    public class BrotherUser
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public string Company { get; set; }

        /// <summary>1 for the chain's head store (the AI knowledge service reads its models from it).</summary>
        public int IsTopLevelUser { get; set; }
    }
}
