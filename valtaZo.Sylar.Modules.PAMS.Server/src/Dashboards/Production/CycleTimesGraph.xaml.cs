/*
 * Code-behind for a chart view. Unity injects the view model through the Model property, which
 * stores it as the DataContext. On Loaded it gives the view model the parent's Device and the
 * Prism region context, then subscribes to RefreshEvent, which redraws the chart; Unloaded undoes
 * both steps. Mouse movement passes the cursor's vertical position and the element's height to the
 * view model.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Markup;
using System;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public partial class CycleTimesGraph : UserControl
	{
		#region Instantiation

		public CycleTimesGraph()
		{
			this.InitializeComponent();
			this.Loaded += new RoutedEventHandler(CycleTimesGraphView_Loaded);
			this.Unloaded += new RoutedEventHandler(CycleTimesGraphView_Unloaded);
		}

		private void CycleTimesGraphView_Loaded(object sender, RoutedEventArgs e)
		{
			// If the visual parent is not a FrameworkElement, this throws; a DataContext that is
			// not a Device passes null.
			Device device = (this.VisualParent as FrameworkElement).DataContext as Device;
			ObservableObject<object> context = RegionContext.GetObservableContext(this);
			Model.ViewLoaded(device, context);

			Model.RefreshEvent += new EventHandler(Model_RefreshEvent);
		}

		private void CycleTimesGraphView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
			// Removing a new delegate instance works because delegates compare equal by target and
			// method.
			Model.RefreshEvent -= new EventHandler(Model_RefreshEvent);
		}

		void Model_RefreshEvent(object sender, EventArgs e)
		{
			_chart.InvalidateVisual();
			// InvalidateVisual alone only queues a render; UpdateLayout forces the layout pass to
			// run now.
			_chart.UpdateLayout();
		}

		[Dependency]
		public CycleTimesGraphViewModel Model
		{
			// This returns null if something else replaces the DataContext.
			get { return this.DataContext as CycleTimesGraphViewModel; }
			set { this.DataContext = value; }
		}

		#endregion Instantiation

		#region Event Handlers

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// The position is relative to _valueAtMousePosition, so Y is 0 at its top edge.
			Point pos = e.GetPosition(_valueAtMousePosition);
			this.Model.MousePosition = pos.Y;
			Model.CalculateValueAtMousePosition(_valueAtMousePosition.ActualHeight, pos.Y);
		}

		#endregion Event Handlers
	}
}
