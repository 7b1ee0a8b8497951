/*
 * Hosts the load group II editor screen: Unity injects the view model as its data context, and the
 * header title is a fixed string.
 */
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {
  /// <summary>
  /// Interaction logic for LoadGroups2EditorView.xaml
  /// </summary>
  internal partial class LoadGroups2EditorView : UserControl, IProvideHeader {
    public LoadGroups2EditorView() {
      InitializeComponent();
    }

    /// <summary>
    /// Unity sets this after construction; until then, or if the DataContext is replaced, the
    /// getter yields null.
    /// </summary>
    [Dependency]
    public LoadGroups2EditorViewModel Model {
      get { return DataContext as LoadGroups2EditorViewModel; }
      set { DataContext = value; }
    }


    public object HeaderInfo {
      get {
        return "Load group II";
      }
    }

  }
}
