// Stand-in for the native media player, which draws video into a window handle and sends sound to
// an audio device. It shows no picture and plays no sound; it keeps what it is given and reports
// playback events through the registered callback, so the window's own logic can run.
using System;

namespace Meltazo
{
    /// <summary>
    /// The playback events the player reports.
    /// </summary>
    public enum MalCTMediaPlayerEventType
    {
        PlaybackStarted,
        PlaybackStopped,
        PlaybackPaused,
        PlaybackCompleted,
        PlaybackProgress
    }

    /// <summary>
    /// Receives a playback event and its data.
    /// </summary>
    public delegate void MalCTMediaPlayerEventDelegate(MalCTMediaPlayerEventType eventType, uint uEventData);

    /// <summary>
    /// Stand-in player bound to a window handle; see the top of this file.
    /// </summary>
    public class CTMediaPlayer
    {
        private IntPtr HostWindow = IntPtr.Zero;
        private MalCTMediaPlayerEventDelegate Callback = null;
        private string EndpointID;
        private string MediaFilename;
        private int VideoLeft;
        private int VideoTop;
        private int VideoWidth;
        private int VideoHeight;

        /// <summary>
        /// Binds the player to a window handle; a zero handle is refused.
        /// </summary>
        public bool Init(IntPtr AHostWindow, int ALeft, int ATop, int AWidth, int AHeight)
        {
            if (AHostWindow == IntPtr.Zero)
                return false;

            HostWindow = AHostWindow;
            SetVideoPosition(ALeft, ATop, AWidth, AHeight);
            return true;
        }

        /// <summary>
        /// Keeps the callback that receives every playback event.
        /// </summary>
        public void RegisterCallback(MalCTMediaPlayerEventDelegate ACallback)
        {
            Callback = ACallback;
        }

        /// <summary>
        /// Keeps the audio device id.
        /// </summary>
        public void SetEndpointID(string AEndpointID)
        {
            EndpointID = AEndpointID;
        }

        /// <summary>
        /// Keeps the file name when the file exists and answers whether it does.
        /// </summary>
        public bool OpenURL(string AFilename)
        {
            MediaFilename = System.IO.File.Exists(AFilename) ? AFilename : null;
            return MediaFilename != null;
        }

        /// <summary>
        /// Keeps the video rectangle in device pixels.
        /// </summary>
        public void SetVideoPosition(int ALeft, int ATop, int AWidth, int AHeight)
        {
            VideoLeft = ALeft;
            VideoTop = ATop;
            VideoWidth = AWidth;
            VideoHeight = AHeight;
        }

        /// <summary>
        /// Reports PlaybackStarted when a file is open.
        /// </summary>
        public void Play()
        {
            if (MediaFilename != null)
                Report(MalCTMediaPlayerEventType.PlaybackStarted);
        }

        /// <summary>
        /// Reports PlaybackPaused.
        /// </summary>
        public void Pause()
        {
            Report(MalCTMediaPlayerEventType.PlaybackPaused);
        }

        /// <summary>
        /// Reports PlaybackStopped.
        /// </summary>
        public void Stop()
        {
            Report(MalCTMediaPlayerEventType.PlaybackStopped);
        }

        /// <summary>
        /// Drops the callback and the window handle.
        /// </summary>
        public void ShutDown()
        {
            Callback = null;
            HostWindow = IntPtr.Zero;
        }

        /// <summary>
        /// Sends an event with data 0 to the registered callback, if there is one.
        /// </summary>
        private void Report(MalCTMediaPlayerEventType AEventType)
        {
            if (Callback != null)
                Callback(AEventType, 0);
        }
    }
}
