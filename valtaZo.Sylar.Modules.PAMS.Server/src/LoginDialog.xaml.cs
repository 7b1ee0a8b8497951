using System;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Asks the user to sign in; OK starts the browser sign-in (AuthenticationController), which closes the dialog when it succeeds.
	/// </summary>
	public partial class LoginDialog : Window
	{
		public LoginDialog()
		{
			InitializeComponent();
		}

		public event EventHandler OkButtonClick;

		private void OkButton_Click(object sender, RoutedEventArgs e) => OkButtonClick?.Invoke(this, EventArgs.Empty);

		private void CancelButton_Click(object sender, RoutedEventArgs e) => Close();
	}
}
