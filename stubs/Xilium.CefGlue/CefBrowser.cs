// Stand-in for the CEF engine (Xilium.CefGlue): browser, frame, request and the handler bases the
// project derives from. Nothing is rendered and no page is loaded.
using System;

namespace Xilium.CefGlue
{
    public enum CefProcessId
    {
        Browser = 0,
        Renderer = 1,
    }

    public sealed class CefBrowser
    {
        /// <summary>
        /// Does nothing in this stub; in CefGlue it reloads the page and skips the cache.
        /// </summary>
        public void ReloadIgnoreCache()
        {
        }
    }

    public sealed class CefFrame
    {
        /// <summary>
        /// The message is dropped here; CefGlue sends it to the target process.
        /// </summary>
        public void SendProcessMessage(CefProcessId target, CefProcessMessage message)
        {
        }
    }

    public sealed class CefRequest
    {
    }

    public sealed class CefListValue
    {
        private readonly System.Collections.Generic.Dictionary<int, string> _values = new System.Collections.Generic.Dictionary<int, string>();

        public bool SetString(int index, string value)
        {
            _values[index] = value;
            return true;
        }

        public string GetString(int index)
        {
            string value;
            return _values.TryGetValue(index, out value) ? value : null;
        }
    }

    public sealed class CefProcessMessage
    {
        private CefProcessMessage(string name)
        {
            Name = name;
            Arguments = new CefListValue();
        }

        public string Name { get; private set; }

        public CefListValue Arguments { get; private set; }

        public static CefProcessMessage Create(string name)
        {
            return new CefProcessMessage(name);
        }
    }

    public abstract class CefClient
    {
        protected virtual CefKeyboardHandler GetKeyboardHandler()
        {
            return null;
        }
    }

    public abstract class CefRenderProcessHandler
    {
        protected virtual void OnWebKitInitialized()
        {
        }

        protected virtual void OnContextCreated(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
        }

        protected virtual void OnContextReleased(CefBrowser browser, CefFrame frame, CefV8Context context)
        {
        }

        protected virtual bool OnProcessMessageReceived(CefBrowser browser, CefFrame frame, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }
    }

    public abstract class CefResourceHandler
    {
    }

    public abstract class CefSchemeHandlerFactory
    {
        protected abstract CefResourceHandler Create(CefBrowser browser, CefFrame frame, string schemeName, CefRequest request);
    }
}
