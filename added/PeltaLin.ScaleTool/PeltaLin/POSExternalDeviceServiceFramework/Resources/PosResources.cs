namespace PeltaLin.POSExternalDeviceServiceFramework.Resources
{
    /// <summary>
    /// The messages of 074's MTScaleBarcodeScaleDevice (built in the scale tool, its only user); the
    /// resource file they came from is held in no part.
    /// </summary>
    internal static class PosResources
    {
        internal static string KeyCode_MTScaleApi_Dll_Not_Found { get { return "未找到托利多条码秤接口库MTScaleAPI.dll"; } }

        internal static string KeyCode_MTScaleApi_Not_Success { get { return "托利多条码秤接口执行失败"; } }

        internal static string KeyCode_Upload_Fail_Info { get { return "上传失败：{0}"; } }
    }
}
