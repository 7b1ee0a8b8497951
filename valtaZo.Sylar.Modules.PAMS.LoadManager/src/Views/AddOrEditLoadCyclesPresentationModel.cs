/*
 * Backs the add-or-edit load cycle dialog. It holds the values the view binds to, validates them
 * through IDataErrorInfo, and decides when the OK command is enabled. In add mode the indexer
 * requires a device and a start time before the dump time, and OK needs a positive cycle count. In
 * edit mode each editable value has an Update flag that its setter turns on, and OK needs at least
 * one flag set. Every flag change calls RaiseCanExecuteChanged. The start and dump time setters
 * clamp against each other and the minimum/maximum window, carrying a one-day offset between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    /// <summary>
    /// Change notifications use literal property names, so renaming a property means updating the
    /// matching RaisePropertyChanged strings, including the cross-raised ones in the time and tree
    /// setters.
    /// </summary>
    internal class AddOrEditLoadCyclesPresentationModel : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// The add/edit mode is fixed here for the object's lifetime; IsAddDialog has no setter.
        /// </summary>
        public AddOrEditLoadCyclesPresentationModel(IAddOrEditLoadCyclesDialog view, bool isAddDialog)
        {
            _isAddDialog = isAddDialog;
            View = view;
            OkCommand = new DelegateCommand( ExecuteOk, CanExecuteOk );

            // The window starts unbounded. UtcMinimumTime's field already defaults to
            // DateTime.MinValue, so this assignment raises nothing.
            UtcMinimumTime = DateTime.MinValue;
            UtcMaximumTime = DateTime.MaxValue;
            // The dump time is set before the start time: MaxValue is neither below the default
            // start nor above the maximum, so it is stored as is. The start assignment then equals
            // the field's default and is a no-op.
            UtcLastLoadCycleDumpTime = UtcMaximumTime;
            UtcFirstLoadCycleStartTime = UtcMinimumTime;
            _firstLoadCycleStartTimeOffsetDays = 0;
            _lastLoadCycleDumpTimeOffsetDays = 0;


            // Hands the model to the view only after the command and time window are initialised.
            View.Model = this;
        }

        /// <summary>
        /// True when at least one of the nine edit flags is set; this is what enables OK in edit
        /// mode.
        /// </summary>
        private bool UpdateAny()
        {
            return _updateLoader
                || _updateMaterial
                || _updateTonnage
                || _updateTargetTons
                || _updateLoadGeofence
                || _updateLoadGroup
                || _updateLoadGroup2
                || _updateNotes
                || _updateDumpGeofence;
        }

        /// <summary>
        /// Only closes the view with true; this class does not apply the entered values anywhere.
        /// </summary>
        private void ExecuteOk()
        {
            View.Close( true );
        }

        private bool CanExecuteOk()
        {
            // && binds tighter than ||, so this reads (IsAddDialog && NumberOfLoadCycles > 0) ||
            // UpdateAny(). An add dialog with zero cycles can still pass if a selection has set an
            // update flag.
            bool result = !(View as System.Windows.DependencyObject).FormHasErrors()
                && (IsAddDialog && NumberOfLoadCycles > 0 || UpdateAny());

            return result;
        }

        /// <summary>
        /// Called by every Update flag setter. Within this class, OK's enabled state is re-queried
        /// only here and in ValidationError.
        /// </summary>
        protected void OnUpdatePropertyChanged()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Goes through the setters rather than the fields, so each cleared flag raises its own
        /// notification and re-queries OK. UpdateNotes accepts false regardless of the notes
        /// length.
        /// </summary>
        public void ResetUpdateProperties()
        {
            UpdateDumpGeofence = false;
            UpdateLoader = false;
            UpdateLoadGeofence = false;
            UpdateLoadGroup = false;
            UpdateLoadGroup2 = false;
            UpdateMaterial = false;
            UpdateTonnage = false;
            UpdateTargetTons = false;
            UpdateNotes = false;
        }

        /// <summary>
        /// In edit mode, any value assigned to a Selected*, Tonnage, TargetTons or Notes property
        /// before load has already turned its flag on. Clearing the flags here means only later
        /// changes count as edits.
        /// </summary>
        public void ViewLoaded()
        {
            if( !IsAddDialog )
            {
                ResetUpdateProperties();
            }
        }

        /// <summary>
        /// Re-queries CanExecuteOk so a change in the view's validation errors enables or disables
        /// OK.
        /// </summary>
        public void ValidationError()
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        public IAddOrEditLoadCyclesDialog View
        {
            get;
            private set;
        }

        public DelegateCommand OkCommand
        {
            get;
            private set;
        }

        public bool IsAddDialog
        {
            get
            {
                return _isAddDialog;
            }
        }

        /// <summary>
        /// Devices and SelectedDevice have no update flag; the device matters only to add-mode
        /// validation.
        /// </summary>
        public ICollection<Device> Devices
        {
            get
            {
                return _devices;
            }

            set
            {
                if( value != _devices )
                {
                    _devices = value;
                    RaisePropertyChanged( "Devices" );
                }
            }
        }

        /// <summary>
        /// The indexer reports an error for this property in add mode while it is null.
        /// </summary>
        public Device SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                if( value != _selectedDevice )
                {
                    _selectedDevice = value;
                    RaisePropertyChanged( "SelectedDevice" );
                }
            }
        }

        /// <summary>
        /// Lower bound used by the start-time setter. Changing it does not move an already stored
        /// start time.
        /// </summary>
        public DateTime UtcMinimumTime
        {
            get
            {
                return _utcMinimumTime;
            }

            set
            {
                if( value != _utcMinimumTime )
                {
                    _utcMinimumTime = value;
                    RaisePropertyChanged( "UtcMinimumTime" );
                }
            }
        }

        /// <summary>
        /// Upper bound used by the dump-time setter. Changing it does not move an already stored
        /// dump time.
        /// </summary>
        public DateTime UtcMaximumTime
        {
            get
            {
                return _utcMaximumTime;
            }

            set
            {
                if( value != _utcMaximumTime )
                {
                    _utcMaximumTime = value;
                    RaisePropertyChanged( "UtcMaximumTime" );
                }
            }
        }
        /// <summary>
        /// Setting the start time adds the offset left by the previous set. The result is then
        /// pushed up a day if it is below the minimum, clamped to the dump time if it is after it,
        /// and otherwise stored as is.
        /// </summary>
        public DateTime UtcFirstLoadCycleStartTime
        {
            get
            {
                return _utcFirstLoadCycleStartTime;
            }

            set
            {
                if( value != _utcFirstLoadCycleStartTime )
                {
                    // _firstLoadCycleStartTimeOffsetDays is -1 only right after the one-day bump
                    // below. In that case the next incoming value is moved back one day before it
                    // is checked.
                    DateTime tentative = value.AddDays( _firstLoadCycleStartTimeOffsetDays );

                    // Below the minimum, the same time on the next day is tried first, provided
                    // that day does not pass the maximum.
                    if( tentative < UtcMinimumTime )
                    {
                        // Setting _utcFirstLoadCycleStartTime to a day later
                        if( tentative.AddDays( 1 ) > UtcMaximumTime )
                        {
                            // With no room for the next day, the start time falls back to the
                            // minimum itself.
                            _utcFirstLoadCycleStartTime = UtcMinimumTime;
                            _firstLoadCycleStartTimeOffsetDays = 0;
                        }
                        else
                        {
                            // Example: the minimum is 08:00 on day D and 07:00 on day D is
                            // entered. It is stored as 07:00 on day D+1 with offset -1, so the
                            // next value entered is shifted back a day.
                            _utcFirstLoadCycleStartTime = tentative.AddDays( 1 );
                            _firstLoadCycleStartTimeOffsetDays = -1;
                        }
                    }
                    else if( tentative > UtcLastLoadCycleDumpTime )
                    {
                        // Clamping to the dump time makes the two equal, which the indexer reports
                        // as an error in add mode.
                        _utcFirstLoadCycleStartTime = UtcLastLoadCycleDumpTime;
                        _firstLoadCycleStartTimeOffsetDays = 0;
                    }
                    else
                    {
                        // An in-range value is stored unchanged and clears any carried offset.
                        _utcFirstLoadCycleStartTime = tentative;
                        _firstLoadCycleStartTimeOffsetDays = 0;
                    }

                    // Both times are raised because the indexer validates them as a pair, so
                    // bindings on either one re-read their error.
                    RaisePropertyChanged( "UtcFirstLoadCycleStartTime" );
                    RaisePropertyChanged( "UtcLastLoadCycleDumpTime" );
                }
            }
        }
        /// <summary>
        /// Mirror of the start-time setter. The dump time is clamped up to the start time, or
        /// pulled back a day when it passes the maximum, with a +1 offset carried to the next set.
        /// </summary>
        public DateTime UtcLastLoadCycleDumpTime
        {
            get
            {
                return _utcLastLoadCycleDumpTime;
            }

            set
            {
                if( value != _utcLastLoadCycleDumpTime )
                {
                    // _lastLoadCycleDumpTimeOffsetDays is 1 only after the one-day pull-back
                    // below, so the next incoming value is moved forward a day before checking.
                    DateTime tentative = value.AddDays( _lastLoadCycleDumpTimeOffsetDays );

                    if( tentative < UtcFirstLoadCycleStartTime )
                    {
                        // A dump time before the start becomes equal to it, which add-mode
                        // validation still rejects.
                        _utcLastLoadCycleDumpTime = UtcFirstLoadCycleStartTime;
                        _lastLoadCycleDumpTimeOffsetDays = 0;
                    }
                    else if( tentative > UtcMaximumTime )
                    {
                        // Setting _utcLastLoadCycleDumpTime to a day earlier
                        if( tentative.AddDays( -1 ) < UtcMinimumTime )
                        {
                            // If the previous day would drop below the minimum, the dump time is
                            // clamped to the maximum instead.
                            _utcLastLoadCycleDumpTime = UtcMaximumTime;
                            _lastLoadCycleDumpTimeOffsetDays = 0;
                        }
                        else
                        {
                            // Example: the maximum is 18:00 on day D and 19:00 on day D is
                            // entered. It is stored as 19:00 on day D-1 with offset 1.
                            _utcLastLoadCycleDumpTime = tentative.AddDays( -1 );
                            _lastLoadCycleDumpTimeOffsetDays = 1;
                        }
                    }
                    else
                    {
                        _utcLastLoadCycleDumpTime = tentative;
                        _lastLoadCycleDumpTimeOffsetDays = 0;
                    }

                    // Raises the start time too, so the paired start/dump validation is re-read on
                    // both bindings.
                    RaisePropertyChanged( "UtcLastLoadCycleDumpTime" );
                    RaisePropertyChanged( "UtcFirstLoadCycleStartTime" );
                }
            }
        }

        /// <summary>
        /// Starts at 1 through its field initialiser, so a fresh add dialog meets the count &gt; 0
        /// condition in CanExecuteOk. Its setter does not re-query OK.
        /// </summary>
        public int NumberOfLoadCycles
        {
            get
            {
                return _numberOfLoadCycles;
            }
            set
            {
                if( value != _numberOfLoadCycles )
                {
                    _numberOfLoadCycles = value;
                    RaisePropertyChanged( "NumberOfLoadCycles" );
                }
            }
        }

        public ICollection<Device> Loaders
        {
            get
            {
                return _loaders;
            }

            set
            {
                if( value != _loaders )
                {
                    _loaders = value;
                    RaisePropertyChanged( "Loaders" );
                }
            }
        }

        /// <summary>
        /// Any change, including to null, marks the loader for update. The flag is set before
        /// SelectedLoader's own notification is raised.
        /// </summary>
        public Device SelectedLoader
        {
            get
            {
                return _selectedLoader;
            }
            set
            {
                if( value != _selectedLoader )
                {
                    _selectedLoader = value;
                    UpdateLoader = true;

                    RaisePropertyChanged( "SelectedLoader" );
                }
            }
        }

        /// <summary>
        /// Pattern shared by all Update flags: a real change re-queries OK through
        /// OnUpdatePropertyChanged and then notifies the view.
        /// </summary>
        public bool UpdateLoader
        {
            get
            {
                return _updateLoader;
            }
            set
            {
                if( value != _updateLoader )
                {
                    _updateLoader = value;
                    OnUpdatePropertyChanged();
                    RaisePropertyChanged( "UpdateLoader" );
                }
            }
        }

        /// <summary>
        /// Also raises RootLoadGroups, because that list is derived from these trees on every read.
        /// </summary>
        public ICollection<TreeStructuredEntityViewModel<LoadGroup>> LoadGroupTrees
        {
            get
            {
                return _loadGroupTrees;
            }

            set
            {
                if( value != _loadGroupTrees )
                {
                    _loadGroupTrees = value;
                    RaisePropertyChanged( "LoadGroupTrees" );
                    RaisePropertyChanged( "RootLoadGroups" );
                }
            }
        }

        /// <summary>
        /// Also raises RootLoadGroup2s, which is derived from these trees.
        /// </summary>
        public ICollection<TreeStructuredEntityViewModel<LoadGroupII>> LoadGroup2Trees
        {
            get
            {
                return _loadGroup2Trees;
            }

            set
            {
                if( value != _loadGroup2Trees )
                {
                    _loadGroup2Trees = value;
                    RaisePropertyChanged( "LoadGroup2Trees" );
                    RaisePropertyChanged( "RootLoadGroup2s" );
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read by projecting every node yielded by PreorderTraversal to
        /// its Entity.
        /// </summary>
        public ICollection<LoadGroup> RootLoadGroups
        {
            get
            {
                return _loadGroupTrees.PreorderTraversal().Select( treeVM => treeVM.Entity ).ToList();
            }
        }

        /// <summary>
        /// Same projection as RootLoadGroups, applied to the LoadGroupII trees.
        /// </summary>
        public ICollection<LoadGroupII> RootLoadGroup2s
        {
            get
            {
                return _loadGroup2Trees.PreorderTraversal().Select( treeVM => treeVM.Entity ).ToList();
            }
        }

        /// <summary>
        /// Compares the number of traversed entities with the number of top-level trees. The counts
        /// differ only when the traversal yields nodes beyond the top-level ones.
        /// </summary>
        public bool AreLoadGroupsTreeStructured
        {
            get
            {
                return RootLoadGroups.Count != LoadGroupTrees.Count;
            }
        }

        /// <summary>
        /// Choosing a load group, even null, marks UpdateLoadGroup.
        /// </summary>
        public LoadGroup SelectedLoadGroup
        {
            get
            {
                return _selectedLoadGroup;
            }
            set
            {
                if( value != _selectedLoadGroup )
                {
                    _selectedLoadGroup = value;
                    UpdateLoadGroup = true;

                    RaisePropertyChanged( "SelectedLoadGroup" );
                }
            }
        }

        /// <summary>
        /// Choosing a second load group marks UpdateLoadGroup2, independently of the first group's
        /// flag.
        /// </summary>
        public LoadGroupII SelectedLoadGroup2
        {
            get
            {
                return _selectedLoadGroup2;
            }
            set
            {
                if( value != _selectedLoadGroup2 )
                {
                    _selectedLoadGroup2 = value;
                    UpdateLoadGroup2 = true;

                    RaisePropertyChanged( "SelectedLoadGroup2" );
                }
            }
        }

        /// <summary>
        /// Cleared on view load in edit mode and by ResetUpdateProperties.
        /// </summary>
        public bool UpdateLoadGroup
        {
            get
            {
                return _updateLoadGroup;
            }
            set
            {
                if( value != _updateLoadGroup )
                {
                    _updateLoadGroup = value;
                    OnUpdatePropertyChanged();
                    RaisePropertyChanged( "UpdateLoadGroup" );
                }
            }
        }

        /// <summary>
        /// Same flag pattern as UpdateLoadGroup, for the LoadGroupII selection.
        /// </summary>
        public bool UpdateLoadGroup2
        {
            get
            {
                return _updateLoadGroup2;
            }
            set
            {
                if( value != _updateLoadGroup2 )
                {
                    _updateLoadGroup2 = value;
                    OnUpdatePropertyChanged();
                    RaisePropertyChanged( "UpdateLoadGroup2" );
                }
            }
        }

        /// <summary>
        /// Tree source only; the chosen material is held in SelectedMaterial.
        /// </summary>
        public ICollection<TreeStructuredEntityViewModel<Material>> MaterialTrees
        {
            get
            {
                return _materialTrees;
            }

            set
            {
                if( value != _materialTrees )
                {
                    _materialTrees = value;
                    RaisePropertyChanged( "MaterialTrees" );
                }
            }
        }

        /// <summary>
        /// Choosing a material marks UpdateMaterial.
        /// </summary>
        public Material SelectedMaterial
        {
            get
            {
                return _selectedMaterial;
            }
            set
            {
                if( value != _selectedMaterial )
                {
                    _selectedMaterial = value;
                    UpdateMaterial = true;

                    RaisePropertyChanged( "SelectedMaterial" );
                }
            }
        }

        public bool UpdateMaterial
        {
            get
            {
                return _updateMaterial;
            }
            set
            {
                if( value != _updateMaterial )
                {
                    _updateMaterial = value;
                    OnUpdatePropertyChanged();
                    RaisePropertyChanged( "UpdateMaterial" );
                }
            }
        }

        /// <summary>
        /// The only geofence tree collection here; both the load and dump selections are Geofence
        /// values.
        /// </summary>
        public ICollection<TreeStructuredEntityViewModel<Geofence>> GeofenceTrees
        {
            get
            {
                return _geofenceTrees;
            }

            set
            {
                if( value != _geofenceTrees )
                {
                    _geofenceTrees = value;
                    RaisePropertyChanged( "GeofenceTrees" );
                }
            }
        }

        /// <summary>
        /// Marks only the load geofence flag; the dump geofence has its own flag.
        /// </summary>
        public Geofence SelectedLoadGeofence
        {
            get
            {
                return _selectedLoadGeofence;
            }
            set
            {
                if( value != _selectedLoadGeofence )
                {
                    _selectedLoadGeofence = value;
                    UpdateLoadGeofence = true;

                    RaisePropertyChanged( "SelectedLoadGeofence" );
                }
            }
        }

        public bool UpdateLoadGeofence
        {
            get
            {
                return _updateLoadGeofence;
            }
            set
            {
                if( value != _updateLoadGeofence )
                {
                    _updateLoadGeofence = value;
                    OnUpdatePropertyChanged();
                    RaisePropertyChanged( "UpdateLoadGeofence" );
                }
            }
        }

        /// <summary>
        /// Choosing a dump geofence marks UpdateDumpGeofence.
        /// </summary>
        public Geofence SelectedDumpGeofence
        {
            get
            {
                return _selectedDumpGeofence;
            }
            set
            {
                if( value != _selectedDumpGeofence )
                {
                    _selectedDumpGeofence = value;
                    UpdateDumpGeofence = true;

                    RaisePropertyChanged( "SelectedDumpGeofence" );
                }
            }
        }

        public bool UpdateDumpGeofence
        {
            get
            {
                return _updateDumpGeofence;
            }
            set
            {
                if( value != _updateDumpGeofence )
                {
                    _updateDumpGeofence = value;
                    OnUpdatePropertyChanged();
                    RaisePropertyChanged( "UpdateDumpGeofence" );
                }
            }
        }

        /// <summary>
        /// Any change, including to null, marks UpdateTonnage.
        /// </summary>
        public double? Tonnage
        {
            get
            {
                return _tonnage;
            }
            set
            {
                if( value != _tonnage )
                {
                    _tonnage = value;
                    UpdateTonnage = true;

                    RaisePropertyChanged( "Tonnage" );
                }
            }
        }

        /// <summary>
        /// UpdateTonnage follows this checkbox's new value. Unticking it clears the tonnage flag
        /// even if Tonnage was edited earlier.
        /// </summary>
        public bool ForceTargetTons
        {
            get
            {
                return _forceTargetTons;
            }
            set
            {
                if( value != _forceTargetTons )
                {
                    _forceTargetTons = value;
                    UpdateTonnage = value;

                    RaisePropertyChanged( "ForceTargetTons" );
                }
            }
        }

        public bool UpdateTonnage
        {
            get
            {
                return _updateTonnage;
            }
            set
            {
                if( value != _updateTonnage )
                {
                    _updateTonnage = value;
                    OnUpdatePropertyChanged();

                    RaisePropertyChanged( "UpdateTonnage" );
                }
            }
        }

        /// <summary>
        /// Any change, including to null, marks UpdateTargetTons.
        /// </summary>
        public double? TargetTons
        {
            get
            {
                return _targetTons;
            }
            set
            {
                if( value != _targetTons )
                {
                    _targetTons = value;
                    UpdateTargetTons = true;

                    RaisePropertyChanged( "TargetTons" );
                }
            }
        }

        public bool UpdateTargetTons
        {
            get
            {
                return _updateTargetTons;
            }
            set
            {
                if( value != _updateTargetTons )
                {
                    _updateTargetTons = value;
                    OnUpdatePropertyChanged();

                    RaisePropertyChanged( "UpdateTargetTons" );
                }
            }
        }

        public string Notes
        {
            get
            {
                return _notes;
            }

            set
            {
                if( value != _notes )
                {
                    // Text longer than 250 characters is cut to its first 250, and the notes are
                    // not marked for update. Example: a 300-character entry stores 250 characters
                    // and sets UpdateNotes to false.
                    if( value.Length > 250 )
                    {
                        _notes = value.Substring( 0, 250 );
                        UpdateNotes = false;
                    }
                    else
                    {
                        _notes = value;
                        UpdateNotes = true;
                    }

                    RaisePropertyChanged( "Notes" );
                }
            }
        }

        /// <summary>
        /// Turning the flag on is ignored while the stored notes exceed 250 characters; turning it
        /// off always succeeds.
        /// </summary>
        public bool UpdateNotes
        {
            get
            {
                return _updateNotes;
            }

            set
            {
                if( value != _updateNotes )
                {
                    // A rejected set raises no notification and leaves the flag and OK state as
                    // they were.
                    if( value == false || Notes.Length <= 250 )
                    {
                        _updateNotes = value;
                        OnUpdatePropertyChanged();
                        RaisePropertyChanged( "UpdateNotes" );

                    }
                }
            }
        }

        /// <summary>
        /// Only stored and notified here; nothing in this class reads it.
        /// </summary>
        public int NumberOfSelectedLoadCycles
        {
            get
            {
                return _numberOfSelectedLoadCycles;
            }
            set
            {
                if( value != _numberOfSelectedLoadCycles )
                {
                    _numberOfSelectedLoadCycles = value;
                    RaisePropertyChanged( "NumberOfSelectedLoadCycles" );
                }
            }
        }

        /// <summary>
        /// No whole-object error is reported; all validation is per property through the indexer.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Edit mode never reports errors from here. In add mode only the device and the start/dump
        /// pair are checked.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if( IsAddDialog )
                {
                    if( columnName == "SelectedDevice" && SelectedDevice == null )
                    {
                        return "Device must be selected";
                    }
                    else if( columnName == "UtcFirstLoadCycleStartTime" || columnName == "UtcLastLoadCycleDumpTime")
                    {
                        // Equal times also fail, so a start time clamped onto the dump time, or
                        // the reverse, shows this message.
                        if( UtcFirstLoadCycleStartTime >= UtcLastLoadCycleDumpTime )
                        {
                            return "Start time must be less than dump time";
                        }
                    }
                }

                return string.Empty;
            }
        }

        private bool _isAddDialog;

        private DateTime _utcFirstLoadCycleStartTime;
        private DateTime _utcLastLoadCycleDumpTime;
        private DateTime _utcMaximumTime;
        private DateTime _utcMinimumTime;

        /// <summary>
        /// The day shifts carried between successive sets of the start and dump times: -1, +1 or 0.
        /// </summary>
        private int _firstLoadCycleStartTimeOffsetDays;
        private int _lastLoadCycleDumpTimeOffsetDays;

        private ICollection<Device> _devices;
        private Device _selectedDevice;

        private ICollection<Device> _loaders;
        private Device _selectedLoader;
        private bool _updateLoader;

        private ICollection<TreeStructuredEntityViewModel<Material>> _materialTrees;
        private Material _selectedMaterial;
        private bool _updateMaterial;

        private ICollection<TreeStructuredEntityViewModel<Geofence>> _geofenceTrees;
        private Geofence _selectedLoadGeofence;
        private bool _updateLoadGeofence;

        private Geofence _selectedDumpGeofence;
        private bool _updateDumpGeofence;

        private double? _tonnage;
        private bool _updateTonnage;

        private bool _forceTargetTons;
        private double? _targetTons;
        private bool _updateTargetTons;

        private ICollection<TreeStructuredEntityViewModel<LoadGroup>> _loadGroupTrees;
        private ICollection<TreeStructuredEntityViewModel<LoadGroupII>> _loadGroup2Trees;

        private LoadGroup _selectedLoadGroup;
        private LoadGroupII _selectedLoadGroup2;
        private bool _updateLoadGroup;
        private bool _updateLoadGroup2;

        private string _notes;
        private bool _updateNotes;

        private int _numberOfSelectedLoadCycles;
        private int _numberOfLoadCycles = 1;
    }
}
