namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventFilter
{
	// Using the Prism notificationObject instead of WPF 3.5 viewmodel base since we want to leverage the existing ServerRoot.Events collecton instead of having copies.
	public class EventCodeViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject
	{
		readonly EventCodeInfo _eventCode;
		readonly System.Collections.ObjectModel.ObservableCollection<Event> _events = new System.Collections.ObjectModel.ObservableCollection<Event>();

		public EventCodeViewModel(EventCodeInfo eventCode)
		{
			_eventCode = eventCode;
		}

		public EventCodeInfo EventCodeInfo
		{
			get { return _eventCode; }
		}

		public System.Collections.ObjectModel.ObservableCollection<Event> Events
		{
			get { return _events; }
		}
	}
}
