using System;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// A call from a page shown in a WebViewWindow to the program (the browser bridge, held in no part):
    /// the function the page names, its arguments, and the callback that answers the page. A handler
    /// that takes the call sets Handled.
    /// </summary>
    public class WebRequestReceivedArgs : EventArgs
    {
        private readonly Action<string> successCallback;

        public WebRequestReceivedArgs(string functionName, string[] arguments, Action<string> successCallback)
        {
            FunctionName = functionName;
            Arguments = arguments ?? new string[0];
            this.successCallback = successCallback;
        }

        public string FunctionName { get; private set; }

        public string[] Arguments { get; private set; }

        public bool Handled { get; set; }

        /// <summary>
        /// The answer given back to the page (the last one given).
        /// </summary>
        public string Result { get; private set; }

        public void DoSuccessCallback(string result)
        {
            Result = result;
            successCallback?.Invoke(result);
        }
    }
}
