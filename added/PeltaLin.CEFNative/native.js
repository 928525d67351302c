// Extension script registered by PeltaLin.CEFNative.NativeJSCreator under "PeltaLinExtensionName".
// Pages reach the host through the message router functions PeltaLinNativeQuery and
// PeltaLinNativeQueryCancel, which CefWebApp configures.
var peltalin;
if (!peltalin) {
    peltalin = {};
}
