/*
 * Polls a server for one kind of data through a background-priority DispatcherTimer, and leaves
 * the actual request and the handling of the results to subclasses. Polling runs only while the
 * reference counter is above zero and the session token exists with a valid host name. Each tick
 * disables the timer, pushes a new Status, clones the session token and calls SendAsyncRequest
 * with that Status as the user state. The completion handler accepts only a result whose user
 * state is the current Status, passes the entities to AddEntities and re-enables the timer. Start
 * must be called before the counter and token events are handled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using System.Windows.Threading;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public abstract class DataPollControllerBase<D>
	{
		private readonly IUnityContainer _container;
		private readonly IEventAggregator _eventAggregator;
		private readonly IStatusService _statusService;
		private readonly ServerRoot _serverRoot;
		private readonly TimeSpan _regularUpdateTimeSpan;
		private readonly TimeSpan _errorUpdateTimeSpan;
		private readonly ReferenceCounter _referenceCounter;
		private readonly DispatcherTimer _dispatcherTimer;
		private Status _currentStatus;
		private SessionToken _currentToken;

		public DataPollControllerBase(
			IUnityContainer container,
			IEventAggregator eventAggregator,
			IStatusService statusService,
			ServerRoot serverRoot,
			TimeSpan regularUpdateTimeSpan,
			TimeSpan errorUpdateTimeSpan,
			ReferenceCounter referenceCounter)
		{
			_container = container;
			_eventAggregator = eventAggregator;
			_statusService = statusService;
			_serverRoot = serverRoot;
			_regularUpdateTimeSpan = regularUpdateTimeSpan;
			_errorUpdateTimeSpan = errorUpdateTimeSpan;
			_referenceCounter = referenceCounter;
			// Background priority lets the timer yield to input and rendering, and a zero interval
			// makes the first tick after Start fire at once.
			_dispatcherTimer = new DispatcherTimer(DispatcherPriority.Background);
			_dispatcherTimer.Interval = TimeSpan.Zero;
			_dispatcherTimer.Tick += _dispatcherTimer_Tick;
		}

		private void RegisterEventHandlers()
		{
			_referenceCounter.CountChanged += _referenceCounter_CountChanged;
			_serverRoot.ServerTokenChanged += Instance_ServerTokenChanged;
		}

		/// <summary>
		/// _currentStatus is cleared before Finish, so a late completion that still carries this
		/// Status fails the user-state match in _pamsDataService_GetListCompleted. Callers check
		/// for null first.
		/// </summary>
		private void CancelCurrentRequest()
		{
			Status cancelledStatus = _currentStatus;
			_currentStatus = null;
			cancelledStatus.Finish("Cancelled");
		}

		/// <summary>
		/// Resetting the interval to zero makes the next poll immediate. This method never stops
		/// the timer; when the conditions fail, it only leaves it as it was.
		/// </summary>
		public void Invalidate()
		{
			_dispatcherTimer.Interval = TimeSpan.Zero;
			
			if (_referenceCounter.Count > 0 && _serverRoot.SessionToken != null && _serverRoot.SessionToken.IsHostNameValid)
			{
				_dispatcherTimer.Start();
			}
		}

		protected virtual void OnStarted()
		{
		}

		public void Start()
		{
			RegisterEventHandlers();

			if (_referenceCounter.Count > 0 && _serverRoot.SessionToken != null && _serverRoot.SessionToken.IsHostNameValid)
			{
				_dispatcherTimer.Start();
			}

			OnStarted();
		}

		/// <summary>
		/// A count of exactly 1 is treated as the first consumer arriving, which triggers an
		/// immediate poll. When the count drops to 0, polling stops and any request in flight is
		/// cancelled.
		/// </summary>
		private void _referenceCounter_CountChanged(object sender, EventArgs e)
		{
			if (_referenceCounter.Count == 1 && _serverRoot.SessionToken != null && _serverRoot.SessionToken.IsHostNameValid)
			{
				_dispatcherTimer.Interval = TimeSpan.Zero;
				_dispatcherTimer.Start();
			}
			else if (_referenceCounter.Count == 0)
			{
				_dispatcherTimer.Stop();

				if (_currentStatus != null && !_currentStatus.Finished)
				{
					CancelCurrentRequest();
				}
			}
		}

		/// <summary>
		/// The timer stays disabled while a request is outstanding, and the completion handler or a
		/// catch block re-enables it, so at most one request runs at a time. The interval is set to
		/// the regular span first, so a successful cycle waits that long before the next tick.
		/// </summary>
		private void _dispatcherTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				_dispatcherTimer.IsEnabled = false;
				_dispatcherTimer.Interval = _regularUpdateTimeSpan;

				if (_currentStatus != null && !_currentStatus.Finished)
				{
					CancelCurrentRequest();
				}

				_currentStatus = _statusService.PushStatus(this);
				// The token is cloned so that QueryFailedEvent reports the token this request
				// used, even if the server token changes before completion.
				_currentToken = _serverRoot.SessionToken.Clone();
				SendAsyncRequest(_currentStatus, _currentStatus);
			}
			catch (InvalidOperationException ex)
			{
				// An InvalidOperationException is treated as a transient failure: the controller
				// retries after the error span without reporting an issue.
				_dispatcherTimer.Interval = _errorUpdateTimeSpan;

				if (_currentStatus != null && !_currentStatus.Finished)
				{
					_currentStatus.Finish(ex.Message);
				}

				_dispatcherTimer.IsEnabled = true;
			}
			catch (Exception ex)
			{
				_serverRoot.SetError(this, ex);
				_eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, ex.Message, "iControl", IssueLevel.Error, ex));
				Trace.TraceError(ex.ToString());
				_dispatcherTimer.Interval = _errorUpdateTimeSpan;

				_currentStatus.Finish(ex.Message);
				_dispatcherTimer.IsEnabled = true;
			}
		}

		protected abstract void SendAsyncRequest(Status status, object userState);

		protected void _pamsDataService_GetListCompleted(object sender, GetListCompletedEventArgs<D> e)
		{
			// Reference comparison drops results from cancelled or superseded requests, and those
			// results leave the timer untouched.
			if (e.UserState == _currentStatus)
			{
				if (e.Error != null)
				{
					_currentStatus.Epilog = e.Error.Message;
					_serverRoot.SetError(this, e.Error);
					Trace.TraceError(e.Error.ToString());
					ReportExceptionHelper.HandleException(this, e.Error, _eventAggregator);
					_eventAggregator.GetEvent<QueryFailedEvent>().Publish(new QueryFailedEventArgs(this, e.Error, _currentToken));
					_dispatcherTimer.Interval = _errorUpdateTimeSpan;
				}
				else
				{
					if (_currentStatus.Elapsed > Properties.Settings.Default.QueryTimeWarningThreshold)
					{
						_eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Querying data from the PAMS Server took long", "", IssueLevel.Warning, $"{_currentStatus.Message} took {_currentStatus.Elapsed.TotalSeconds} s"));
					}

					AddEntities(e.Entities, _currentStatus);
					_serverRoot.ClearError(this);
				}

				// The timer fires next after the regular span, or after the error span if the
				// error branch replaced it.
				_currentStatus.Finish();
				_dispatcherTimer.IsEnabled = true;
			}
		}

		protected abstract void AddEntities(IEnumerable<D> entities, Status status);
		protected abstract void ClearEntities();

		/// <summary>
		/// Cancels any request in flight and discards data loaded under the old token. Invalidate
		/// then resets the interval to zero, and the explicit Stop makes sure polling halts when
		/// the new token is missing or invalid or nobody holds a reference.
		/// </summary>
		private void Instance_ServerTokenChanged(object sender, EventArgs e)
		{
			if (_currentStatus != null && !_currentStatus.Finished)
			{
				CancelCurrentRequest();
			}

			ClearEntities();

			Invalidate();

			if (_serverRoot.SessionToken != null && _serverRoot.SessionToken.IsHostNameValid && _referenceCounter.Count > 0)
			{
				_dispatcherTimer.Start();
			}
			else
			{
				_dispatcherTimer.Stop();
			}
		}
	}
}
