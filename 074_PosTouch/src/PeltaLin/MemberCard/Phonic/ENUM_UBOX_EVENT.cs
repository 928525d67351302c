/*
 * Event codes raised by the UBOX device: plug in and out, alarms, ringing, hook changes, line
 * voltage, caller ID, DTMF key down and up, playback end and errors, busy tone, SIM state, GSM and
 * short messages and their sizes. Codes are not contiguous: 4 to 9, 14 and 17 to 19 are unused, so
 * code that indexes events must not assume a dense range.
 */
namespace PeltaLin.MemberCard.Phonic
{
    public enum ENUM_UBOX_EVENT
    {
        UBOX_EVENT_DEVICE_PLUG_IN = 1,
        UBOX_EVENT_DEVICE_PLUG_OUT = 2,
        UBOX_EVENT_ALARM = 3,
        UBOX_EVENT_LINE_RESET = 10,
        UBOX_EVENT_LINE_RINGING = 11,
        UBOX_EVENT_LINE_HOOK_OFF = 12,
        UBOX_EVENT_LINE_HANG = 13,
        UBOX_EVENT_RING_CANCEL = 15,
        UBOX_EVENT_LINE_VOLTAGE = 16,
        UBOX_EVENT_STREAM_VOICE = 20,
        UBOX_EVENT_CALLER_ID = 21,
        UBOX_EVENT_DTMF_DOWN = 22,
        UBOX_EVENT_DTMF_UP = 23,
        UBOX_EVENT_DEVICE_ERROR = 24,
        UBOX_EVENT_DEVICE_PLAY_END = 25,
        UBOX_EVENT_DEVICE_PLAY_ERROR = 26,
        UBOX_EVENT_DEVICE_BUSY_TONE = 27,
        UBOX_EVENT_CALLOUTFINISH = 28,
        UBOX_EVENT_POLARITY = 29,
        UBOX_EVENT_LINE_HOOK_UP = 30,
        UBOX_EVENT_LINE_RING_STOP = 31,
        UBOX_EVENT_SIM_STATE = 32,
        UBOX_EVENT_ANSWER = 33,
        UBOX_EVENT_GSM_MSG = 34,
        UBOX_EVENT_SHORT_MSG = 35,
        UBOX_EVENT_SIGNALE_SIZE = 36,
        UBOX_EVENT_GSM_VOL_SIZE = 37,
        UBOX_EVENT_SHORT_MSG_SIZE = 38,
    }
}
