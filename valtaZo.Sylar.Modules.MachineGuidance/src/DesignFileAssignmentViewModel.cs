/*
 * Pairs a design file with a count of assignments for binding; only setting the count raises a
 * change notification, so setting File alone does not notify bound views.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class DesignFileAssignmentViewModel : NotificationObject
  {
    private DesignFile _file;
    private int _numberOfAssignments;

    public DesignFile File
    {
      get { return _file; }
      set { _file = value; }
    }

    public int NumberOfAssignments
    {
      get { return _numberOfAssignments; }
      set
      {
        _numberOfAssignments = value;
        RaisePropertyChanged(nameof(NumberOfAssignments));
      }
    }
  }
}
