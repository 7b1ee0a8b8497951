/*
 * Main window code-behind that passes its lifecycle and file drops to the ShellViewModel held in
 * DataContext, which Unity fills through the [Dependency] property. The constructor points the
 * base map menu item at the toggle command for the main map and binds the activate command.
 * Loaded, closing and FileDrop data all go to that model.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// The main window: menus, tools, navigators, map, minimap, timeline, diagnostics and status bar.
    /// </summary>
    internal partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
            _baseMapMenuItem.Command = Commands.ToggleBaseMapCommand;
            _baseMapMenuItem.CommandParameter = Root.Instance.MainMap;
            CommandBindings.Add(new CommandBinding(Infrastructure.Commands.ActivateCommand, Infrastructure.Commands.ExecuteActivate));
            Loaded += (s, e) => Model.ViewLoaded();
        }

        [Dependency]
        public ShellViewModel Model
        {
            get { return DataContext as ShellViewModel; }
            set { DataContext = value; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A false reply from the model cancels the close; the base call runs either way.
            if (!Model.ViewClosing())
                e.Cancel = true;
            base.OnClosing(e);
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                Model.FilesDropped((string[])e.Data.GetData(DataFormats.FileDrop));
        }
    }
}
