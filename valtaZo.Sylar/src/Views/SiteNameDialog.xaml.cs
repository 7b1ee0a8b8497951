/*
 * Modal dialog for entering a site name; OK sets a true result, which closes it, only when the
 * text is not empty or whitespace, otherwise it stays open.
 */
using System.Windows;

namespace valtaZo.Sylar.Views
{
    internal partial class SiteNameDialog : Window
    {
        public SiteNameDialog()
        {
            InitializeComponent();
        }

        public string SiteName
        {
            get { return _siteNameTextBox.Text; }
            set { _siteNameTextBox.Text = value; }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(SiteName))
                DialogResult = true;
        }
    }
}
