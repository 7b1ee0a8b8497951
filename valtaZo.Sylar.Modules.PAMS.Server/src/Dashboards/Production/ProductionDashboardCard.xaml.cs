/*
 * A reusable dashboard card whose header, value, value description, error list and data quality
 * are dependency properties, so pages can bind them in XAML. The properties are registered once in
 * the static constructor without metadata, so each starts at its type default. DataQuality would
 * otherwise start at 0, so each new card sets it to 100.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public partial class ProductionDashboardCard : UserControl
	{
		#region Dependency Properties
		static ProductionDashboardCard()
		{
			HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(ProductionDashboardCard));
			ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(ProductionDashboardCard));
			ValueDescriptionProperty = DependencyProperty.Register("ValueDescription", typeof(object), typeof(ProductionDashboardCard));
			// No default collection is given, so Errors stays null until one is assigned.
			ErrorsProperty = DependencyProperty.Register("Errors", typeof(ObservableCollection<string>), typeof(ProductionDashboardCard));
			DataQualityProperty = DependencyProperty.Register("DataQuality", typeof(double), typeof(ProductionDashboardCard));
		}

		public static DependencyProperty HeaderProperty;
		public static DependencyProperty ValueProperty;
		public static DependencyProperty ValueDescriptionProperty;
		public static DependencyProperty ErrorsProperty;
		public static DependencyProperty DataQualityProperty;

		#endregion
		public ProductionDashboardCard()
		{
			InitializeComponent();

			// Set after InitializeComponent, so a value the parent's XAML assigns afterwards
			// replaces it.
			DataQuality = 100;
		}
		public string Header
		{
			get { return (string)GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}
		public object Value
		{
			get { return GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		public object ValueDescription
		{
			get { return GetValue(ValueDescriptionProperty); }
			set { SetValue(ValueDescriptionProperty, value); }
		}
		public ObservableCollection<string> Errors
		{
			get { return (ObservableCollection<string>)GetValue(ErrorsProperty); }
			set { SetValue(ErrorsProperty, value); }
		}
		public double DataQuality
		{
			get { return (double)GetValue(DataQualityProperty); }
			set { SetValue(DataQualityProperty, value); }
		}
	}
}
