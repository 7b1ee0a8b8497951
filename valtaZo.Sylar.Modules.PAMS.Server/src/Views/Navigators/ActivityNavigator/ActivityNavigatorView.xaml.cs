/*
 * Navigator listing activity records. Loaded and Unloaded are forwarded to the injected view
 * model, and the mouse handlers turn clicks into unit selection or activation. Each handler acts
 * only on an event not yet handled and then marks it handled. As a result, a click on a record is
 * not also treated as a click on the layout root, which would clear the selection again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.ActivityNavigator
{
	/// <summary>
	/// Interaction logic for ActivityNavigatorView.xaml
	/// </summary>
	[ViewSortHint("41")]
	public partial class ActivityNavigatorView : UserControl, IProvideHeader
	{
		public ActivityNavigatorView()
		{
			InitializeComponent();
			Loaded += ActivityNavigatorView_Loaded;
			Unloaded += ActivityNavigatorView_Unloaded;
		}


		private void ActivityNavigatorView_Loaded(object sender, RoutedEventArgs e)
		{
			Model.ViewLoaded();
		}


		private void ActivityNavigatorView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}


		private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
            // A click on empty space deselects every unit of the active site.
            if (e.Handled == false)
            {
                SelectionHelper.Deselect(Infrastructure.Root.Instance.ActiveSite.Units);
				e.Handled = true;
			}
		}


        private void TimedStatusRecord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.Handled == false)
			{
				var timedStatusRecord = (sender as FrameworkElement).DataContext as TimedStatusRecord;
                if (timedStatusRecord != null && timedStatusRecord.Device.Unit != null)
                {
                    // A double click (ClickCount of 2 or more) activates the record's unit, while
                    // a single click selects it among the active site's units.
                    if (e.ClickCount > 1)
                    {
                        ActivateCommand.Execute(timedStatusRecord.Device.Unit, null);
                    }
                    else
                    {
                        SelectionHelper.Select(timedStatusRecord.Device.Unit, Infrastructure.Root.Instance.ActiveSite.Units);
                    }
                }

				// The event is marked handled even when the record or its unit is null, so the
				// click never falls through to the root handler.
				e.Handled = true;
			}
		}


		private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.Handled == false)
			{
				var owner = (sender as FrameworkElement).GetLogicalParentOfType<TreeViewItem>();
				// Toggles the enclosing TreeViewItem, so a click on a header opens or closes its
				// group.
				owner.IsExpanded = ! owner.IsExpanded;
				e.Handled = true;
			}
		}


		/// <summary>
		/// Selection is undone at once, so tree items never stay selected; unit selection is
		/// tracked through SelectionHelper instead.
		/// </summary>
		private void TreeViewItem_Selected(object sender, RoutedEventArgs e)
		{
			(sender as TreeViewItem).IsSelected = false;
		}
		
		
		#region Dependency Properties
		[Dependency]
		public ActivityNavigatorViewModel Model
		{
			get { return DataContext as ActivityNavigatorViewModel; }
			set { DataContext = value; }
		}
		
		#endregion Dependency Properties


		#region IProvideHeader Members
        public object HeaderInfo => "Activities";

	    #endregion
	}
}
