using System;
using System.Threading.Tasks;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// Fetches data for the payment page in the background while the page opens (CustomerPrefetchService,
    /// PaymentPrefetchService's deposits): Start begins the fetch once; GetData waits for it (starting it
    /// when nobody did) and gives what PrefetchCore fetched, or its failure message. A fetch that throws
    /// counts as failed with the exception's message.
    /// </summary>
    internal abstract class DataPrefetchService<T>
    {
        private readonly object _syncObj = new object();
        private Task<Tuple<bool, T, string>> _task;

        public void Start()
        {
            lock (_syncObj)
            {
                if (_task == null)
                {
                    _task = Task.Run(() => Fetch());
                }
            }
        }

        public bool GetData(out T data, out string msg)
        {
            Start();
            var result = _task.Result;
            data = result.Item2;
            msg = result.Item3;
            return result.Item1;
        }

        protected abstract bool PrefetchCore(out T data, out string msg);

        private Tuple<bool, T, string> Fetch()
        {
            try
            {
                T data;
                string msg;
                var succeed = PrefetchCore(out data, out msg);
                return Tuple.Create(succeed, data, msg);
            }
            catch (Exception ex)
            {
                return Tuple.Create(false, default(T), ex.Message);
            }
        }
    }
}
