/*
 * Code-behind for the about box window, whose view model arrives by Unity property injection and
 * is kept as its DataContext.
 */
using System.Windows;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Views
{
	/// <summary>
	/// Interaction logic for AboutBoxWindow.xaml
	/// </summary>
	internal partial class AboutBoxWindow : Window
	{
		#region *** Constructors ***
		public AboutBoxWindow()
		{
			InitializeComponent();
		}
		#endregion

		#region *** Properties ***
		/// <summary>
		/// Unity fills this after construction when the window is resolved from its container.
		/// </summary>
		[Dependency]
		public AboutBoxViewModel Model
		{
			get { return DataContext as AboutBoxViewModel; }
			set { DataContext = value; }
		}
		#endregion
	}
}
