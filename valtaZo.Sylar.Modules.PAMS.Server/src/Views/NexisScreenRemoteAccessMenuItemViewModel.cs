/*
 * Backs a menu command that opens a web browser at the current device's IP address. Update picks
 * that device's newest version record that matches either of two screen firmware kinds and has a
 * modification time, then re-evaluates whether the command can run. It is called on load, on
 * device change and on every change to the version collection. The record's kind picks the port in
 * the URL. ViewLoaded subscribes and takes a versions reference, and ViewUnloaded releases both.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Infrastructure;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using valtaZo.Sylar.Modules.PAMS.Server;

    public class NexisScreenRemoteAccessMenuItemViewModel : PamsUnitContextViewModel
    {
        readonly ServerRoot _serverModel;
        /// <summary>
        /// Null when no device is selected or the device has no matching record, which disables the
        /// command.
        /// </summary>
        private VersionEntity _lastScreenVersionRecord;

        public NexisScreenRemoteAccessMenuItemViewModel(IEventAggregator eventAggregator, ServerRoot serverModel) : base(eventAggregator, serverModel)
        {
            _serverModel = serverModel;
            RemoteAccessCommand = new DelegateCommand(ExecuteRemoteAccess, CanExecuteRemoteAcces);
        }

        public DelegateCommand RemoteAccessCommand { get; }

        public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
        {
            base.ViewLoaded(context);
           
            _serverModel.VersionsReferenceCounter.Increment(this);
            _serverModel.Versions.CollectionChanged += Versions_CollectionChanged;
            Update();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverModel.Versions.CollectionChanged -= Versions_CollectionChanged;
            _serverModel.VersionsReferenceCounter.Decrement(this);
        }

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            Update();
        }

        void Versions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Update();
        }

        void ExecuteRemoteAccess()
        {
            try
            {
                if (IsXD8Record(_lastScreenVersionRecord))
                {
                    // Process.Start with an http URL opens it in the default browser; the first
                    // kind uses port 2000 and the second port 2020.
                    Process.Start(string.Format("http://{0}:2000", Device.IPAddress));
                }
                else if (IsD08BRecord(_lastScreenVersionRecord))
                {
                    Process.Start(string.Format("http://{0}:2020", Device.IPAddress));
                }
            }
            catch (Exception ex)
            {
                // Any launch failure is shown to the user instead of escaping the command.
                System.Windows.MessageBox.Show("Failed to launch the Web Browser: " + ex.Message);
            }
        }

        bool CanExecuteRemoteAcces()
        {
            return Device != null
                && !string.IsNullOrEmpty(Device.IPAddress)
                && _lastScreenVersionRecord != null
                && (IsXD8Record(_lastScreenVersionRecord) || IsD08BRecord(_lastScreenVersionRecord));
        }

        private void Update()
        {
            // Sorted by ascending modification time, so LastOrDefault gives the newest match, and
            // records with no time are skipped. Example: records at 09:00 and 11:00 select the
            // 11:00 one.
            _lastScreenVersionRecord = Device != null
                ? _serverModel.Versions.Where(v => v.Device.Id == Device.Id && IsScreenRecord(v) && v.UtcLastModified.HasValue)
                                     .OrderBy(v => v.UtcLastModified.Value)
                                     .LastOrDefault() as VersionEntity
                : null;

            // Needed because the command's enabled state depends on the record just recomputed.
            RemoteAccessCommand.RaiseCanExecuteChanged();
        }

        private static bool IsScreenRecord(VersionEntity v)
        {
            return IsXD8Record(v) || IsD08BRecord(v);
        }

        private static bool IsD08Record(VersionEntity v)
        {
            return v.PlatformName == "Motium 8" && v.ModuleName == "PineCone";
        }

        private static bool IsXD8Record(VersionEntity v)
        {
            return v.PlatformName == "Nexis-XD8" && v.ModuleName == "firmware";
        }
        private static bool IsD08BRecord(VersionEntity v)
        {
            return v.PlatformName == "Nexis-D08" && v.ModuleName == "firmware";
        }
    }
}
