/*
 * Code-behind for a dialog window that passes view events to the presentation model held in its
 * DataContext. When the window loads it calls ViewLoaded, and each binding validation error raised
 * inside the window calls ValidationError. Selection changes in the material tree and the two
 * geofence trees push the chosen entity into the model. The model closes the dialog through the
 * interface by setting DialogResult.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using DataAccess = valtaZo.PAMS.DataAccess;
using Microsoft.Practices.Unity;

#endregion

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	/// <summary>
	/// Gives the presentation model only a close operation and access to itself, without depending
	/// on Window.
	/// </summary>
	interface IAddOrEditLoadCyclesDialog
	{
		void Close( Boolean? dialogResult );
		AddOrEditLoadCyclesPresentationModel Model { get; set; }
	}

	/// <summary>
	/// Interaction logic for AddOrEditLoadCyclesView.xaml: the dialog that adds load cycles or edits the selected ones.
	/// </summary>
	internal partial class AddOrEditLoadCyclesDialog : Window, IAddOrEditLoadCyclesDialog
	{
		public AddOrEditLoadCyclesDialog()
		{
			InitializeComponent();
			// Model is read from DataContext when each event fires, so it must be assigned before
			// the window loads or a validation error occurs.
			Loaded += ( sender, e ) => Model.ViewLoaded();
			Validation.AddErrorHandler( this, ( sender, e ) => Model.ValidationError() );
		}

		public void Close( Boolean? dialogResult )
		{
			// On a window shown with ShowDialog, assigning DialogResult closes it, and ShowDialog
			// returns this value.
			DialogResult = dialogResult;
		}

		public AddOrEditLoadCyclesPresentationModel Model
		{
			get { return DataContext as AddOrEditLoadCyclesPresentationModel; }
			set { DataContext = value; }
		}

		void MaterialTree_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
		{
			// A null selection, or a node that is not a Material tree node, clears the model's
			// selection to null.
			Model.SelectedMaterial = ( e.NewValue as TreeStructuredEntityViewModel<Material> )?.Entity;
		}

		void LoadGeofenceTree_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
		{
			Model.SelectedLoadGeofence = ( e.NewValue as TreeStructuredEntityViewModel<Geofence> )?.Entity;
		}

		void DumpGeofenceTree_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
		{
			Model.SelectedDumpGeofence = ( e.NewValue as TreeStructuredEntityViewModel<Geofence> )?.Entity;
		}
	}
}
