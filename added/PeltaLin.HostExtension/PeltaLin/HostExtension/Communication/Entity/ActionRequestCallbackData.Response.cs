using System.Threading;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// The wait for the host's reply to one action: the sender blocks in BeginRequest/WaitResponseData until
    /// the reply (the notification of type 3 that carries this callback data) is handed over by EndRequest,
    /// or the wait gives up.
    /// </summary>
    public partial class ActionRequestCallbackData
    {
        /// <summary>
        /// How long a sender waits for the host's reply.
        /// </summary>
        public const int ResponseTimeoutMilliseconds = 30000;

        private readonly ManualResetEventSlim responseEvent = new ManualResetEventSlim(false);

        private bool isSetLoadingState = true;

        /// <summary>
        /// Whether the screens show themselves busy while the host answers (on unless the sender turns it off).
        /// </summary>
        public bool IsSetLoadingState
        {
            get { return isSetLoadingState; }
            set { isSetLoadingState = value; }
        }

        /// <summary>
        /// The host's reply (null until it arrives).
        /// </summary>
        public NotifyInformation ResponseData { get; private set; }

        /// <summary>
        /// Hands the host's reply to the waiting sender.
        /// </summary>
        public void EndRequest(NotifyInformation responseData)
        {
            ResponseData = responseData;
            responseEvent.Set();
        }

        /// <summary>
        /// Blocks until the reply arrives or the wait gives up.
        /// </summary>
        public void BeginRequest()
        {
            responseEvent.Wait(ResponseTimeoutMilliseconds);
        }

        /// <summary>
        /// Waits for the reply: true when one arrived.
        /// </summary>
        public bool WaitResponseData()
        {
            BeginRequest();
            return ResponseData != null;
        }

        /// <summary>
        /// Waits for the reply: true when it arrived and the host reports success (code 0).
        /// </summary>
        public bool CheckResponseData()
        {
            return WaitResponseData() && ResponseData.code == 0;
        }
    }
}
