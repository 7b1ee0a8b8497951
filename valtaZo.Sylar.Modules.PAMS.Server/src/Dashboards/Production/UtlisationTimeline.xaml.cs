/*
 * Timeline user control whose view model is injected through the Model property and set as its
 * DataContext. On load it passes the parent's device and the region context to the view model, and
 * on unload it tells the view model to release.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public partial class UtlisationTimeline : UserControl
	{	   
		public UtlisationTimeline()
		{			
			InitializeComponent();
			Loaded += UtilisationTimelineView_Loaded;
			Unloaded += UtilisationTimelineView_Unloaded;
		}

		private void UtilisationTimelineView_Loaded(object sender, RoutedEventArgs e)
        {			
			// The device is taken from the visual parent's DataContext, so the control must be
			// placed inside an element bound to a Device.
			Device device = (VisualParent as FrameworkElement).DataContext as Device;
            Microsoft.Practices.Prism.ObservableObject<object> timelineStateContext = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(device, timelineStateContext);
        }

        private void UtilisationTimelineView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

		/// <summary>
		/// Unity's property injection fills this in, and setting it replaces the DataContext.
		/// </summary>
		[Dependency]
		public UtlisationTimelineViewModel Model
		{
			get { return DataContext as UtlisationTimelineViewModel; }
			set { DataContext = value; }
		}
	}
}
