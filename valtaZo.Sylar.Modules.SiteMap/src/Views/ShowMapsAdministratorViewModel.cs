/*
 * Opens one shared site map configuration tool window from a command, and ties the command's
 * enabled state to an application setting. The menu item calls ViewLoaded and ViewUnloaded, which
 * add and remove a handler on the settings PropertyChanged event. Any settings change then makes
 * the command ask CanExecute again. The window lives in a static field, so a repeat execution
 * activates the open window instead of resolving a second one. Errors while opening are published
 * as a ReportIssueEvent and shown in a message box.
 */
namespace valtaZo.Sylar.Modules.SiteMap.Views
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Unity;

    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.Modules.SiteMap.Windows;

    public class ShowMapsAdministratorViewModel
    {
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Static, so all instances share it. At most one tool window is opened through this field,
        /// whichever menu item started it.
        /// </summary>
        private static SiteMapConfigurationTool _layerConfigurationTool;

        public ShowMapsAdministratorViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            _container = container;
            _eventAggregator = eventAggregator;

            ShowLayerConfigurationWindowCommand = new DelegateCommand(
                ExecuteShowLayerConfigurationWindow, CanExecuteShowLayerConfigurationWindow);
        }

        /// <summary>
        /// Static and reassigned by each constructor, so it holds the command created by the most
        /// recently constructed instance.
        /// </summary>
        public static DelegateCommand ShowLayerConfigurationWindowCommand { get; private set; }

        public void ViewLoaded()
        {
            RegisterEventHandlers();
            // Asked again on every load, because the setting may have changed while the handler
            // was detached.
            ShowLayerConfigurationWindowCommand.RaiseCanExecuteChanged();
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        private void UnregisterEventHandlers()
        {
            Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;
        }

        private void ExecuteShowLayerConfigurationWindow()
        {
            try
            {
                if (_layerConfigurationTool == null)
                {
                    _layerConfigurationTool = _container.Resolve<SiteMapConfigurationTool>();
                    // Clearing the field when the window closes lets the next execution resolve a
                    // new window, since WPF cannot show a closed window again.
                    _layerConfigurationTool.Closing += (d, e) => _layerConfigurationTool = null;
                    // An owned window stays in front of its owner and closes together with it.
                    _layerConfigurationTool.Owner = Application.Current.MainWindow;
                    _layerConfigurationTool.Show();
                }
                else
                {
                    _layerConfigurationTool.Activate();
                }
            }
            catch (Exception x)
            {
                // The full exception object goes into the issue report, while the user sees only
                // its message.
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                    new ReportIssueEventArgs(
                        this,
                        x.Message,
                        "iControl",
                        IssueLevel.Error,
                        x));

                MessageBox.Show(x.Message, "iControl Site Settings Error");
            }
        }

        private bool CanExecuteShowLayerConfigurationWindow()
        {
            return Properties.Settings.Default.IsShowLayerConfigurationWindowCommandEnabled;
        }

        void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowLayerConfigurationWindowCommand.RaiseCanExecuteChanged();
        }

        private static void _layerConfigurationWindow_Closing(object sender, CancelEventArgs e)
        {
            _layerConfigurationTool = null;
        }
    }
}
