/*
 * Drives periodic server polling through a scheduler. It runs only while something holds a
 * reference on the given counter and the model reports a configured file server. Subclasses supply
 * the request and the clearing of cached entities. The first tick is requested at zero interval
 * and later ones every 10 seconds. After errors, the interval grows by 10 seconds per failure up
 * to 300. Each success or exception is published as a POLL connection event. Nothing happens until
 * Start is called, and Stop detaches everything again.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public abstract class PollControllerBase
  {
    protected abstract Task<bool> TrySendAsyncRequest();

    protected abstract void ClearEntities();

    public PollControllerBase(Model serverRoot, IMachineGuidanceClient guidanceClient, ISchedulerService scheduler, IEventAggregator eventAggregator, ReferenceCounter ReferenceCounter)
    {
      _fileManagerClient = guidanceClient;
      _eventAggregator = eventAggregator;
      _serverRoot = serverRoot;
      _scheduler = scheduler;
      _isPolling = false;
      _referenceCounter = ReferenceCounter;
      // Both intervals start at 10 seconds, but the error interval is raised before use, so the
      // first retry waits 20 seconds.
      _regularUpdateTimeSpan = new TimeSpan(0, 0, 10);
      _errorUpdateTimeSpan = new TimeSpan(0, 0, 10);
      _scheduler.Interval = TimeSpan.Zero;
    }

    public void Start()
    {
      RegisterEventHandlers();
      TryStartPolling();
    }

    public void Stop()
    {
      StopPolling();
      UnregisterEventHandlers();
    }

    protected virtual void RegisterEventHandlers()
    {
      _referenceCounter.CountChanged += _referenceCounter_CountChanged;
      _scheduler.Tick += Scheduler_Tick;
      _serverRoot.SiteSettingsChanged += ServerRoot_SiteSettingsChanged;
    }

    private void _referenceCounter_CountChanged(object sender, EventArgs e)
    {
      // Polling begins when the count reaches 1 and stops at 0; other counts change nothing.
      if ((_referenceCounter.Count == 1) && !_isPolling) TryStartPolling();
      else if (_referenceCounter.Count == 0) StopPolling();
    }

    private void ServerRoot_SiteSettingsChanged(object sender, SiteSettingsChangedEventArgs e)
    {
      // Entities from the old site are cleared before restarting, so data from the previous server
      // does not linger.
      ClearEntities();
      if (_serverRoot.IsFileServerConfigured) RestartPolling();
      else StopPolling();
    }

    private void RestartPolling()
    {
      StopPolling();
      TryStartPolling();
    }

    protected virtual void UnregisterEventHandlers()
    {
      _scheduler.Tick -= Scheduler_Tick;
      _serverRoot.SiteSettingsChanged -= ServerRoot_SiteSettingsChanged;
      _referenceCounter.CountChanged -= _referenceCounter_CountChanged;
    }

    protected void TryStartPolling()
    {
      // All three conditions must hold. Resetting the interval to zero asks for an immediate first
      // tick rather than reusing the last wait.
      if ((_referenceCounter.Count > 0) && _serverRoot.IsFileServerConfigured && !_isPolling)
      {
        _scheduler.Interval = TimeSpan.Zero;
        _scheduler.Start();
        _isPolling = true;
      }
    }

    protected void StopPolling()
    {
      _scheduler.Stop();
      _isPolling = false;
    }
    /// <summary>
    /// Because this handler is async void, every exception is caught here and turned into an event
    /// and a retry.
    /// </summary>
    private async void Scheduler_Tick(object sender, EventArgs e)
    {
      try
      {
        // The scheduler is disabled while the request is awaited so ticks do not overlap. It is
        // re-enabled only if polling was not stopped in the meantime.
        _scheduler.IsEnabled = false;
        _scheduler.Interval = _regularUpdateTimeSpan;
        // A false result stops polling and publishes no event.
        if (!await TrySendAsyncRequest())
        {
          StopPolling();
          return;
        }
        if (_isPolling) _scheduler.IsEnabled = true;
        // Success resets the error back-off.
        _errorUpdateTimeSpan = new TimeSpan(0, 0, 10);
        _eventAggregator.GetEvent<FileServerConnectionEvent>().Publish(new FileServerConnectionEventArgs { Action = FileServerAction.POLL, Success = true, Exception = null });
      }
      catch (Exception exc)
      {
        _serverRoot.LastError = exc;
        _eventAggregator.GetEvent<FileServerConnectionEvent>().Publish(new FileServerConnectionEventArgs { Action = FileServerAction.POLL, Success = false, Exception = exc });
        Trace.TraceError(exc.ToString());
        // Back-off grows by 10 seconds per consecutive failure and is capped at 300: 20, then 30,
        // and so on up to 300.
        var seconds = Math.Min((int)_errorUpdateTimeSpan.TotalSeconds + 10, 300);
        _errorUpdateTimeSpan = TimeSpan.FromSeconds(seconds);
        _scheduler.Interval = new TimeSpan(0, 0, seconds);
        if (_isPolling) _scheduler.IsEnabled = true;
      }
    }

    protected Model _serverRoot;
    protected IMachineGuidanceClient _fileManagerClient;
    protected readonly ISchedulerService _scheduler;
    protected readonly IEventAggregator _eventAggregator;
    protected bool _isPolling;
    protected readonly TimeSpan _regularUpdateTimeSpan;
    protected TimeSpan _errorUpdateTimeSpan;
    private ReferenceCounter _referenceCounter;
  }
}
