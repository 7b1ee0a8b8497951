using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace valtaZo.Sylar
{
    internal class ObsoleteCloseController
    {
        public static string ObsoleteFileName = "obsolete.txt";
        public static TimeSpan ObsoleteFileCheckInterval = TimeSpan.FromSeconds(10);

        DispatcherTimer _dispatcherTimer;

        public ObsoleteCloseController()
        {
            _dispatcherTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
            _dispatcherTimer.Interval = ObsoleteFileCheckInterval;
            _dispatcherTimer.Tick += _dispatcherTimer_Tick;
        }

        private void CheckObsoleteFileAndCloseApplication()
        {
            // get folder that application .exe is running from
            var applicationFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // look for built-in obsolete file
            var obsoleteFilePath = Path.Combine(applicationFolder, ObsoleteFileName);

            if (File.Exists(obsoleteFilePath))
            {
                _dispatcherTimer.Stop();
                MessageBox.Show("This version of iControl is obsolete and must be closed. Please restart iControl",
                                "iControl",
                                MessageBoxButton.OK);


                // this event seems to only affect the SylarBootstrapper test and not launching iControl on a live machine
                // but in either instance the intent is to close iControl when the obsolete file is detected
                System.Diagnostics.Trace.WriteLine($"{nameof(ObsoleteCloseController)} found file {ObsoleteFileName} in application folder and will now close iControl");
                Application.Current.Shutdown(exitCode: 0);
            }
        }

        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            CheckObsoleteFileAndCloseApplication();
        }

        public void Start()
        {
            CheckObsoleteFileAndCloseApplication();
           
            _dispatcherTimer.Start();
        }
    }
}
