/*
 * Shows the load cycles of one loader on a timeline. When the control loads, it reads the Device
 * from its visual parent's data context and the Prism region context, and passes both to the view
 * model injected by Unity. When it unloads, it releases the view model. Each TimelinePanel gets
 * its begin and end dates bound to the view model's timeline state. Hovering over a cycle sets the
 * shared highlighted object, a single click toggles the cycle's selection and a double click runs
 * the activate command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Xceed.Wpf.Toolkit;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	internal partial class LoaderLoadCycleTimelineView : UserControl
	{
		public LoaderLoadCycleTimelineView()
		{
			InitializeComponent();
			Loaded += EventsTimelineView_Loaded;
			Unloaded += EventsTimelineView_Unloaded;
		}

		private void EventsTimelineView_Loaded(object sender, RoutedEventArgs e)
		{
			// The device comes from the parent's DataContext because this control's own
			// DataContext holds the view model.
			Device device = (this.VisualParent as FrameworkElement).DataContext as Device;
			ObservableObject<object> timelineStateRegionContext = RegionContext.GetObservableContext(this);
			Model.ViewLoaded(device, timelineStateRegionContext);
		}

		private void EventsTimelineView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
		{
			var panel = sender as TimelinePanel;
			(sender as TimelinePanel).SetBinding(TimelinePanel.BeginDateProperty, new Binding
			{
				Source = Model,
				Path = new PropertyPath(nameof(Model.TimelineState) + "." + nameof(TimelineState.UtcStartTime))
			});
			panel.SetBinding(TimelinePanel.EndDateProperty, new Binding
			{
				Source = Model,
				Path = new PropertyPath(nameof(Model.TimelineState) + "." + nameof(TimelineState.UtcEndTime))
			});
		}

		private void LoadCycle_MouseEnter(object sender, MouseEventArgs e)
		{
			Root.Instance.HighlightedObject = (sender as FrameworkElement).DataContext as TruckLoadCycle;
		}

		private void LoadCycle_MouseLeave(object sender, MouseEventArgs e)
		{
			// Leaving any cycle clears the highlight, even if another element set it.
			Root.Instance.HighlightedObject = null;
		}

		private void LoadCycle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var loadCycle = (sender as FrameworkElement).DataContext as TruckLoadCycle;
			// ClickCount counts 2 on the second press of a double click, and only then is the
			// cycle activated rather than toggled.
			if (e.ClickCount > 1)
			{
				ActivateCommand.Execute(loadCycle, sender as IInputElement);
			}
			else
			{
				loadCycle.ToggleSelect(ServerRoot.Instance.TruckLoadCycles);
			}
			// Marking the press handled stops it from bubbling to ancestor elements.
			e.Handled = true;
		}

		/// <summary>
		/// Unity fills this through [Dependency]. Because it is stored as DataContext, markup
		/// bindings resolve against it, and the getter returns null if DataContext holds another
		/// type.
		/// </summary>
		[Dependency]
		public LoaderLoadCyclesTimelineViewModel Model
		{
			get
			{
				return DataContext as LoaderLoadCyclesTimelineViewModel;
			}
			set
			{
				DataContext = value;
			}
		}
	}
}
