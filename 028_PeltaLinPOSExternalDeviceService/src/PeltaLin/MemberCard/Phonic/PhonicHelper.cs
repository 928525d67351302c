/*
 * Declares the work modes and event codes of a USB voice box. The box runs in record, diagnostic
 * or config mode. Event codes are grouped by range: 1 to 3 for device plug-in, plug-out and alarm,
 * 10 to 16 for line state, 20 to 27 for voice, caller ID, DTMF and playback, and 28 to 38 for
 * call-out, outside line and GSM module reports. Several events carry a Param string whose fields
 * are joined by "::" in the order the inline notes give.
 */
namespace PeltaLin.MemberCard.Phonic
{
    //工作模式
    // 语声USB盒工作模式
    public enum ENUM_UBOX_WORK_MODE
    {
        UBOX_MODE_RECORD = 0,           // 录音模式
        UBOX_MODE_DIAG = 1,             // 诊断模式
        UBOX_MODE_CONFIG = 2,           // 设置模式
    }

    public enum ENUM_UBOX_EVENT
    {
        UBOX_EVENT_DEVICE_PLUG_IN = 1,          // USB设备插入事件，Param中依次是:disk::sn::usb_device_name::usb_device_path
        UBOX_EVENT_DEVICE_PLUG_OUT = 2,         // USB设备拔除事件，Param中依次是:disk::sn::usb_device_name::usb_device_path
        UBOX_EVENT_ALARM = 3,

        UBOX_EVENT_LINE_RESET = 10,             // USB设备复位
        UBOX_EVENT_LINE_RINGING = 11,           // 线路振铃
        UBOX_EVENT_LINE_HOOK_OFF = 12,          // 摘机事件，Param中依次是：设备id::线路id
        UBOX_EVENT_LINE_HANG = 13,              // 挂机事件，Param中依次是：设备id::线路id
        UBOX_EVENT_RING_CANCEL = 15,

        /// <summary>
        /// Following the note below, a reported value of 250 means 25 V, which is about the level
        /// of a normally connected line.
        /// </summary>
        UBOX_EVENT_LINE_VOLTAGE = 16,           // 线路电压，Param：设备ID::线路ID::电压水平::电压值
        // 电压值除以10是电话线电压值，机具道正常接入大约在25V左右

        UBOX_EVENT_STREAM_VOICE = 20,
        UBOX_EVENT_CALLER_ID = 21,
        UBOX_EVENT_DTMF_DOWN = 22,

        UBOX_EVENT_DTMF_UP = 23,
        UBOX_EVENT_DEVICE_ERROR = 24,
        UBOX_EVENT_DEVICE_PLAY_END = 25,        // 录音后进入放音结束
        UBOX_EVENT_DEVICE_PLAY_ERROR = 26,
        UBOX_EVENT_DEVICE_BUSY_TONE = 27,

        UBOX_EVENT_CALLOUTFINISH = 28,          // 设备呼出完成
        UBOX_EVENT_POLARITY = 29,               // 极性变化

        UBOX_EVENT_LINE_HOOK_UP = 30,           // 外线（市话）摘机
        UBOX_EVENT_LINE_RING_STOP = 31,         // 外线（市话）停振
        UBOX_EVENT_SIM_STATE = 32,              // GSM Module状态
        UBOX_EVENT_ANSWER = 33,                 // 外线（市话）Answer

        UBOX_EVENT_GSM_MSG = 34,                // 模块初始化成功事件
        UBOX_EVENT_SHORT_MSG = 35,              // 短信状态回调
        UBOX_EVENT_SIGNALE_SIZE = 36,           // 信号值
        UBOX_EVENT_GSM_VOL_SIZE = 37,           // 音量值
        UBOX_EVENT_SHORT_MSG_SIZE = 38,         // 缓存中存储的短信数量
    }
}
