/*
 * View model for the device name conflict dialog. The caller assigns Conflicts, a collection view
 * of candidates. RestoreCommand copies that view's current item into SelectedDevice, and is
 * enabled only while that item is a Device. SelectedDevice and CurrentDevice are plain stored
 * values without change notification.
 */
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;
using valtaZo.Sylar.Common;
using System.Windows;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class ResolveDeviceNameConflictsViewModel : NotificationObject
    {
        private Device _selected = null;

        private Device _current = null;

        private ListCollectionViewEx _entities = null;

        public ResolveDeviceNameConflictsViewModel()
        {
            // The command's enabled state is computed from Conflicts.CurrentItem.
            RestoreCommand = new DelegateCommand(ExecuteRestore, CanExecuteRestore);
        }

        #region Commands

        private bool CanExecuteRestore()
        {
            // Conflicts must be assigned before this is evaluated. The result is true only when
            // the current item is a Device.
            return Conflicts.CurrentItem is Device;
        }

        private void ExecuteRestore()
        {
           // Copies the highlighted conflict into SelectedDevice, where it stays after the dialog
           // closes.
           SelectedDevice = Conflicts.CurrentItem as Device;
        }


        #endregion

        #region Public Properties
        public ListCollectionViewEx Conflicts
        {
            get
            {
                return _entities;
            }
            set
            {
                _entities = value;
                // The notification lets bindings switch to a newly assigned view.
                RaisePropertyChanged("Conflicts");
            }
        }

        public Device SelectedDevice
        {
            get
            {
                return _selected;
            }
            set
            {
                // Setting this raises no property change, so bindings are not updated.
                _selected = value;
            }
        }

        public Device CurrentDevice
        {
            get
            {
                return _current;
            }
            set
            {
                // Like SelectedDevice, this is stored without notifying bindings.
                _current = value;
            }
        }


        #endregion

        #region Commands
        public DelegateCommand RestoreCommand { get; private set; }

        #endregion
    }

}
