/*
 * Exposes two static Prism commands: one opens the preferences dialog, and the other flips a map's
 * base-map visibility. The preferences command can run only while a user setting allows it, and it
 * reads that setting each time it is queried. If opening the dialog fails, the error is reported
 * in two ways: it is published on the event aggregator as an issue, and it is shown in a message
 * box.
 */
using System;
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Properties;
using valtaZo.Sylar.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;

namespace valtaZo.Sylar
{
    static class Commands
    {
        static DelegateCommand _showPreferencesCommand = new DelegateCommand(ExecuteShowPreferences,
                                                                              CanExecuteShowPreferences);

        static DelegateCommand<Map> _toggleBaseMapCommand = new DelegateCommand<Map>(ExecuteToggleBaseMap);

        static void ExecuteShowPreferences()
        {
            try
            {
                // The view model is resolved from the service locator each time the command runs.
                // Setting Owner before ShowDialog keeps the modal dialog tied to the main window.
                IPreferencesWindow view = ServiceLocator.Current.GetInstance<PreferencesViewModel>().View;
                view.Owner = Application.Current.MainWindow;
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                // The exception is wrapped as an Error-level issue. The message box below is shown
                // whether or not an aggregator was found to publish to.
                var iargs = new ReportIssueEventArgs(null, ex.Message, "iControl", IssueLevel.Error, ex);
                IEventAggregator ea = ServiceLocator.Current.GetInstance<IEventAggregator>();
                if (ea != null)
                    ea.GetEvent<ReportIssueEvent>()
                      .Publish(iargs);
                MessageBox.Show(ex.Message, "iControl Preferences Error");
            }
        }


        static bool CanExecuteShowPreferences()
        {
            return Settings.Default.IsShowPreferencesCommandEnabled;
        }

        /// <summary>
        /// The command parameter must be a non-null Map. Each call inverts the current visibility
        /// flag.
        /// </summary>
        static void ExecuteToggleBaseMap(Map map)
        {
            map.IsBaseMapVisible = !map.IsBaseMapVisible;
        }

        public static DelegateCommand ShowPreferencesCommand
        {
            get
            {
                return _showPreferencesCommand;
            }
        }
        public static DelegateCommand<Map> ToggleBaseMapCommand
        {
            get
            {
                return _toggleBaseMapCommand;
            }
        }
    }
}
