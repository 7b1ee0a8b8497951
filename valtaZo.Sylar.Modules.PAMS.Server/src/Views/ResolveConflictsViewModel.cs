/*
 * Holds one import conflict between a new and an old master entity and turns the user's choice
 * into two flags. Replace sets AddNew and DisableOld. Keep both sets only AddNew. Discard clears
 * both. Each command then closes the owning window with DialogResult true. The caller reads the
 * flags, CopyAttributes and ApplyToAll after the dialog returns. Window must be assigned before a
 * command runs, or the flags change but nothing closes.
 */
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class ResolveConflictsViewModel : NotificationObject
    {
        private MasterEntityBase _newEntity;
        private MasterEntityBase _oldEntity;
        private bool _applyToAll;
        private int _numberOfConflicts;
        private bool _addNew;
        private bool _disableOld;
        /// <summary>
        /// Copying attributes is on by default, unlike the other flags, which start false.
        /// </summary>
        private bool _copyAttributes = true;


        public ResolveConflictsViewModel()
        {
            ReplaceCommand = new DelegateCommand(ExecuteReplace);
            DiscardCommand = new DelegateCommand(ExecuteDiscard);
            KeepBothCommand = new DelegateCommand(ExecuteKeepBoth);
        }

        /// <summary>
        /// Setting DialogResult on a window that is not loaded as a dialog throws in WPF, so the
        /// IsLoaded check guards the close.
        /// </summary>
        void CloseWindow()
        {
            var window = Window;
            if (window != null && window.IsLoaded)
            {
                window.DialogResult = true;
                window.Close();
            }
        }

        /// <summary>
        /// Both flags are set explicitly in each command, so an earlier choice never leaks into the
        /// next one.
        /// </summary>
        void ExecuteReplace()
        {
            AddNew = true;
            DisableOld = true;

            CloseWindow();
        }

        void ExecuteDiscard()
        {
            AddNew = false;
            DisableOld = false;

            CloseWindow();
        }

        void ExecuteKeepBoth()
        {
            AddNew = true;
            DisableOld = false;

            CloseWindow();
        }

        public string EntityName { get; set; }

        public MasterEntityBase NewEntity
        {
            get { return _newEntity; }
            set
            {
                // Compares by reference, so assigning an equal but distinct entity still raises a
                // notification.
                if (!ReferenceEquals(value, _newEntity))
                {
                    _newEntity = value;
                    RaisePropertyChanged("NewEntity");
                }
            }
        }

        public MasterEntityBase OldEntity
        {
            get { return _oldEntity; }
            set
            {
                if (!ReferenceEquals(value, _oldEntity))
                {
                    _oldEntity = value;
                    RaisePropertyChanged("OldEntity");
                }
            }
        }

        public bool AddNew
        {
            get { return _addNew; }
            set
            {
                if (value != _addNew)
                {
                    _addNew = value;
                    RaisePropertyChanged("AddNew");
                }
            }
        }

        public bool DisableOld
        {
            get { return _disableOld; }
            set
            {
                if (value != _disableOld)
                {
                    _disableOld = value;
                    RaisePropertyChanged("DisableOld");
                }
            }
        }

        public bool CopyAttributes
        {
            get { return _copyAttributes; }
            set
            {
                if (value != _copyAttributes)
                {
                    _copyAttributes = value;
                    RaisePropertyChanged("CopyAttributes");
                }
            }
        }

        public bool ApplyToAll
        {
            get { return _applyToAll; }
            set
            {
                if (value != _applyToAll)
                {
                    _applyToAll = value;
                    RaisePropertyChanged("ApplyToAll");
                }
            }
        }

        public int NumberOfConflicts
        {
            get { return _numberOfConflicts; }
            set
            {
                if (value != _numberOfConflicts)
                {
                    _numberOfConflicts = value;
                    RaisePropertyChanged("NumberOfConflicts");
                }
            }
        }

        public DelegateCommand ReplaceCommand { get; private set; }

        public DelegateCommand DiscardCommand { get; private set; }

        public DelegateCommand KeepBothCommand { get; private set; }

        /// <summary>
        /// Assigned by ResolveConflictsWindow in its constructor, which gives the commands a way to
        /// close the dialog.
        /// </summary>
        public Window Window { get; set; }
    }
}
