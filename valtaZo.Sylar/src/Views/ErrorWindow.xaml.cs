using System;
using System.Windows;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Shows an unhandled exception before the application ends. The container is null when the error came before
    /// the bootstrapper ran.
    /// </summary>
    internal partial class ErrorWindow : Window
    {
        public ErrorWindow(IUnityContainer containerOrNull)
        {
            InitializeComponent();
        }

        public void SetException(Exception exception)
        {
            _exceptionTextBox.Text = ApplicationInfo.GetDetails() + Environment.NewLine + exception;
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            Infrastructure.Commands.CopyToClipboardCommand.Execute(_exceptionTextBox.Text);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
