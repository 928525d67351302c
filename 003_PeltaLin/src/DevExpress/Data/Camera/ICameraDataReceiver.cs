/*
 * Receiver for camera data, given as a byte buffer with its width and height.
 */
namespace DevExpress.Data.Camera {
	public interface ICameraDataReceiver {
		void OnDataRead(byte[] buffer, int width, int height);
	}
}
