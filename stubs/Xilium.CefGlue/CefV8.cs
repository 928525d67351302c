// Stand-in for the CEF engine (Xilium.CefGlue): the JavaScript (V8) types. No script engine runs.
namespace Xilium.CefGlue
{
    public sealed class CefV8Context
    {
        private static readonly CefV8Context current = new CefV8Context();

        public static CefV8Context GetCurrentContext()
        {
            return current;
        }

        /// <summary>
        /// Gives a new CefFrame on every call, unlike CEF, whose context gives the frame it belongs
        /// to.
        /// </summary>
        public CefFrame GetFrame()
        {
            return new CefFrame();
        }
    }

    public sealed class CefV8Value
    {
        private readonly string stringValue;

        private CefV8Value(string value)
        {
            stringValue = value;
        }

        public static CefV8Value CreateString(string value)
        {
            return new CefV8Value(value);
        }

        public string GetStringValue()
        {
            return stringValue;
        }
    }

    public abstract class CefV8Handler
    {
        protected abstract bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception);
    }
}
