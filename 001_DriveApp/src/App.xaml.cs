using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Lanverio.LibCommon;

namespace DriveApp
{
    public partial class App : Application
    {
        public static readonly string AppName = "ArkEase Pro Drive";

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), AppName);
            Directory.CreateDirectory(logDir);
            Trace.Listeners.Add(new AddinTraceListener(Path.Combine(logDir, "trace.log")));
            Trace.AutoFlush = true;
            Trace.WriteLine(AppName + " started");

            StatusBox statusBox = new StatusBox();
            statusBox.messageText.Text = AppName + " is running.";
            statusBox.Closed += (s, args) => AskShutdown();
            statusBox.closeButton.Click += (s, args) => AskShutdown();
            statusBox.Show();
        }

        /// <summary>
        /// Yes ends the app; the dialog's close button keeps it running.
        /// </summary>
        private void AskShutdown()
        {
            if (new DialogBox("Quit " + AppName + "?").ShowDialog() == true)
            {
                Trace.WriteLine(AppName + " stopped");
                Shutdown();
            }
        }
    }
}
