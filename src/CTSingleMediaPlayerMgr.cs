/*
 * Keeps one shared CTMediaPlayerWindow in a static field. It is created on demand with the given
 * owner and kept out of the taskbar. Static helpers fetch, close, stop or pause it.
 */
using System.Windows;

namespace Meltazo
{
    public class CTSingleMediaPlayerMgr
    {
        private static CTMediaPlayerWindow CTMediaPlayerWin = null;

        public static void CreateCTMediaPlayerWindow(Window AOwnerWindow)
        {
            // Repeated calls do nothing while a window exists; after CloseCTMediaPlayerWindow, the
            // next call builds a new one.
            if (CTMediaPlayerWin != null)
                return;

            try
            {
                CTMediaPlayerWin = new CTMediaPlayerWindow();
                CTMediaPlayerWin.ShowInTaskbar = false;
                CTMediaPlayerWin.Owner = AOwnerWindow;
            }
            catch
            {
                // If construction fails, GetCTMediaPlayerWindow returns null, so callers must
                // check for it.
                CTMediaPlayerWin = null;
            }
        }

        public static void CloseCTMediaPlayerWindow()
        {
            if (CTMediaPlayerWin != null)
            {
                CTMediaPlayerWin.Close();
                // Cleared because a closed WPF window cannot be shown again.
                CTMediaPlayerWin = null;
            }
        }

        public static CTMediaPlayerWindow GetCTMediaPlayerWindow()
        {
            return CTMediaPlayerWin;
        }

        public static void StopAllCTMediaPlayers()
        {
            // Stop is sent while the window is visible or playback is active, since Stop both hides
            // the window and ends playback.
            if(CTMediaPlayerWin != null && (CTMediaPlayerWin.Visibility == Visibility.Visible || CTMediaPlayerWin.IsPlayerActive))
                CTMediaPlayerWin.Stop();
        }

        public static void PauseAllCTMediaPlayers()
        {
            // Only an active player is paused.
            if (CTMediaPlayerWin != null && CTMediaPlayerWin.IsPlayerActive)
                CTMediaPlayerWin.Pause();
        }
    }
}
