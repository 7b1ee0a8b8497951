/*
 * Base for site settings view models that supplies OK, cancel and close commands and hooks them
 * into the shared commands in Commands when constructed. Derived classes implement OK and cancel.
 * Close unregisters all three commands, so a closed screen stops receiving the shared commands.
 * The OK command's enabled state is requeried whenever UIValidationErrorCount changes, and
 * SiteName is read from the view's region context once the view loads.
 */
using System;
using valtaZo.Sylar.Common.MVVMLab;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    public abstract class SiteSettingsViewModelBase : ViewModelBase, IProvideHeader
    {
        private readonly string headerInfo;

        public SiteSettingsViewModelBase(string headerInfo)
        {
            this.headerInfo = headerInfo;
            SettingsOkCommand = new DelegateCommand<object>(ExecuteSettingsOk, CanExecuteSettingsOk);
            SettingsCancelCommand = new DelegateCommand<object>(ExecuteSettingsCancel);
            SettingsCloseCommand = new DelegateCommand<object>(ExecuteSettingsClose);
            // Runs after the three commands exist, because registration passes those instances to
            // the shared commands.
            RegisterCommands();
        }

        private void RegisterCommands()
        {
            Commands.SettingsOkCommand.RegisterCommand(SettingsOkCommand);
            Commands.SettingsCancelCommand.RegisterCommand(SettingsCancelCommand);
            Commands.SettingsCloseCommand.RegisterCommand(SettingsCloseCommand);
        }

        private void UnregisterCommands()
        {
            Commands.SettingsOkCommand.UnregisterCommand(SettingsOkCommand);
            Commands.SettingsCancelCommand.UnregisterCommand(SettingsCancelCommand);
            Commands.SettingsCloseCommand.UnregisterCommand(SettingsCloseCommand);
        }

        /// <summary>
        /// Overrides must call this base method, otherwise the commands stay registered with the
        /// shared commands after the screen closes.
        /// </summary>
        protected virtual void ExecuteSettingsClose(object dummy)
        {
            UnregisterCommands();
        }

        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            // Lets a derived CanExecuteSettingsOk depend on the validation error count, for
            // example disabling OK while it is above zero.
            if (propertyName.Equals("UIValidationErrorCount"))
                SettingsOkCommand.RaiseCanExecuteChanged();
        }

        protected abstract void ExecuteSettingsOk(object dummy);

        protected abstract void ExecuteSettingsCancel(object dummy);

        protected virtual bool CanExecuteSettingsOk(object dummy)
        {
            return true;
        }

        public DelegateCommand<object> SettingsOkCommand { get; private set; }
        public DelegateCommand<object> SettingsCancelCommand { get; private set; }
        public DelegateCommand<object> SettingsCloseCommand { get; private set; }
        public string SiteName { get; private set; }

        public override void ViewLoaded(System.Windows.DependencyObject view)
        {
            base.ViewLoaded(view);
            // Null when the region context holds no string.
            this.SiteName = RegionContext.GetObservableContext(view).Value as string;
        }

        public object HeaderInfo
        {
            get
            {
                return headerInfo;
            }
        }
    }
}
