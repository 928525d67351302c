// Stand-in for the AForge.NET video library (AForge, AForge.Video, AForge.Video.DirectShow), the camera
// capture that PosTouch's CameraController (074 ViewModels/Common) drives. The library is not served on
// NuGet and DirectShow is Windows-only, so this stand-in lists no capture device and produces no frames:
// FindVideoSource reports that the named camera was not found. Only the members CameraController calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace AForge
{
    public static class SystemTools
    {
        /// <summary>
        /// Copies count bytes from src to dst.
        /// </summary>
        public static IntPtr CopyUnmanagedMemory(IntPtr dst, IntPtr src, int count)
        {
            if (count <= 0) return dst;
            var buffer = new byte[count];
            Marshal.Copy(src, buffer, 0, count);
            Marshal.Copy(buffer, 0, dst, count);
            return dst;
        }
    }
}

namespace AForge.Video
{
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        public Bitmap Frame { get; private set; }
    }

    public class VideoSourceErrorEventArgs : EventArgs
    {
        public VideoSourceErrorEventArgs(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    public enum ReasonToFinishPlaying
    {
        EndOfStreamReached,
        StoppedByUser,
        DeviceLost,
        VideoSourceError
    }

    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public delegate void VideoSourceErrorEventHandler(object sender, VideoSourceErrorEventArgs eventArgs);

    public delegate void PlayingFinishedEventHandler(object sender, ReasonToFinishPlaying reason);

    public interface IVideoSource
    {
        event NewFrameEventHandler NewFrame;
        event VideoSourceErrorEventHandler VideoSourceError;
        event PlayingFinishedEventHandler PlayingFinished;
        string Source { get; }
        bool IsRunning { get; }
        void Start();
        void SignalToStop();
        void WaitForStop();
        void Stop();
    }
}

namespace AForge.Video.DirectShow
{
    using AForge.Video;

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid(0x860BB310, 0x5D01, 0x11D0, 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86);
    }

    public class FilterInfo
    {
        public FilterInfo(string monikerString)
        {
            MonikerString = monikerString;
            // The name is the moniker itself here; AForge reads the device's friendly name.
            Name = monikerString;
        }

        public string Name { get; private set; }

        public string MonikerString { get; private set; }
    }

    /// <summary>
    /// The devices of a DirectShow category: none here.
    /// </summary>
    public class FilterInfoCollection : IEnumerable
    {
        private readonly List<FilterInfo> items = new List<FilterInfo>();

        /// <summary>
        /// The category is ignored and the list stays empty, unlike AForge, which enumerates the
        /// DirectShow devices of that category.
        /// </summary>
        public FilterInfoCollection(Guid category)
        {
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class VideoCapabilities
    {
        public Size FrameSize { get; set; }

        public int AverageFrameRate { get; set; }
    }

    /// <summary>
    /// A capture device: it offers no capabilities and never runs.
    /// </summary>
    public class VideoCaptureDevice : IVideoSource
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
            Source = deviceMoniker;
            VideoCapabilities = new VideoCapabilities[0];
        }

        public event NewFrameEventHandler NewFrame;
        public event VideoSourceErrorEventHandler VideoSourceError;
        public event PlayingFinishedEventHandler PlayingFinished;

        public string Source { get; private set; }

        public bool IsRunning
        {
            // Always false in this stub, unlike AForge, where it tells whether the capture thread
            // is running.
            get { return false; }
        }

        public bool PreferJpegEncoding { get; set; }

        public VideoCapabilities[] VideoCapabilities { get; private set; }

        public VideoCapabilities VideoResolution { get; set; }

        public void Start()
        {
            // Raises VideoSourceError instead of starting a capture thread as AForge does, so
            // NewFrame is never raised.
            VideoSourceError?.Invoke(this, new VideoSourceErrorEventArgs("No capture device on this machine."));
        }

        public void SignalToStop()
        {
        }

        public void WaitForStop()
        {
        }

        public void Stop()
        {
            PlayingFinished?.Invoke(this, ReasonToFinishPlaying.StoppedByUser);
        }
    }
}
