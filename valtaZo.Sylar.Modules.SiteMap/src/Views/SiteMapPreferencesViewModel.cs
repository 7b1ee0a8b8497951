/*
 * Backs the map layers preferences page. It lets the user pick the maps folder through a folder
 * dialog, reset all settings of this module, or cancel. The maps folder in effect when the view
 * model is created is remembered, so that cancel can restore it. When Root.IsLanMode is set, reset
 * also keeps that folder.
 */
using System.Windows.Forms;
using Microsoft.Practices.Prism.Commands;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.SiteMap.Infrastructure;
using s = valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap.Views
{
   /// <summary>
   /// Provides a view model for preferences.
   /// </summary>
   class SiteMapPreferencesViewModel : PreferencesViewModelBase
   {
      /// <summary>
      /// Gets the command for browsing maps folders.
      /// </summary>
      public DelegateCommand BrowseMapsFolderCommand { get; private set; }

      /// <summary>
      /// Gets the command for reset all preferences.
      /// </summary>
      public DelegateCommand DefaultCommand { get; private set; }

      public SiteMapPreferencesViewModel(ILayerService layerService)
         : base("Map layers")
      {
         _layerService = layerService;
         BrowseMapsFolderCommand = new DelegateCommand(ExecuteBrowseMapsFolder);
         DefaultCommand = new DelegateCommand(ExecuteDefault);
         // Captured once, at construction. Both cancel and the reset with Root.IsLanMode set write
         // this value back.
         _oldMapsFolder = Properties.Settings.Default.MapsFolder;
      }

      private void ExecuteBrowseMapsFolder()
      {
         using (var dialog = new FolderBrowserDialog())
         {
            dialog.Description = "Select folder";
            dialog.SelectedPath = Properties.Settings.Default.MapsFolder;
            dialog.ShowNewFolderButton = true;
            // The setting changes only when the dialog returns OK. Assigning a setting raises the
            // settings object's PropertyChanged.
            if (dialog.ShowDialog() == DialogResult.OK)
               Properties.Settings.Default.MapsFolder = dialog.SelectedPath;
         }
      }

      private void ExecuteDefault()
      {
         // Reset first restores every setting to its default, and the maps folder is then
         // overwritten. The folder ends as LayerService.DefaultMapsFolder, or as the remembered
         // folder when Root.IsLanMode is set.
         Properties.Settings.Default.Reset();
         if (!s.Root.IsLanMode)
            Properties.Settings.Default.MapsFolder = LayerService.DefaultMapsFolder;
         else
            Properties.Settings.Default.MapsFolder = _oldMapsFolder;
      }

      protected override void ExecuteCancel()
      {
         // The base cancel runs first and the folder is written afterwards, so the remembered
         // folder is the final value.
         base.ExecuteCancel();
         // Restore the data directory
         Properties.Settings.Default.MapsFolder = _oldMapsFolder;
      }

      private readonly ILayerService _layerService;
      private readonly string _oldMapsFolder;
   }
}
