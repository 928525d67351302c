/*
 * Camera error codes counted up from StartHead (1000), which CreateSourceFilterError shares, so
 * each later code is 1000 plus its offset and MediaEventWaitError, for example, is 1011.
 */
namespace DevExpress.Data.Camera {
	public enum CameraErrorCode {
		StartHead = 1000,
		CreateSourceFilterError = StartHead,
		AddSourceFilterError = StartHead + 1,
		AddGrabberFilterError = StartHead + 2,
		SetFiltergraphError = StartHead + 3,
		SetMediaTypeError = StartHead + 4,
		RenderStreamError = StartHead + 5,
		GetConnectedMediaTypeError = StartHead + 6,
		SetBufferSamplesError = StartHead + 7,
		SetOneShotError = StartHead + 8,
		SetCallbackError = StartHead + 9,
		MediaControlRunError = StartHead + 10,
		MediaEventWaitError = StartHead + 11
	}
}
