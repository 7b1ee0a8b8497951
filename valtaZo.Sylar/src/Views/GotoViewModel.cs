/*
 * Drives the goto panel. Each change to LocationString publishes an IdentifyEntityEvent that hands
 * subscribers a shared list, and the relevance-sorted view over that list supplies the suggestions
 * and the default target for GotoCommand. Going to a suggestion runs its Action or activates its
 * Entity, then clears the text. Back and Forward delegate to ActivationHistoryService. Between
 * ViewLoaded and ViewUnloaded, an ActivateEvent subscription clears the text after any non-string
 * activation. Each command reports its use as an informational ReportIssueEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using ProjNet.CoordinateSystems.Transformations;

namespace valtaZo.Sylar.Views
{
    internal class GotoViewModel : NotificationObject
    {
        private static readonly PointConverter _pointConverter = new PointConverter();
        readonly IEventAggregator _eventAggregator;
        readonly ICoordinateTransformService _coordinateTransformService;
        readonly ActivationHistoryService _activationHistoryService;
        string _locationString;

        /// <summary>
        /// Wraps _identifiedEntities sorted by Relevance descending; it must be refreshed after the
        /// list changes because a plain List raises no change notifications.
        /// </summary>
        readonly ListCollectionView _identifiedEntitiesCollectionView;
        /// <summary>
        /// Owned here but filled by IdentifyEntityEvent subscribers through the args; it is cleared
        /// on every text change.
        /// </summary>
        readonly List<IdentifiedEntity> _identifiedEntities = new List<IdentifiedEntity>();

        public GotoViewModel(IEventAggregator eventAggregator, ICoordinateTransformService coordinateTransformService, ActivationHistoryService activationHistoryService)
        {
            _eventAggregator = eventAggregator;
            _coordinateTransformService = coordinateTransformService;
            _activationHistoryService = activationHistoryService;
            BackCommand = new DelegateCommand(ExecuteBack);
            ForwardCommand = new DelegateCommand(ExecuteForward);
            ClearLocationStringCommand = new DelegateCommand(ExecuteClearLocationString);
            GotoCommand = new DelegateCommand<IdentifiedEntity>(ExecuteGoto, CanExecuteGoto);
            _identifiedEntitiesCollectionView = new ListCollectionView(_identifiedEntities);
            _identifiedEntitiesCollectionView.SortDescriptions.Add(new SortDescription("Relevance", ListSortDirection.Descending));
        }

        public void ViewLoaded()
        {
            // ViewLoaded and ViewUnloaded pair up so the ActivateEvent subscription exists only
            // between the view's Loaded and Unloaded events.
            RegisterEventHandlers();
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }

        void RegisterEventHandlers()
        {
            _eventAggregator.GetEvent<ActivateEvent>().Subscribe(HandleActivate);
        }

        void UnregisterEventHandlers()
        {
            _eventAggregator.GetEvent<ActivateEvent>().Unsubscribe(HandleActivate);
        }

        #region LocationString Property

        #region OnLocationStringChanged() Method

        void OnLocationStringChanged()
        {
            // Old matches are dropped first so results never mix two queries; a null, empty or
            // whitespace-only string leaves the list empty and publishes nothing.
            _identifiedEntities.Clear();

            if (!string.IsNullOrWhiteSpace(_locationString))
            {
                _eventAggregator.GetEvent<IdentifyEntityEvent>().Publish(
                    new IdentifyEntityEventArgs { Sender = this, Identifier = _locationString, IdentifiedEntities = _identifiedEntities });
            }
            // Refresh applies the sort to whatever subscribers added. For example, relevances 0.4
            // and 0.9 come out as 0.9 then 0.4, and MoveCurrentToFirst makes the 0.9 entry the
            // current item used by Enter with no selection.
            _identifiedEntitiesCollectionView.Refresh();
            _identifiedEntitiesCollectionView.MoveCurrentToFirst();
            // The list may have gone from empty to non-empty or back, which is all CanExecuteGoto
            // checks.
            GotoCommand.RaiseCanExecuteChanged();
        }

        #endregion //OnLocationStringChanged() Method

        #endregion //LocationString Property

        #region OnActivate() Method
        private void OnActivate(object entity)
        {
            ReportFeatureUse("OnActivate");
            Infrastructure.Commands.OnActivate(this, null, entity);
        }
        #endregion //OnActivate() Method

        #region BackCommand

        public DelegateCommand BackCommand { get; private set; }

        void ExecuteBack()
        {
            ReportFeatureUse("Back");
            _activationHistoryService.ActivateBack();
        }

        #endregion BackCommand

        #region ForwardCommand

        public DelegateCommand ForwardCommand { get; private set; }

        void ExecuteForward()
        {
            ReportFeatureUse("Forward");
            _activationHistoryService.ActivateForward();
        }

        #endregion //ForwardCommand

        #region ClearLocationStringCommand

        public DelegateCommand ClearLocationStringCommand { get; private set; }

        void ExecuteClearLocationString()
        {
            ReportFeatureUse("Clear Location String");
            LocationString = string.Empty;
        }

        #endregion //ClearLocationStringCommand

        #region GotoCommand

        public DelegateCommand<IdentifiedEntity> GotoCommand { get; private set; }

        void ExecuteGoto(IdentifiedEntity identifiedEntity)
        {
            ReportFeatureUse("Goto");
            // An explicit entity, from Enter on a list item, wins; otherwise the current item of
            // the sorted view is used.
            if (identifiedEntity != null)
            {
                Goto(identifiedEntity);
            }
            else if (_identifiedEntities.Any())
            {
                Goto(IdentifiedEntities.CurrentItem as IdentifiedEntity);
            }
            // Clearing the text empties the suggestion list and disables GotoCommand until new
            // text is typed.
            ExecuteClearLocationString();
        }

        void Goto(IdentifiedEntity identifiedEntity)
        {
            // An Action takes precedence over an Entity; with neither, only a trace warning is
            // written.
            if (identifiedEntity.Action != null)
            {
                identifiedEntity.Action();
            }
            else if (identifiedEntity.Entity != null)
            {
                Infrastructure.Commands.OnActivate(this, null, identifiedEntity.Entity);
            }
            else
            {
                Trace.TraceWarning("No entity or action defined for identified entity: "+identifiedEntity.Description);
            }
        }

        public bool CanExecuteGoto(IdentifiedEntity identifiedEntity)
        {
            // Ignores its parameter: the command is enabled whenever at least one match exists.
            return _identifiedEntities.Any();
        }
        #endregion //GotoCommand

        void HandleActivate(ActivateEventArgs e)
        {
            // Activations whose entity is a string keep the text; any other activation clears it.
            if (!(e.Entity is string))
            {
                LocationString = string.Empty;
            }
        }

        #region Public Properties

        #region LocationString Property

        public string LocationString
        {
            get { return _locationString; }
            set
            {
                if (value != _locationString)
                {
                    _locationString = value;
                    // Suggestions are rebuilt before the property change is raised, so bindings
                    // reacting to the notification already see the new list.
                    OnLocationStringChanged();
                    RaisePropertyChanged("LocationString");
                }
            }
        }

        #endregion //LocationString Property

        #region IdentifiedEntities Property

        public ICollectionView IdentifiedEntities
        {
            get { return _identifiedEntitiesCollectionView; }
        }

        #endregion //IdentifiedEntities Property

        #region ActivationHistory Property

        public IList<object> ActivationHistory
        {
            get { return _activationHistoryService.ActivationHistory; }
        }

        #endregion //ActivationHistory Property

        #endregion //Public Properties

        #region Private Helper Methods

        private void ReportFeatureUse(string feature)
        {
            // The message carries the feature name and current text, for example "Feature: Goto,
            // LocationString=abc"; ExecuteGoto reports before clearing, so the typed text is
            // included.
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                new ReportIssueEventArgs(this, "Goto panel used", GetType().FullName,
                    IssueLevel.Information, "Feature: " + feature + ", LocationString=" + LocationString));
        }

        #endregion //Private Helper Methods
    }
}
