using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Lets the user tick entities in a tree (DataContext: the tree view models); OK closes with a true dialog result.
    /// </summary>
    internal partial class TreeSelectorWindow : Window
    {
        public TreeSelectorWindow()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
