/*
 * Shows a Windows open-file dialog limited to .tp3 design files and keeps the chosen paths.
 * DesignFileOpen must run before Paths is read, since Paths stays null until a dialog is
 * confirmed.
 */
using System.Windows.Controls;
using Microsoft.Win32;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class DesignFileImporter
  {
    public const string DesignFileFilterString = "3DOffice TP3 file(*.tp3)|*.tp3";

    private string[] _paths;

    public DesignFileImporter()
    {
    }

    public bool DesignFileOpen()
    {
      string filter = DesignFileFilterString;

      var ofd = new OpenFileDialog
      {
        Filter = filter,
        CheckFileExists = true,
        Multiselect = MultiSelect,
        Title = "Import Design file"
      };

      // ShowDialog returns a nullable bool, so cancel and null both count as no selection, and
      // earlier Paths are kept.
      if (ofd.ShowDialog() == true)
      {
        _paths = ofd.FileNames;
        Result = true;
      }
      else
        Result = false;

      return Result;
    }

    /// <summary>
    /// Read when DesignFileOpen builds the dialog, so set it beforehand.
    /// </summary>
    public bool MultiSelect { get; set; }
    public bool Result { get; set; }

    public string[] Paths
    {
      get { return _paths; }
    }
  }
}
