using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Lets the user tick entities in a list (DataContext: the entities); OK closes with a true dialog result.
    /// </summary>
    internal partial class ListSelectorWindow : Window
    {
        public ListSelectorWindow()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
