/*
 * Code-behind that casts the region context's value to Map and passes it to the view model on
 * Loaded, passing null if the value is not a Map, and calls ViewUnloaded on Unloaded.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using System.Windows;
	using System.Windows.Controls;
	using Microsoft.Practices.Prism.Regions;
	using Microsoft.Practices.Unity;
	using valtaZo.Sylar.Infrastructure;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Interaction logic for LoaderRadiiMapOverlayView.xaml
	/// </summary>
	internal partial class LoaderRadiiMapOverlayView : UserControl
	{
		public LoaderRadiiMapOverlayView()
		{
			this.InitializeComponent();
			this.Loaded += this.LoaderRadiiUnitMapIconView_Loaded;
			this.Unloaded += this.LoaderRadiiUnitMapIconView_Unloaded;
		}

		private void LoaderRadiiUnitMapIconView_Loaded(object sender, RoutedEventArgs e)
		{
			var context = (RegionContext.GetObservableContext(this).Value) as Map;

			this.Model.ViewLoaded(context);
		}

		private void LoaderRadiiUnitMapIconView_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewUnloaded();
		}

		/// <summary>
		/// Injected by Unity and stored only as DataContext, so the XAML binds to the same model
		/// the handlers call.
		/// </summary>
		[Dependency]
		public LoaderRadiiMapOverlayViewModel Model
		{
			get
			{
				return this.DataContext as LoaderRadiiMapOverlayViewModel;
			}
			set
			{
				this.DataContext = value;
			}
		}
	}
}
