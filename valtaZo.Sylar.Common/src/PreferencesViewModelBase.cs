using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Base of a page of the preferences window. It takes part in the window's shared OK and Cancel
    /// commands until one of them runs; a page reverts its settings on cancel.
    /// </summary>
    public abstract class PreferencesViewModelBase : NotificationObject, IProvideHeader
    {
        private readonly string _header;
        private readonly DelegateCommand _okCommand;
        private readonly DelegateCommand _cancelCommand;

        protected PreferencesViewModelBase(string header)
        {
            _header = header;
            _okCommand = new DelegateCommand(UnregisterCommands);
            _cancelCommand = new DelegateCommand(ExecuteCancel);
            Commands.PreferencesOkCommand.RegisterCommand(_okCommand);
            Commands.PreferencesCancelCommand.RegisterCommand(_cancelCommand);
        }

        public object HeaderInfo => _header;

        /// <summary>
        /// Overrides revert their settings and must call this base method.
        /// </summary>
        protected virtual void ExecuteCancel() => UnregisterCommands();

        private void UnregisterCommands()
        {
            Commands.PreferencesOkCommand.UnregisterCommand(_okCommand);
            Commands.PreferencesCancelCommand.UnregisterCommand(_cancelCommand);
        }
    }
}
