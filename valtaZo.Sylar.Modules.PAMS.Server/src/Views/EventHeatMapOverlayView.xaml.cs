/*
 * Draws the server's events as a heat map, with one visual per event showing a radial gradient
 * spot at the event's start position. The HeatMapEffect is removed while visuals are being redrawn
 * and restored afterwards. DrawEntity hides an event when its code or unit is hidden, when the map
 * is zoomed out past a height limit, when the event starts after the display time, or when it has
 * no start position. Changes to replay time, unit visibility, settings or any event code's
 * ShowEvents trigger redraws. _subscribedEventCodes records each code subscribed to, so unload
 * detaches exactly those codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for EventHeatMapOverlayView.xaml
	/// </summary>
	internal partial class EventHeatMapOverlayView : VisualMapOverlayBase<Event>
	{
		public EventHeatMapOverlayView( Root root, ServerRoot serverRoot )
		{
			_root = root;
			_serverRoot = serverRoot;
			// The effect is frozen once so the same instance can be assigned to Effect after every
			// redraw.
			_heatMapEffect.Freeze();
			InitializeComponent();
		}

		protected override void OnViewLoaded( object sender, RoutedEventArgs e )
		{
			base.OnViewLoaded(sender, e);

			// Model.ViewLoaded fetches Settings, which UpdateBrush and RegisterEventHandlers both
			// read, so it must run first.
			Model.ViewLoaded(Map);
			UpdateBrush();
			DispatchDrawAllVisuals(TimeSpan.Zero);
			RegisterEventHandlers();
		}

		protected override void OnViewUnloaded( object sender, RoutedEventArgs e )
		{
			Model.ViewUnloaded();
			UnregisterEventHandlers();
			base.OnViewUnloaded(sender, e);
		}

		private void RegisterEventHandlers()
		{
			_root.TimeModeChanged+= _root_TimeModeChanged;
			_root.ReplayTimeChanged+= Root_Instance_DisplayTimeChanged;
			Model.UnitShowRelatedDataChanged+= Model_UnitShowRelatedDataChanged;
			Model.Settings.PropertyChanged+= Settings_PropertyChanged;

			_serverRoot.MasterData.EventCodeInfos.CollectionChanged+= EventCodes_CollectionChanged;
			// Each subscribed code is recorded, so unsubscribing later reaches the same objects
			// even if the collection has changed since.
			foreach( EventCodeInfo eventCode in _serverRoot.MasterData.EventCodeInfos )
			{
				eventCode.ShowEventsChanged+= eventCode_ShowEventsChanged;
				_subscribedEventCodes.Add(eventCode);
			}
		}

		private void UnregisterEventHandlers()
		{
			_root.TimeModeChanged-= _root_TimeModeChanged;
			_root.ReplayTimeChanged-= Root_Instance_DisplayTimeChanged;
			Model.UnitShowRelatedDataChanged-= Model_UnitShowRelatedDataChanged;
			Model.Settings.PropertyChanged-= Settings_PropertyChanged;

			_serverRoot.MasterData.EventCodeInfos.CollectionChanged-= EventCodes_CollectionChanged;
			foreach( EventCodeInfo eventCode in _subscribedEventCodes )
				eventCode.ShowEventsChanged-= eventCode_ShowEventsChanged;
			_subscribedEventCodes.Clear();
		}

		protected override bool DrawEntity( DrawingVisual visual, Event ent )
		{
			using( DrawingContext dc= visual.RenderOpen() )
			{
				// An event with no EventCodeInfo, or a device with no Unit, is not filtered by
				// that check.
				if( ent.EventCodeInfo!=null && !ent.EventCodeInfo.ShowEvents )
					return false;

				if( ent.Device.Unit!=null && !ent.Device.Unit.ShowRelatedData )
					return false;

				// Nothing is drawn once the view is higher than MaximumHeightAboveGround, 50000 by
				// default.
				if( Map.ViewState.HeightAboveGround>MaximumHeightAboveGround )
					return false;

				if( ent.UtcStart>_root.MaximumUtcDisplayTime )
					return false;

				if( ent.StartPosition==null )
					return false;

				// The spot radius is PointRadius divided by the ground resolution; for example, 15
				// at a resolution of 3 gives 5.
				double width= PointRadius/Map.GetGroundResolution();
				Point point= GetRenderPosition(ent.StartPosition.GetLocation(Map.Srs));
				dc.DrawEllipse(_brush, null, point, width, width);
				return true;
			}
		}

		protected override void OnBeginRedraw()
		{
			// The effect is detached while visuals redraw, and OnEndRedraw puts it back.
			Effect= null;
		}

		protected override void OnEndRedraw()
		{
			Effect= _heatMapEffect;
		}

		private void _root_TimeModeChanged( object sender, EventArgs e )
		{
		}

		private void Root_Instance_DisplayTimeChanged( object sender, EventArgs e )
		{
			// Replay time changes cause a redraw only in Past time mode; the mode is read from
			// Root.Instance, not from _root.
			if( Root.Instance.TimeMode==TimeMode.Past )
				DrawAllVisuals();
		}

		private void Model_UnitShowRelatedDataChanged( object sender, UnitChangedEventArgs e )
		{
			DispatchDrawAllVisuals(TimeSpan.Zero);
		}

		private void Settings_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			UpdateBrush();
			// The redraw after a settings change is requested with a half-second delay, while the
			// other triggers use zero.
			DispatchDrawAllVisuals(TimeSpan.FromSeconds(.5));
		}

		private void UpdateBrush()
		{
			// The centre alpha is 1/SatuationNumber and the rim is fully transparent; for example,
			// a SatuationNumber of 10 gives a centre alpha of 0.1.
			_brush= new RadialGradientBrush(
				Color.FromScRgb(1.0f/Model.Settings.SatuationNumber, 1.0f, 1.0f, 1.0f),
				Color.FromScRgb(0.0f, 1.0f, 1.0f, 1.0f));

			_brush.Freeze();
		}

		private void EventCodes_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			if( e.OldItems!=null )
			{
				foreach( EventCodeInfo eventCode in e.OldItems.Cast<EventCodeInfo>() )
				{
					eventCode.ShowEventsChanged-= eventCode_ShowEventsChanged;
					_subscribedEventCodes.Remove(eventCode);
				}
			}

			if( e.NewItems!=null )
			{
				foreach( EventCodeInfo eventCode in e.NewItems.Cast<EventCodeInfo>() )
				{
					eventCode.ShowEventsChanged+= eventCode_ShowEventsChanged;
					_subscribedEventCodes.Add(eventCode);
				}
			}


			// A Reset carries no old items, so all tracked subscriptions are dropped and every
			// code now in the collection is subscribed again.
			if( e.Action==NotifyCollectionChangedAction.Reset )
			{
				foreach( EventCodeInfo eventCode in _subscribedEventCodes )
					eventCode.ShowEventsChanged-= eventCode_ShowEventsChanged;
				_subscribedEventCodes.Clear();
				foreach( EventCodeInfo eventCode in _serverRoot.MasterData.EventCodeInfos )
				{
					eventCode.ShowEventsChanged+= eventCode_ShowEventsChanged;
					_subscribedEventCodes.Add(eventCode);
				}
			}
		}

		private void eventCode_ShowEventsChanged( object  sender, EventArgs e )
		{
			DispatchDrawAllVisuals(TimeSpan.Zero);
		}

		/// <summary>
		/// Static tunables shared by all instances: height limit, latency thresholds and spot
		/// radius.
		/// </summary>
		public static double MaximumHeightAboveGround= 50000;
		public static TimeSpan OkLatency= TimeSpan.FromMinutes(1);
		public static TimeSpan WarningLatency= TimeSpan.FromMinutes(5);
		public static double PointRadius= 15;

		private readonly Root _root;
		private readonly ServerRoot _serverRoot;
		private readonly List<EventCodeInfo> _subscribedEventCodes= new List<EventCodeInfo>();
		private HeatMapEffect _heatMapEffect= new HeatMapEffect();
		private System.Windows.Media.Brush _brush;

		[Dependency]
		public EventHeatMapOverlayViewModel Model
		{
			get { return (DataContext as EventHeatMapOverlayViewModel); }
			set
			{
				DataContext= value;
				// The overlay draws the server's shared Events collection returned by the model.
				SetEntities(Model.Events);
			}
		}
	}
}
