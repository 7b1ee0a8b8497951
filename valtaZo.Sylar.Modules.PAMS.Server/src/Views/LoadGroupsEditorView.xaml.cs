/*
 * WPF control for editing load groups; Unity injects its view model through Model, which becomes
 * the data context, and it offers a fixed header text.
 */
using Microsoft.Practices.Unity;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for LoadGroupsEditorView.xaml
	/// </summary>
	internal partial class LoadGroupsEditorView : UserControl, IProvideHeader
	{

		public LoadGroupsEditorView()
		{
			this.InitializeComponent();
		}

		[Dependency]
		public LoadGroupsEditorViewModel Model
		{
			// Yields null if DataContext holds any other type.
			get { return this.DataContext as LoadGroupsEditorViewModel; }
			set { this.DataContext = value; }
		}

		public object HeaderInfo => "Load groups";
	}
}
