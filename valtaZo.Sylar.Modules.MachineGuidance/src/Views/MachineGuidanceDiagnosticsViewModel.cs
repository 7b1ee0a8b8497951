/*
 * Exposes the shared model and the last file server error to the diagnostics page. While the view
 * is loaded, it holds a reference on the model's design file, device and assignment counters,
 * registered under this instance. It also listens on the UI thread for file server connection
 * results. Unloading releases all of these. LastError starts from the model's last error and then
 * follows failed connections; successful ones leave it unchanged.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// The file server's design files, machines and assignments as polled, and the last poll error.
    /// </summary>
    public class MachineGuidanceDiagnosticsViewModel : NotificationObject
    {
        private readonly IEventAggregator _eventAggregator;
        private string _lastError;

        public MachineGuidanceDiagnosticsViewModel(Model model, IEventAggregator eventAggregator)
        {
            Model = model;
            _eventAggregator = eventAggregator;
        }

        public Model Model { get; }

        public string LastError
        {
            get { return _lastError; }
            // Raises a change notification even when the value is the same.
            private set
            {
                _lastError = value;
                RaisePropertyChanged(nameof(LastError));
            }
        }

        public void ViewLoaded()
        {
            Model.DesignFilesReferenceCounter.Increment(this);
            Model.DevicesReferenceCounter.Increment(this);
            Model.AssignmentsReferenceCounter.Increment(this);
            // Null when the model holds no error.
            LastError = Model.LastError?.Message;
            _eventAggregator.GetEvent<FileServerConnectionEvent>().Subscribe(HandleFileServerConnection, ThreadOption.UIThread);
        }

        public void ViewUnloaded()
        {
            Model.DesignFilesReferenceCounter.Decrement(this);
            Model.DevicesReferenceCounter.Decrement(this);
            Model.AssignmentsReferenceCounter.Decrement(this);
            _eventAggregator.GetEvent<FileServerConnectionEvent>().Unsubscribe(HandleFileServerConnection);
        }

        private void HandleFileServerConnection(FileServerConnectionEventArgs e)
        {
            if (!e.Success)
                LastError = e.Exception?.Message;
        }
    }
}
