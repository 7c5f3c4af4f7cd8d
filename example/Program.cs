using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Meltazo
{
    /// <summary>
    /// Example host program: a plain main window that owns the shared player window and plays the
    /// media file named on the command line.
    /// </summary>
    public class Program
    {
        private static string MediaFilename = "";

        [STAThread]
        public static void Main(string[] AArgs)
        {
            if (AArgs.Length > 0)
                MediaFilename = AArgs[0];

            Application app = new Application();
            Window main = new Window();
            main.Loaded += MainWindow_Loaded;
            main.KeyDown += MainWindow_KeyDown;
            main.Closing += MainWindow_Closing;
            app.Run(main);
        }

        /// <summary>
        /// The player window is created only once the main window is shown, since it becomes its
        /// owner and the player's initialisation reads the main window's DPI; the window then
        /// follows the main window's moves.
        /// </summary>
        private static void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CTSingleMediaPlayerMgr.CreateCTMediaPlayerWindow((Window)sender);
            CTMediaPlayerWindow player = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            player.ManualShow = false;
            player.RegisterCTMediaPlayerCallback(OnCTMediaPlayerEvent);
            player.SetPlayerRelativePoint(20, 40);
            ((Window)sender).LocationChanged += MainWindow_LocationChanged;
            if (player.OpenURL(MediaFilename))
                player.Play();
        }

        private static void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow().UpdatePosition();
        }

        /// <summary>
        /// Space plays again, P pauses and Escape stops.
        /// </summary>
        private static void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow().Play();
            else if (e.Key == Key.P)
                CTSingleMediaPlayerMgr.PauseAllCTMediaPlayers();
            else if (e.Key == Key.Escape)
                CTSingleMediaPlayerMgr.StopAllCTMediaPlayers();
        }

        private static void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            CTSingleMediaPlayerMgr.CloseCTMediaPlayerWindow();
        }

        private static void OnCTMediaPlayerEvent(MalCTMediaPlayerEventType AEventType, uint AEventData)
        {
            Console.WriteLine(AEventType + " " + AEventData);
        }
    }
}
