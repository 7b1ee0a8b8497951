/*
 * Keeps a map view centred on one followed unit and drives unit selection from map events.
 * ViewLoaded stores the map, subscribes to site changes and to activate, area and location events
 * for this map or for no map, and resumes following any unit it already held; ViewUnloaded removes
 * those subscriptions. An activate event starts following a unit, whose position changes move the
 * map camera. A change in that unit's selection, a site change, an area event or a location event
 * stops the follow.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    internal class UnitsMapOverlayViewModel : NotificationObject
    {
        #region Member Data

        private readonly IEventAggregator _eventAggregator;

        private readonly ICoordinateTransformService _coordinateTransformService;
        private readonly Root _root;

        private Map _map;

        /// <summary>
        /// Unit the map tracks, or null. ViewUnloaded detaches its handlers but keeps this
        /// reference, so the next ViewLoaded can resume following it.
        /// </summary>
        private Unit _followUnit;

        #endregion // Member Data

        #region Constructors

        public UnitsMapOverlayViewModel(IEventAggregator eventAggregator, ICoordinateTransformService coordinateTransformService, Root root)
        {
            _eventAggregator = eventAggregator;
            _coordinateTransformService = coordinateTransformService;
            _root = root;
        }

        #endregion // Constructors

        #region Public Methods

        #region ViewLoaded

        public void ViewLoaded(Map context)
        {
            Map = context;
            RegisterEventhandlers();
            // StartFollowUnit first stops the current follow, which removes handlers that unload
            // already removed, nulls the field, and then attaches the handlers again.
            if (_followUnit != null) StartFollowUnit(_followUnit);
        }

        #endregion // ViewLoaded

        #region ViewUnloaded

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
            if (_followUnit != null)
            {
                _followUnit.PositionChanged -= unit_PositionChanged;
                _followUnit.IsSelectedChanged -= unit_IsSelectedChanged;
            }
        }

        #endregion // ViewUnloaded

        #endregion // Public Methods

        #region Private Methods

        private void RegisterEventhandlers()
        {
            _root.ActiveSiteChanged += _root_ActiveSiteChanged;
            
            // Each filter lets through events that name no map or name this overlay's map, and
            // ignores events for other maps. Delivery is on the UI thread because the handlers
            // move the map and change selection.
            _eventAggregator.GetEvent<ActivateEvent>().Subscribe(HandleActivate, ThreadOption.UIThread, false, e => (e.Map == null) || (e.Map == _map));
            _eventAggregator.GetEvent<AreaEvent>().Subscribe(HandleArea, ThreadOption.UIThread, false, e => (e.Map == null) || (e.Map == _map));
            _eventAggregator.GetEvent<LocationEvent>().Subscribe(HandleLocation, ThreadOption.UIThread, false, e => (e.Map == null) || (e.Map == _map));
        }

        private void UnregisterEventHandlers()
        {
            _root.ActiveSiteChanged -= _root_ActiveSiteChanged;

            _eventAggregator.GetEvent<AreaEvent>().Unsubscribe(HandleArea);
            _eventAggregator.GetEvent<LocationEvent>().Unsubscribe(HandleLocation);
            _eventAggregator.GetEvent<ActivateEvent>().Unsubscribe(HandleActivate);
        }

        private void StartFollowUnit(Unit unit)
        {
            // Detaching the previous unit first means only one unit ever drives the camera.
            if (_followUnit != null) StopFollowUnit();

            unit.PositionChanged += unit_PositionChanged;
            unit.IsSelectedChanged += unit_IsSelectedChanged;

            _followUnit = unit;
        }

        private void StopFollowUnit()
        {
            if (_followUnit != null)
            {
                _followUnit.PositionChanged -= unit_PositionChanged;
                _followUnit.IsSelectedChanged -= unit_IsSelectedChanged;
                _followUnit = null;
            }
        }

        private void unit_PositionChanged(object sender, System.EventArgs e)
        {
            var unit = sender as Unit;
            
            // The handler is attached only to the followed unit, so sender and _followUnit are the
            // same unit. The map moves only when that unit has a known position.
            if (unit.Position.HasValue)
            {
                var unitSrs = _root.ActiveSite.Srs.BaseSrs;

                // Converts easting and northing from the site's reference system to its base
                // system. The camera then moves to that point while keeping its current height
                // above ground.
                var transformed = _coordinateTransformService.Convert(
                    new Point(_followUnit.Position.Value.Easting, _followUnit.Position.Value.Northing), _root.ActiveSite.Srs, unitSrs);
                _map.SetViewState(transformed, Map.ViewState.HeightAboveGround, unitSrs);
            }
        }

        private void unit_IsSelectedChanged(object sender, System.EventArgs e)
        {
            // Any change to the followed unit's selection, whether selecting or deselecting,
            // releases the camera.
            StopFollowUnit();
        }

        public Map Map
        {
            get { return _map; }
            set
            {
                if (value != _map)
                {
                    _map = value;
                    RaisePropertyChanged(() => Map);
                }
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Bool logic to ensure is not filtered")]
        private void HandleActivate(ActivateEventArgs e)
        {
            StopFollowUnit();

            // Entity can be a unit name or a Unit. A string is matched by name against the active
            // site's units and the first match is used; anything else is cast to Unit, and other
            // types give null. The follow has already been stopped, so a null result leaves no
            // unit followed.
            var unit = e.Entity as string == null ? e.Entity as Unit : _root.ActiveSite.Units.FirstOrDefault(u => u.Name.Equals((string)e.Entity));

            if (unit != null)
            {
                StartFollowUnit(unit);
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Bool logic to ensure not filtered")]
        private void HandleArea(AreaEventArgs e)
        {
            StopFollowUnit();

            // A unit counts as inside when it shows related data, has a position no later than the
            // maximum display time, and its location in the map's reference system lies in the
            // area.
            Func<Unit, bool> isInArea = u => u.ShowRelatedData && u.Position.HasValue && u.Position.Value.UtcTimestamp <= _root.MaximumUtcDisplayTime && e.Area.Contains(u.GetLocation(_map.Srs));

            foreach (var unit in _root.ActiveSite.Units)
            {
                // Every unit in the site is assigned, so units outside the area are deselected as
                // well.
                unit.IsSelected = isInArea(unit);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e", Justification = "This is part of the event contractm cannot change")]
        private void HandleLocation(LocationEventArgs e)
        {
            StopFollowUnit();
            // A location event ends the follow and deselects every unit in the active site; its
            // arguments are not read.
            SelectionHelper.Deselect(_root.ActiveSite.Units);
        }

        #endregion // Private Methods

        #region Event Handlers

        private void _root_ActiveSiteChanged(object sender, System.EventArgs e)
        {
            StopFollowUnit();
        }

        #endregion // Event Handlers
    }
}
