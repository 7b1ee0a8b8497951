/*
 * Runs a modal site settings dialog owned by the application's main window, with its
 * SiteSettingsViewModel held as DataContext. The window's Loaded, Unloaded and Closed events are
 * passed to the model's ViewLoaded, ViewUnloaded and ViewClosed. These handlers read Model, so a
 * model must be assigned before the window loads or closes.
 */
using valtaZo.Sylar.Infrastructure;
using System;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Views
{
	internal partial class SiteSettingsWindow : Window, ISiteSettingsWindow
	{
		#region Public Constructors

		public SiteSettingsWindow()
		{
			this.InitializeComponent();
			// Setting the owner keeps the dialog tied to the main window, which must exist when
			// this constructor runs.
			Owner=Application.Current.MainWindow;
			Loaded+=SiteSettingsWindow_Loaded;
			Unloaded+=SiteSettingsWindow_Unloaded;
		}

		#endregion

		#region ISiteSettingsWindow Interface Implementation

		public void Close()
		{
			base.Close();
		}

		#endregion

		#region Event handlers

		private void TabControl_Initialized( object sender, EventArgs e )
		{
			TabControl tabControl = sender as TabControl;
			// Selects the first tab when the control is initialized, but only if it has items.
			if ( tabControl.HasItems )
				tabControl.SelectedItem = tabControl.Items[0];
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			this.Model.ViewClosed();
		}

		private void SiteSettingsWindow_Loaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewLoaded();
		}

		private void SiteSettingsWindow_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewUnloaded();
		}

		#endregion

		#region ISiteSettingsWindow Interface Implementation

		public SiteSettingsViewModel Model
		{
			get { return this.DataContext as SiteSettingsViewModel; }
			set { this.DataContext = value; }
		}

        #endregion

        #region ISiteSettingsWindow Interface Implementation

        /// <summary>
        /// Explicit interface implementation that returns Window.ShowDialog's result unchanged.
        /// </summary>
        bool? ISiteSettingsWindow.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion

        #region Event Handlers

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion
    }
}
