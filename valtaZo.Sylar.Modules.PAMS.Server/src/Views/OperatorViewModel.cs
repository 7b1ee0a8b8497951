/*
 * Pairs one operator with an observable list of its active status records, filled and emptied by
 * OperatorNavigatorViewModel. Any change to that list raises a change notice for
 * FirstActiveOperatorTimedStatusRecord, which the navigator sorts by and a double click uses.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	class OperatorViewModel : NotificationObject
	{
		readonly Operator _operator;
		readonly ObservableCollection<OperatorTimedStatusRecord> _activeOperatorTimedStatusRecords =
			new ObservableCollection<OperatorTimedStatusRecord>();

		public OperatorViewModel(Operator o)
		{
			_operator = o;
			_activeOperatorTimedStatusRecords.CollectionChanged += _operatorRecords_CollectionChanged;
		}

		void _operatorRecords_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.RaisePropertyChanged("FirstActiveOperatorTimedStatusRecord");
		}

		public Operator Operator
		{
			get { return _operator; }
		}

		public ObservableCollection<OperatorTimedStatusRecord> ActiveOperatorTimedStatusRecords
		{
			get { return _activeOperatorTimedStatusRecords; }
		}

		/// <summary>
		/// Returns the earliest-added record still in the list, or null when the list is empty.
		/// </summary>
		public OperatorTimedStatusRecord FirstActiveOperatorTimedStatusRecord
		{
			get { return _activeOperatorTimedStatusRecords.FirstOrDefault(); }
		}
	}
}
