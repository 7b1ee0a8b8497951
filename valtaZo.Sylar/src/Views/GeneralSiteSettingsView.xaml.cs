/*
 * Code-behind for the general site settings view, which keeps its view model as the DataContext so
 * the XAML bindings read it.
 */
using valtaZo.Sylar.Common.MVVMLab;

namespace valtaZo.Sylar.Views
{
	/// <summary>
	/// Interaction logic for GeneralSiteSettingsView.xaml
	/// </summary>
	internal partial class GeneralSiteSettingsView : ViewBase, IGeneralSiteSettingsView
	{
		#region *** Constructors ***
		public GeneralSiteSettingsView()
		{
			InitializeComponent();
		}
		#endregion

		public GeneralSiteSettingsViewModel Model
		{
			// Yields null when no model is set or DataContext holds another type.
			get { return DataContext as GeneralSiteSettingsViewModel; }
			set { DataContext = value; }
		}
	}
}
