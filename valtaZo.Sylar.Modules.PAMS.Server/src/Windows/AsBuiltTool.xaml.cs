/*
 * Window for the as-built export tool. Unity injects its view model through the Model property,
 * and setting that property makes the model the DataContext and subscribes to its Error event,
 * which is shown in a message box. On load the model fills in its time window. Point holds a 3D
 * position together with the pose it came from, and Triangle holds three vertex indices.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using valtaZo.PAMS.DataAccess;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Windows
{
	using MachinePose = valtaZo.PAMS.DataAccess.MachinePose;

	/// <summary>
	/// Interaction logic for AsBuiltTool.xaml
	/// </summary>
	public partial class AsBuiltTool : Window
	{
		public AsBuiltTool()
		{
			InitializeComponent();
			Loaded += AsBuiltTool_Loaded;
		}

		void AsBuiltTool_Loaded(object sender, RoutedEventArgs e)
		{
			Model.ViewLoaded();
		}

		[Dependency]
		public AsBuiltToolViewModel Model
		{
			get
			{
				return DataContext as AsBuiltToolViewModel;
			}
			set
			{
				DataContext = value;
				OnModelChanged();
			}
		}

		private void OnModelChanged()
		{
			// Each assignment of Model adds this window's Error handler to the new model.
			Model.Error += Model_Error;
		}

		private void Model_Error(object sender, string e)
		{
			MessageBox.Show(this, e, "iControl As-Built Tool error", MessageBoxButton.OK, MessageBoxImage.Error);
		}

		private void _closeButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Clicking a device's label clears the selection on its unit, so that device is left
			// out of the next export. Clicks on elements that have no Device context, or on
			// devices without a unit, do nothing.
			var device = (sender as FrameworkElement)?.DataContext as Device;
			if (device != null && device.Unit != null)
			{
				device.Unit.IsSelected = false;
			}
		}
	}

	internal class Point
	{
		public double X;
		public double Y;
		public double Z;

		public MachinePose Pose;

		public Point(double x, double y, double z, MachinePose pose)
		{
			X = x;
			Y = y;
			Z = z;
			Pose = pose;
		}
	}

	internal class Triangle
	{
		public int I1;
		public int I2;
		public int I3;

		public Triangle(int i1, int i2, int i3)
		{
			I1 = i1;
			I2 = i2;
			I3 = i3;
		}
	}
}
