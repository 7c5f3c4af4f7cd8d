/*
 * Hosts a CTMediaPlayer inside a WPF window and defers its setup until the window is loaded. The
 * constructor only creates the player object. Window_Loaded hides the window when ManualShow is
 * set and calls InitializePlayer, which sizes the player in device pixels, hooks its events and
 * applies any endpoint and file stored earlier. Until then, OpenURL and SetEndpointID just keep
 * their values for that step. Player events update IsPlayerActive and are passed on to
 * subscribers. Play shows the window and restores the video rectangle, while Stop collapses it to
 * zero and hides the window.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Meltazo
{
    public partial class CTMediaPlayerWindow : Window
    {
        /// <summary>
        /// Raised from OnCTMediaPlayerEvent with the player's own event type and data, after
        /// IsPlayerActive has been updated.
        /// </summary>
        private event MalCTMediaPlayerEventDelegate CTMediaPlayerCallback;

        /// <summary>
        /// Size in device pixels, kept so that SetWindowSizeToZero(true) can restore the video
        /// rectangle after Stop has zeroed it.
        /// </summary>
        private int nPlayerWidth;
        private int nPlayerHeight;
        private CTMediaPlayer CTMPlayer = null;
        /// <summary>
        /// Offsets from the main window's top-left corner in WPF units, added in UpdatePosition.
        /// </summary>
        private double nOffsetLeft = 0.0;
        private double nOffsetTop = 0.0;
        /// <summary>
        /// Set only once Init succeeds; most calls into CTMPlayer are skipped while it is false.
        /// </summary>
        private bool HasInitialized = false;
        /// <summary>
        /// Remembered before initialisation so InitializePlayer can open it, and reopened by
        /// SetEndpointID.
        /// </summary>
        private string MediaFilename;
        private string PlaybackEndpointID;
        /// <summary>
        /// When true, Loaded hides the window again, and Play shows it only on its first call or
        /// before initialisation.
        /// </summary>
        private bool _manualshow = true;
        /// <summary>
        /// Follows the last start, stop, pause or completed event; a paused player still counts as
        /// active.
        /// </summary>
        private bool _IsPlayerActive = false;

        public bool ManualShow
        {
            get { return _manualshow; }
            set { _manualshow = value; }
        }

        public bool IsPlayerActive
        {
            get { return _IsPlayerActive; }
        }

        public CTMediaPlayerWindow()
        {
            InitializeComponent();
            Width = 398;
            Height = 225;

            try
            {
                CTMPlayer = new CTMediaPlayer();
            }
            catch
            {
                // With a null player, InitializePlayer never succeeds, so Play, Stop and Pause do
                // nothing.
                CTMPlayer = null;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (ManualShow)
                Hide();

            InitializePlayer();
        }

        private bool InitializePlayer()
        {
            if (HasInitialized == false && CTMPlayer != null)
            {
                // The handle exists here because Loaded runs after the native window has been
                // created.
                WindowInteropHelper windowHelper = new WindowInteropHelper(this);
                IntPtr hostWindow = windowHelper.Handle;
                try
                {
                    // M11 and M22 are the DPI scale factors; at 1.5 scaling, 398 by 225 becomes
                    // 597 by 337 once the height is truncated.
                    System.Windows.Media.Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                    double dx = m.M11;
                    double dy = m.M22;
                    nPlayerWidth = (int)(this.ActualWidth * dx);
                    nPlayerHeight = (int)(this.ActualHeight * dy);

                    if (CTMPlayer.Init(hostWindow, 0, 0, nPlayerWidth, nPlayerHeight))
                    {
                        HasInitialized = true;
                        CTMPlayer.RegisterCallback(OnCTMediaPlayerEvent);
                        CTMPlayer.SetEndpointID(PlaybackEndpointID);
                        

                        // If no file was ever set, the name is null; null is not equal to "", and
                        // File.Exists(null) returns false, so nothing is opened.
                        if (MediaFilename != "" && System.IO.File.Exists(MediaFilename))
                            CTMPlayer.OpenURL(MediaFilename);
                    }
                }
                catch
                {
                    
                }
            }
            // Also true when the player was already initialised by an earlier call.
            return HasInitialized;
         }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (HasInitialized)
            {
                CTMPlayer.ShutDown();
                // With the player released and the flag cleared, the player cannot be initialised
                // again for this window.
                CTMPlayer = null;
                HasInitialized = false;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (HasInitialized)
            {
                System.Windows.Media.Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                double dx = m.M11;
                double dy = m.M22;
                // Recomputes the device-pixel size so that the video rectangle follows the new
                // window size.
                nPlayerWidth = (int)(this.Width * dx);
                nPlayerHeight = (int)(this.Height * dy);
                CTMPlayer.SetVideoPosition(0, 0, nPlayerWidth, nPlayerHeight);
            }
        }

        /// <summary>
        /// Before initialisation the ID is only stored; afterwards, active playback is stopped and
        /// the current file is reopened for the new endpoint without being restarted.
        /// </summary>
        public void SetEndpointID(string AEndpointID)
        {
            PlaybackEndpointID = AEndpointID;
            if (HasInitialized)
            {
                if (IsPlayerActive)
                    Stop();
                CTMPlayer.SetEndpointID(AEndpointID);
                OpenURL(MediaFilename);
            }
        }

        /// <summary>
        /// Offsets are kept so that a later UpdatePosition call can move this window along with the
        /// main window.
        /// </summary>
        public void SetPlayerRelativePoint(double ALeft, double ATop)
        {
            nOffsetLeft = ALeft;
            nOffsetTop = ATop;
            UpdatePosition();
        }

        public void UpdatePosition()
        {
            try
            {
                Left = Application.Current.MainWindow.Left + nOffsetLeft;
                Top = Application.Current.MainWindow.Top + nOffsetTop;
            }
            catch { } // Generates error if window closing while using this method
        }

        /// <summary>
        /// The SizeChanged handler then resizes the video rectangle to match.
        /// </summary>
        public void SetPlayerSize(double AWidth, double AHeight)
        {
            Width = AWidth;
            Height = AHeight;
        }

        public bool RegisterCTMediaPlayerCallback(MalCTMediaPlayerEventDelegate ACallbackHandle)
        {
            CTMediaPlayerCallback += ACallbackHandle;
            return true;
        }

        public bool UnRegisterCTMediaPlayerCallback(MalCTMediaPlayerEventDelegate ACallbackHandle)
        {
            CTMediaPlayerCallback -= ACallbackHandle;
            return true;
        }

        /// <summary>
        /// Local state is set before forwarding, so subscribers that read IsPlayerActive see the
        /// new value.
        /// </summary>
        private void OnCTMediaPlayerEvent(MalCTMediaPlayerEventType eventType, uint uEventData)
        {
            // Just to keep track of when they start or stop
            switch (eventType)
            {
                case MalCTMediaPlayerEventType.PlaybackStarted:
                    _IsPlayerActive = true;
                    break;
                case MalCTMediaPlayerEventType.PlaybackStopped:
                    _IsPlayerActive = false;
                    break;
                case MalCTMediaPlayerEventType.PlaybackPaused:
                    _IsPlayerActive = true;
                    break;
                case MalCTMediaPlayerEventType.PlaybackCompleted:
                    _IsPlayerActive = false;
                    break;
                case MalCTMediaPlayerEventType.PlaybackProgress:
                    /* This event won't fire too frequently, just every 5 seconds or so since that is about how often they check it
                     * That lets us use this for certain things like checking to see if the sound played has finished.
                     */
                    break;
            }


            if (CTMediaPlayerCallback != null)
            {
                CTMediaPlayerCallback(eventType, uEventData);
            }
        }

        /// <summary>
        /// The name is stored even if the file is missing; before initialisation the result only
        /// reports whether the file exists.
        /// </summary>
        public bool OpenURL(string AFilename)
        {
            if (HasInitialized)
            {
                MediaFilename = AFilename;
                return (System.IO.File.Exists(AFilename) && CTMPlayer.OpenURL(AFilename));
            }
            else
            {
                MediaFilename = AFilename; // we can save and open it once we've initialized the player
                return System.IO.File.Exists(AFilename);
            }
        }

        /// <summary>
        /// Showing the window first triggers Loaded and so initialisation on the first call; if the
        /// player could not be initialised, nothing is played.
        /// </summary>
        public void Play()
        {
            // When ManualShow is set and the player is already initialised, the window is not
            // shown here and stays as the caller left it.
            if (!HasInitialized || !ManualShow)
                Show();

            if (!HasInitialized)
                return;

            // Restores the full video rectangle, which a previous Stop collapsed to zero.
            SetWindowSizeToZero(true);
            CTMPlayer.Play();
        }

        public void Stop()
        {
            if (HasInitialized)
            {
                CTMPlayer.Stop();
                SetWindowSizeToZero(false);
                // Hides the window whatever ManualShow is set to.
                Hide();
            }
        }

        public void Pause()
        {
            if (HasInitialized)
            {
                CTMPlayer.Pause();
            }
        }

        /// <summary>
        /// True restores the stored device-pixel size and false collapses it to 0 by 0; Play and
        /// Stop call it only once the player exists.
        /// </summary>
        public void SetWindowSizeToZero(bool ARestore)
        {
            if (ARestore)
            {
                CTMPlayer.SetVideoPosition(0, 0, nPlayerWidth, nPlayerHeight);
            }
            else
            {
                CTMPlayer.SetVideoPosition(0, 0, 0, 0);
            }
        }
    }
}
