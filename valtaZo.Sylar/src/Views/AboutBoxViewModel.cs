/*
 * Shows application details and the modules listed in the container's module catalog, and offers
 * two commands. One command opens the application log and the other opens a fixed web address.
 * Both commands go through TryStartProcess, so a failed launch is shown in a message box and never
 * reaches the caller.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

namespace valtaZo.Sylar.Views
{
	internal class AboutBoxViewModel
	{
        #region private fields

		/// <summary>
		/// The container is kept so that LoadedModules can resolve the module catalog each time it
		/// is read, not once at construction.
		/// </summary>
		private IUnityContainer _container;
        private DelegateCommand _showLogCommand;
        private DelegateCommand _showCompanyWebSiteCommand;

        #endregion

        #region Public Constructors

		public AboutBoxViewModel(IUnityContainer container)
		{
			_container=container;
            _showLogCommand = new DelegateCommand(ExecuteShowLog);
            _showCompanyWebSiteCommand = new DelegateCommand(ExecuteShowCompanyWebSite);
        }

        #endregion

        #region Public Properties

        public string Info => ApplicationInfo.GetDetails();

	    public IEnumerable<ModuleInfo> LoadedModules => _container.Resolve<IModuleCatalog>().Modules;

        public DelegateCommand ShowLogCommand => _showLogCommand;

	    public DelegateCommand ShowCompanyWebSiteCommand => _showCompanyWebSiteCommand;

	    #endregion

        #region Private Methods

        private void ExecuteShowLog()
        {
            App app = Application.Current as App;

            // The log is flushed first so that buffered entries are in the file before another
            // program opens it.
            app.FlushLog();

            TryStartProcess(app.LogFile.Name);
        }

        private void ExecuteShowCompanyWebSite()
        {
            TryStartProcess("http://www.vendor.example");
        }

        /// <summary>
        /// Process.Start opens a file path or URL with the shell's associated handler. Any
        /// exception is caught and shown in a message box owned by the main window.
        /// </summary>
        private static void TryStartProcess(string filename)
        {
            try
            {
                Process.Start(filename);
            }
            catch (Exception e)
            {
                MessageBox.Show(Application.Current.MainWindow, string.Format("Failed to open '{0}': {1}", filename, e.Message), "iControl error");
            }
        }

        #endregion
    }
}
