/*
 * WPF control whose view model, injected by Unity through Model after construction, is stored as
 * the data context that its bindings read.
 */
using Microsoft.Practices.Unity;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for UserPermissionsView.xaml
	/// </summary>
	public partial class UserPermissionsView : UserControl
	{

		public UserPermissionsView()
		{
			this.InitializeComponent();
		}

		[Dependency]
		public UserPermissionsViewModel Model
		{
			get { return this.DataContext as UserPermissionsViewModel; }
			set { this.DataContext = value; }
		}
	}
}
