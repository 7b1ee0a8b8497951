/*
 * Backs the machine guidance window. While the view is loaded, it holds references on the design
 * file, device and assignment counters, and the design file poller only runs while its counter is
 * above zero. It also tracks file server reachability from connection events. ViewLoaded and
 * ViewUnloaded must be paired so the counters return to their earlier values and the handler is
 * unsubscribed.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class MachineGuidanceWindowViewModel : NotificationObject
  {
    public Model Model { get; }
    private readonly IEventAggregator _eventAggregator;

    // Fields
    private bool _fileServerConnection;

    public bool FileServerConnected
    {
      get { return _fileServerConnection; }
      private set
      {
        _fileServerConnection = value;
        RaisePropertyChanged("FileServerConnected");
      }
    }

    // Methods
    public MachineGuidanceWindowViewModel(Model model, IEventAggregator eventAggregator)
    {
      Model = model;
      _eventAggregator = eventAggregator;
     
      // Starts out connected. Only a failed poll or delete clears the flag.
      FileServerConnected = true;
    }

    public void ViewLoaded()
    {
      Model.DesignFilesReferenceCounter.Increment(this);
      Model.DevicesReferenceCounter.Increment(this);
      Model.AssignmentsReferenceCounter.Increment(this);
      _eventAggregator.GetEvent<FileServerConnectionEvent>().Subscribe(FileServerConnectionEventHanlder);
      // Announces the launch at information level through the issue reporting event.
      _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, $"Machine Guidance Module launched", "iControl", IssueLevel.Information));
    }

    private void FileServerConnectionEventHanlder(FileServerConnectionEventArgs obj)
    {
      // Failures of other actions leave the flag unchanged, while a success of any action sets it
      // back to true.
      if (!obj.Success)
      {
        if (obj.Action == FileServerAction.POLL || obj.Action == FileServerAction.DELETE)
          FileServerConnected = false;
      }
      if (obj.Success)
      {
        FileServerConnected = true;
      }
    }

    public void ViewUnloaded()
    {
      Model.DesignFilesReferenceCounter.Decrement(this);
      Model.DevicesReferenceCounter.Decrement(this);
      Model.AssignmentsReferenceCounter.Decrement(this);
      _eventAggregator.GetEvent<FileServerConnectionEvent>().Unsubscribe(FileServerConnectionEventHanlder);
    }
  }
}
