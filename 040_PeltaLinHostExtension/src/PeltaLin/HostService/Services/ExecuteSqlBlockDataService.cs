/*
 * Keeps one process-wide registry of pending blocking SQL requests, keyed by user id and request
 * uid. A caller registers a request with Add. Complete removes the entry and calls EndRequest on
 * it with the response, and Remove drops an entry without completing it. ConcurrentDictionary
 * makes each operation atomic, so an entry is completed at most once: a second Complete for the
 * same key finds nothing and returns false.
 */
using PeltaLin.HostExtension.Objects;
using System.Collections.Concurrent;

namespace PeltaLin.HostService.Services
{
    /// <summary>
    /// 执行 SQL 阻塞请求
    /// </summary>
    public class ExecuteSqlBlockDataService
    {
        private static readonly ExecuteSqlBlockDataService instance = new ExecuteSqlBlockDataService();

        private readonly ConcurrentDictionary<string, ExecuteSqlBlockData> blockDatas = new ConcurrentDictionary<string, ExecuteSqlBlockData>();

        private ExecuteSqlBlockDataService()
        {
        }

        public static ExecuteSqlBlockDataService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// TryAdd returns false when the same user and uid are already registered, and the earlier
        /// entry is kept.
        /// </summary>
        public bool Add(ExecuteSqlBlockData blockData)
        {
            var key = BuildKey(blockData.Uid, blockData.UserId);
            return blockDatas.TryAdd(key, blockData);
        }

        public bool Complete(long uid, int userId, ExecuteSqlResponseDto response)
        {
            var key = BuildKey(uid, userId);

            ExecuteSqlBlockData blockData;
            var removed = blockDatas.TryRemove(key, out blockData);
            if (!removed)
            {
                return false;
            }

            blockData.EndRequest(response);
            return true;
        }

        public void Remove(long uid, int userId)
        {
            var key = BuildKey(uid, userId);

            ExecuteSqlBlockData blockData;
            blockDatas.TryRemove(key, out blockData);
        }

        private static string BuildKey(long uid, int userId)
        {
            // User comes first, so user 7 and uid 42 give "7:42". Uids only need to be unique per
            // user.
            return string.Format("{0}:{1}", userId, uid);
        }
    }
}
