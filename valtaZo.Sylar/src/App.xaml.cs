/*
 * Boots the WPF application and manages its lifetime around the shared Root object. The
 * constructor sets culture-aware formatting, opens a numbered trace log, reads the -l and -demo
 * switches, upgrades or repairs user settings, and builds the main Map from the stored values.
 * OnStartup then hooks global exception handlers, runs the Prism bootstrapper, and queues a
 * startup report for when the dispatcher goes idle. Unhandled errors are logged, published through
 * the event aggregator when one resolves, shown in an error window, and then end the process.
 * OnExit writes map preferences back to the settings.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Properties;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Views;
using Settings = valtaZo.Sylar.Properties.Settings;


namespace valtaZo.Sylar
{
    /// <summary>
    /// Application entry class
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Is set when Prism has finished booting the application
        /// </summary>
        public bool IsInitialized { get; internal set; }

        /// <summary>
        /// The Application' log file.
        /// </summary>
        public FileStream LogFile { get; private set; }

        /// <summary>
        /// Stays null until CreateAndRunBootstrapper runs, so EmitException checks it before
        /// reaching the container.
        /// </summary>
        private UnityBootstrapper _bootstrapper;
        private readonly Root _root;

        /// <summary>
        /// Initialize a new instance of the <see cref="App"/>.
        /// </summary>
        public App()
        {
            _root = Root.Instance;

            // WPF elements format bound numbers and dates as en-US unless Language is overridden,
            // so the default is replaced with the current culture.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            // Run is a content element rather than a FrameworkElement, so it needs its own
            // override to pick up the same culture.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(Run),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            // The log opens before argument parsing so that a bad -demo value is already written
            // to the trace file.
            OpenLog();
            ProcessCommandLineArgs();

            var settings = Settings.Default;
            _root.LocalDataPath = GetLocalDataPath();

            try
            {
                // upgrade settings from earlier releases
                if(settings.UpgradeRequired)
                {
                    // Upgrade copies values saved by an earlier release. Clearing the flag stops
                    // that copy, and the cache deletion below, from running again on later
                    // launches.
                    settings.Upgrade();
                    settings.UpgradeRequired = false;

                    var cacheFolder = CacheFileHelper.GenerateCacheFolder();
                    try
                    {
                        // Each cache folder is deleted in its own try block, so a locked folder is
                        // only logged and does not stop the other deletion or the settings repair.
                        if(Directory.Exists(cacheFolder))
                            Directory.Delete(cacheFolder, true);
                    }
                    catch(Exception ex)
                    {
                        Trace.TraceError("Failed to delete cache folder: ('{0}'): {1}", cacheFolder, ex);
                    }

                    var webMapTileCacheFolder = Path.Combine(_root.LocalDataPath, "WebMapTileCache");
                    try
                    {
                        if(Directory.Exists(webMapTileCacheFolder))
                            Directory.Delete(webMapTileCacheFolder, true);
                    }
                    catch(Exception ex)
                    {
                        Trace.TraceError("Failed to delete WebMapTile cache folder ('{0}'): {1}", webMapTileCacheFolder, ex);
                    }
                }

                // Settings missing from an older or fresh user.config come back as null, and the
                // Map built below needs real collections and a view state.
                if(settings.OpenMapToolWindows == null)
                    settings.OpenMapToolWindows = new MapToolWindowSettingsCollection();

                if(settings.MainMapOverlaySettings == null)
                    settings.MainMapOverlaySettings = new MapOverlaySettingsCollection();

                if(settings.MainMapViewState == null)
                    settings.MainMapViewState = new ViewState();

                var unused = new Cell(); // Initializer for Xceed, bootstraps style resources into Cell.DefaultStyleKeyProperty
            }
            catch(ConfigurationErrorsException e)
            {
                // See http://stackoverflow.com/questions/2112996
                Trace.TraceWarning("Deleting corrupted user.config file");
                // Deleting the unreadable file means the next launch starts from default settings.
                // Killing the process stops the app from running on with settings it could not
                // load.
                File.Delete(((ConfigurationErrorsException)e.InnerException).Filename);
                // Workaround to user.config corruption see http://stackoverflow.com/questions/9485304
                Process.GetCurrentProcess().Kill();
            }

            // The map starts from the saved yaw, view state, overlays, base-map visibility and
            // tail duration; OnExit writes some of these back.
            _root.MainMap = new Map
            {
                Yaw = settings.MapYaw,
                ViewState = settings.MainMapViewState,
                OverlaySettings = settings.MainMapOverlaySettings,
                IsBaseMapVisible = settings.IsMainBaseMapVisible,
                TailDuration = settings.MainMapTailDuration
            };
        }

        private string GetLocalDataPath()
        {
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // Builds LocalApplicationData\<company>\<product>, the folder that holds the trace
            // logs and is created by OpenLog if missing.
            return Path.Combine(Path.Combine(appData, ApplicationInfo.CompanyName), ApplicationInfo.Product);
        }

        private void ProcessCommandLineArgs()
        {
            // Index 0 is the executable path. Contains and IndexOf match whole arguments exactly
            // and with case, so "-L" or "-demo=x" are ignored.
            var args = Environment.GetCommandLineArgs().ToList();
            if(args.Contains("-l")) Root.IsLanMode = true;
            if(args.Contains("-demo"))
            {
                Root.IsDemoMode = true;
                var index = args.IndexOf("-demo");
                var result = DateTime.UtcNow;
                var dateFormat = "dd/MM/yyyyK"; // We don't support Zulu Time(Z)
                
                // The argument after -demo must be day/month/four-digit year with an optional
                // offset, and AdjustToUniversal turns it into UTC. For example, midnight with
                // "+01:00" becomes 23:00 UTC on the previous day. If the argument is missing or
                // does not parse, the fixed UTC time in the else branch is used.
                if(args.Count > index + 1 && DateTime.TryParseExact(args[index + 1], dateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out result))
                    Root.DemoTime = result.Add(TimeSpan.FromHours(2)); // HACK: need to demo times in DST time, so add 2 hours
                else
                {
                    Trace.TraceError("demo mode expects an arg which is Parseable in DateTime.Parse");
                    Root.DemoTime = new DateTime(2016, 5, 10, 0, 0, 0, DateTimeKind.Utc);
                }
            }
        }

        private void OpenLog()
        {
            var localDataPath = GetLocalDataPath();

            if(!Directory.Exists(localDataPath))
                Directory.CreateDirectory(localDataPath);

            // Despite its name, this is the number used in the log file name. It starts at 1 and
            // goes up each time a file can't be opened.
            var maxtries = 1;
            while(true)
            {
                try
                {
                    var logFilePath = Path.Combine(localDataPath, String.Format("trace{0}.log", maxtries));
                    // FileMode.Create truncates the old log. If another running instance holds the
                    // file for writing, an IOException is thrown, so this instance moves on to
                    // trace2.log, trace3.log and so on.
                    LogFile = File.Open(logFilePath, FileMode.Create, FileAccess.Write, FileShare.Read);

                    var writer = new StreamWriter(LogFile);
                    writer.WriteLine(DateTime.UtcNow);
                    writer.WriteLine(ApplicationInfo.GetDetails());
                    // The StreamWriter is buffered, so entries reach the disk only when FlushLog
                    // or Trace.Flush is called.
                    Trace.Listeners.Add(new TextWriterTraceListener(writer, "ApplicationTraceListener"));
                }
                catch(IOException)
                {
                    // Resetting to null makes the check below retry with the next file number.
                    // Exceptions other than IOException are not caught here and escape the
                    // constructor.
                    LogFile = null;
                }
                
                if(LogFile != null)
                    break;
                    
                maxtries++;
            }
        }

        /// <summary>
        /// Flush log
        /// </summary>
        public void FlushLog()
        {
            Trace.Flush();
        }

        /// <summary>
        /// Reports the application start once idle and runs the bootstrapper
        /// </summary>
        /// <param name="e">Event Args with Application Startup details</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            var startTime = DateTime.Now;

            // Queued before the bootstrapper runs, this callback fires only once the dispatcher is
            // idle after startup. The elapsed time therefore includes bootstrapping and the first
            // layout of the shell.
            Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (Action)(() =>
            {
                var elapsedTime = DateTime.Now - startTime;

                var eventAggregator = UnityContainerHelper.TryResolve<IEventAggregator>(_bootstrapper.Container);
                // When the container has no event aggregator registered, the startup report is
                // silently skipped.
                if(eventAggregator == null)
                    return;

                var reportIssue = eventAggregator.GetEvent<ReportIssueEvent>();

                reportIssue.Publish(new ReportIssueEventArgs(this, "Application started", "iControl", IssueLevel.Information, new
                {
                    elapsed = elapsedTime,
                    mode = Root.IsLanMode ? "LAN" : "Local",
                    environment = CreateEnvironmentInfo()
                }));
            }));

            RunInReleaseMode();
        }

        private void RunInDebugMode()
        {
            Root.IsDebugMode = true;
            CreateAndRunBootstrapper();
            FlushLog();
        }

        private void RunInReleaseMode()
        {
            // Both handlers are attached before the bootstrapper runs, so failures raised on the
            // dispatcher or other threads during startup are also reported.
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;
            Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;

            try
            {
                CreateAndRunBootstrapper();
            }
            catch(Exception ex)
            {
                EmitException(ex);
                // Kill ends the process at once, so OnExit does not run and settings changed in
                // this session are not saved.
                Process.GetCurrentProcess().Kill();
            }

            FlushLog();
        }

        /// <summary>
        /// Every other dispatcher exception is reported and then ends the process. EmitException
        /// shows a modal dialog, so the process stays alive until the user closes it.
        /// </summary>
        void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // InvalidOperationException("Application object is being shut down") will occur for each window open at the time of exit. This prevents spurious errors being reported to the server.
            if(e.Exception is InvalidOperationException && e.Exception.Message.Contains("Application object is being shut down"))
            {
                Trace.TraceWarning(e.Exception.ToString());
                return;
            }

            EmitException(e.Exception);
            Process.GetCurrentProcess().Kill();
        }

        private void CreateAndRunBootstrapper()
        {
            _bootstrapper = new Bootstrapper(_root);
            _bootstrapper.Run();
        }

        /// <summary>
        /// Runs whenever a user exits the Application
        /// </summary>
        /// <param name="e">Event Args</param>
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            var settings = Settings.Default;
            settings.UpgradeRequired = false;
            // Only the SRID, base-map visibility and tail duration are copied back from the map
            // here. Clearing UpgradeRequired keeps a first-run upgrade from repeating if the
            // constructor never saved.
            settings.MainMapSrid = _root.MainMap.Srs?.Srid ?? settings.MainMapSrid;
            settings.IsMainBaseMapVisible = _root.MainMap.IsBaseMapVisible;
            settings.MainMapTailDuration = _root.MainMap.TailDuration;

            try
            {
                // A failed save is logged instead of thrown, so shutdown still goes on to flush
                // the log.
                Settings.Default.Save();
            }
            catch(Exception ex)
            {
                Trace.TraceError("Failed to save settings: {0}", ex);
            }

            // The flush comes after the save attempt so that a save error also reaches the trace
            // file.
            FlushLog();
        }

        void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may be something other than an Exception, so a plain
            // ApplicationException stands in for it and reporting can still go ahead.
            var ex = (e.ExceptionObject as Exception) ?? new ApplicationException();
            EmitException(ex);
            Process.GetCurrentProcess().Kill();
        }

        private void EmitException(Exception ex)
        {
            // The error is written and flushed before anything else, so it stays in the trace file
            // even if publishing or the dialog fails.
            Trace.TraceError(ex.ToString());
            FlushLog();

            // Errors raised before the bootstrapper exists have no container, so no issue is
            // published, and the error window gets a null container.
            var eventAggregator = _bootstrapper != null ? UnityContainerHelper.TryResolve<IEventAggregator>(_bootstrapper.Container) : null;
            if(eventAggregator != null)
            {
                var reportIssue = eventAggregator.GetEvent<ReportIssueEvent>();
                reportIssue.Publish(new ReportIssueEventArgs(this, "Unhandled exception: " + ex.GetType().Name, "iControl", IssueLevel.Error, new
                {
                    exceptionAsString = ex.ToString(),
                    mode = Root.IsLanMode ? "LAN" : "Local",
                    environment = CreateEnvironmentInfo()
                }));
            }

            var errorWindow = new ErrorWindow(_bootstrapper != null ? _bootstrapper.Container : null);
            errorWindow.SetException(ex);
            errorWindow.ShowDialog();
        }

        private static object CreateEnvironmentInfo()
        {
            // Bundled into the startup and error reports. Both 64-bit flags are sent as strings,
            // while is_fully_trusted stays a bool and the memory figures stay numbers.
            return new
            {
                is_64bit_os = Environment.Is64BitOperatingSystem.ToString(),
                is_64bit_process = Environment.Is64BitProcess.ToString(),
                os_version = Environment.OSVersion.ToString(),
                clr_version = Environment.Version.ToString(),
                framework_description = System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription,
                machine_name = Environment.MachineName,
                current_directory = Environment.CurrentDirectory,
                app_base_directory = AppDomain.CurrentDomain.BaseDirectory,
                is_fully_trusted = AppDomain.CurrentDomain.IsFullyTrusted,
                current_culture = Thread.CurrentThread.CurrentCulture.Name,
                total_physical_memory_in_bytes = GetTotalMemoryInBytes(),
                private_memory_size_in_bytes = Process.GetCurrentProcess().PrivateMemorySize64,
            };
        }

        private static ulong GetTotalMemoryInBytes()
        {
            // Reads installed physical memory through the Microsoft.VisualBasic assembly, which
            // needs a reference to it.
            return new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory;
        }
    }
}
