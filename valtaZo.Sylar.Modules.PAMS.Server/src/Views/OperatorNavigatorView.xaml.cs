/*
 * Code-behind for the operator list. Load and unload go to the view model, and mouse clicks drive
 * the shared selection of operators and of units on the active site. A click on empty list space
 * clears both selections. A click on an operator selects it and the units its active status
 * records point at, and a double click activates the unit of its first active record instead.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	[ViewSortHint("40")]
	partial class OperatorNavigatorView : UserControl, IProvideHeader
	{
		public OperatorNavigatorView()
		{
			this.InitializeComponent();
			this.Loaded += OperatorNavigatorView_Loaded;
			this.Unloaded += OperatorNavigatorView_Unloaded;
		}

		void OperatorNavigatorView_Loaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewLoaded();
		}

		void OperatorNavigatorView_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewUnloaded();
		}

		/// <summary>
		/// Clears operator and unit selection when a click reaches the list unhandled; an operator
		/// item that handled the click first leaves the selection alone.
		/// </summary>
		void _operatorsList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!e.Handled)
			{
				SelectionHelper.Deselect(ServerRoot.Instance.MasterData.Operators);
				SelectionHelper.Deselect(Root.Instance.ActiveSite.Units);
				e.Handled = true;
			}
		}

		void Operator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!e.Handled)
			{
				var operatorViewModel = (sender as FrameworkElement).DataContext as OperatorViewModel;
				if (operatorViewModel != null)
				{
					// Select the operator.
					SelectionHelper.Select(operatorViewModel.Operator, ServerRoot.Instance.MasterData.Operators);
					// A ClickCount of 1 is a single click; 2 or more takes the activate branch,
					// and the operator is selected in both cases.
					if (e.ClickCount == 1)
					{
						// Select the unit of any active status record that we have.
						SelectionHelper.Select(
							from r in operatorViewModel.ActiveOperatorTimedStatusRecords
							where r.Device.Unit != null
							select r.Device.Unit,
							Root.Instance.ActiveSite.Units);
					}
					else
					{
						// Activate the unit of the latest active status record that we have (if any).
						if (operatorViewModel.FirstActiveOperatorTimedStatusRecord != null)
						{
							// A record whose device has no unit is skipped, so a double click on
							// such an operator only selects it.
							if (operatorViewModel.FirstActiveOperatorTimedStatusRecord.Device.Unit != null)
							{
								ActivateCommand.Execute(
									operatorViewModel.FirstActiveOperatorTimedStatusRecord.Device.Unit, null);
							}
						}
					}
					// Marking the event handled stops the list-level handler, which checks
					// Handled, from clearing the selection just made; only items with an
					// OperatorViewModel context do this.
					e.Handled = true;
				}
			}
		}

		[Dependency]
		public OperatorNavigatorViewModel Model
		{
			get { return this.DataContext as OperatorNavigatorViewModel; }
			set { this.DataContext = value; }
		}

		public object HeaderInfo
		{
			get { return "Operators"; }
		}
	}
}
