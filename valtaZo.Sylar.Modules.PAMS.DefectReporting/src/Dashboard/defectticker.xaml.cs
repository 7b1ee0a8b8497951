/*
 * User control that hosts the defect ticker. Its view model is injected through the
 * Dependency-marked Model property and stored as the DataContext. Loaded and Unloaded forward to
 * ViewLoaded and ViewUnloaded, so the event subscription lasts only while the control is on
 * screen.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Dashboard
{
	/// <summary>
	/// Interaction logic for DefectTicker.xaml
	/// </summary>
	public partial class DefectTicker : UserControl
	{
		public DefectTicker()
		{
			InitializeComponent();
			Loaded += DefectTicker_Loaded;
			Unloaded += DefectTicker_Unloaded;
		}

		//----------------------------------------------------------------------
		
		private void DefectTicker_Loaded(object sender, RoutedEventArgs e)
		{
			// Model must already be set here; the getter returns null when DataContext holds
			// anything else.
			Model.ViewLoaded();
		}

		//--------------------------------------------------------------------------

		private void DefectTicker_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		//--------------------------------------------------------------------------

		[Dependency]
		public DefectTickerViewModel Model
		{
			get { return DataContext as DefectTickerViewModel; }
			set { DataContext = value; }
		}
	}
}
